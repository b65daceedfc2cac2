/*
 * Wraps a data manager for gain tuning. Gid values are read and written through dMan, with
 * viewManagerName passed along on writes. Waveform settings are written into the "WaveSource" and
 * "WaveTrigger" command data from protMan. Channels (keyed by name) and signals (grouped by type,
 * then id) must be registered with AddCh and AddSignal before SetChSignal, SetTriggerData and
 * SetSamplingData look them up. GetWaveDatas gathers each channel's decimal array by channel name.
 * The communication status is only stored and returned.
 */
namespace VT1Lib {	
	using MEXE02CommonLib;
	using System;
	using System.Collections;
	using VTCommonLib;
	
	public class GainTuningDataManagerImpl : CmdDataManagerWithDataEditImpl,IGainTuningDataManager,IWaveDataManager {
		#region Field
		protected const string WAVESOURCE = "WaveSource";
		
		protected const string WAVETRIGGER = "WaveTrigger";

		protected int comStatus=0;
		
		/// <summary>
		/// Maps a channel name such as "CH1" to its WaveChItem; AddCh fills it and keeps the first
		/// item per name.
		/// </summary>
		protected Hashtable chTable=new Hashtable();
		
		/// <summary>
		/// Maps a signal type ("Param" and "IoParam" are read by SetChSignal) to a Hashtable of
		/// signal id to WaveSignalItem.
		/// </summary>
		protected Hashtable signalTypeTable=new Hashtable();
			
		/// <summary>
		/// Channel name to the channel number that SetTriggerData puts in the low bits of the
		/// trigger option byte.
		/// </summary>
		protected Hashtable chName2KeyTbl=new Hashtable();
		
		protected bool singleMode=true;
		
		/// <summary>
		/// Reused by every GetWaveDatas call, so callers all receive this same table, refreshed in
		/// place.
		/// </summary>
		protected Hashtable editTbl=new Hashtable();
		#endregion
		#region Method
		
		public GainTuningDataManagerImpl(IDocument doc,IDataManager dataMan):base(doc,dataMan){
			// These numbers match the byte slots SetChSignal writes: CH1 to CmdData2, CH2 to
			// CmdData3, CH3 to CmdData0 and CH4 to CmdData1.
			chName2KeyTbl.Add("CH1",2);
			chName2KeyTbl.Add("CH2",3);
			chName2KeyTbl.Add("CH3",0);
			chName2KeyTbl.Add("CH4",1);
		}


		public override IDataManager GetDataManager(){
			return dMan;
		}


		public override ArrayList GetGidList(){
			return gidList;
		}
		

		public override int GetValue(int gid){
			return dMan.GetValue(gid);
		}
		
		
		/// <summary>
		/// Builds one new DataItem per registered gid, in registration order, with values read
		/// through dMan.
		/// </summary>
		public override ArrayList GetValues(){
			ArrayList list = new ArrayList();
			IEnumerator it = gidList.GetEnumerator();
			while(it.MoveNext()){
				int gid = (int)it.Current;
				int val = GetValue(gid);
				DataItem item = new DataItem();
				item.Gid = gid;
				item.Val = val;
				list.Add(item);
			}			
			return list;
		}
		

		public override ArrayList GetValues(ArrayList gids){
			ArrayList list = new ArrayList();
			IEnumerator it = gids.GetEnumerator();
			while(it.MoveNext()){
				int gid = (int)it.Current;
				int val = GetValue(gid);
				DataItem item = new DataItem();
				item.Gid = gid;
				item.Val = val;
				list.Add(item);
			}
			return list;
		}

		
		public override void InitializeValue(ArrayList gidList){
			ArrayList nameList = new ArrayList();
			nameList.Add(viewManagerName);
			
			// Only this manager's own view name is cleared and refreshed. A failed UpdateView
			// stores its error and stops.
			dMan.DataClear(gidList,nameList);
			foreach(string viewKey in nameList){
				IViewManager viewMan = doc.GetViewManager(viewKey);
				if(viewMan!=null){
					if(viewMan.UpdateView()==false){
						lastError = viewMan.LastError;
						return;
					}
				}	
			}			
		}

		
		public override bool IsDownloadModify(int gid){
			return dMan.IsDownloadModify(gid);
		}
		
		
		/// <summary>
		/// A duplicate gid returns false without setting lastError.
		/// </summary>
		public override bool SetGid(int gid){
			if (gidList.Contains(gid)){
				return false;
			}
			gidList.Add(gid);
			return true;
		}


		public override bool SetValue(int gid,int val){
			lastError = 0;
			DataItem data = new DataItem();
			data.Gid = gid;
			data.Val = val;
			ArrayList items = new ArrayList();
			items.Add(data);
			// The single value is wrapped in a list so both SetValue overloads go through the same
			// dMan call.
			bool result = dMan.SetValue(items,viewManagerName);	
			if(result==false){
				lastError = dMan.LastError;
			}
			return result;
		}
		

		public override bool SetValue(ArrayList dataItemList){
			lastError = 0;
			bool result = dMan.SetValue(dataItemList,viewManagerName);
			if(result==false){
				lastError = dMan.LastError;
			}
			return result;
		}
		
		
		public virtual int GetStatus(){
			return comStatus;
		}
		

		/// <summary>
		/// For each channel, the value stored is whatever GetDatas returns, replacing any earlier
		/// entry under that name.
		/// </summary>
		public virtual Hashtable GetWaveDatas(){
			IDictionaryEnumerator chIt=chTable.GetEnumerator();
			while(chIt.MoveNext()){
				WaveChItem chItem=(WaveChItem)chIt.Value;
				decimal[] strData=chItem.GetDatas();
				string strChName=chItem.ChName;
				if(editTbl.ContainsKey(strChName)==false){
					editTbl.Add(strChName,strData);
				}else{
					editTbl[strChName]=strData;
				}
			}
			return editTbl;
		}


		public virtual bool IsSingleMode{
			get{
				return singleMode;
			}
		}


		/// <summary>
		/// chNames and signalIds are parallel arrays. CH1 and CH2 look up "Param" signals, while
		/// CH3 and CH4 look up "IoParam". Each found item's Id is cut to a byte and written to the
		/// channel's slot. For example, {"CH1"} with {5} writes the Id of Param item 5 to CmdData2.
		/// </summary>
		public virtual void SetChSignal(string[] chNames, int[] signalIds){
			ICommandData data=(ICommandData)protMan.GetCommandData(WAVESOURCE);
			
			WaveSignalItem item=null;
			byte signalNo;
			for(int i=0;i<chNames.Length;i++){
				if(chNames[i]=="CH1"){
					item=(WaveSignalItem)((Hashtable)signalTypeTable["Param"])[signalIds[i]];
					signalNo=(byte)item.Id;
					data.CmdData2=signalNo;
				}else if(chNames[i]=="CH2"){
					item=(WaveSignalItem)((Hashtable)signalTypeTable["Param"])[signalIds[i]];
					signalNo=(byte)item.Id;
					data.CmdData3=signalNo;
				}else if(chNames[i]=="CH3"){
					item=(WaveSignalItem)((Hashtable)signalTypeTable["IoParam"])[signalIds[i]];
					signalNo=(byte)item.Id;
					data.CmdData0=signalNo;
				}else if(chNames[i]=="CH4"){
					item=(WaveSignalItem)((Hashtable)signalTypeTable["IoParam"])[signalIds[i]];
					signalNo=(byte)item.Id;
					data.CmdData1=signalNo;
				}
				((WaveChItem)chTable[chNames[i]]).Item=item;
			}	
		}
		
		public virtual void SetN(int n){
			ICommandData data=(ICommandData)protMan.GetCommandData(WAVESOURCE);
			
			if(data!=null){
				// Only the low 8 bits of n are kept.
				data.CmdOpt=(byte)n;
			}
		}

		
		/// <summary>
		/// Only the first channel whose Key equals cmdKey is filled. Variable channels are scaled
		/// by CalcUnitConvertValueD: with Units 1000 and Range 100 the factor is 10, so sample 3
		/// becomes 30. Io channels copy raw values. Other types are left untouched. The result is
		/// always true.
		/// </summary>
		public virtual bool SetSamplingData(string cmdKey,int[] samplingDatas){
			IDictionaryEnumerator chIt=chTable.GetEnumerator();
			while(chIt.MoveNext()){
				WaveChItem chItem=(WaveChItem)chIt.Value;
				if(chItem.Key==cmdKey){
					decimal[] tmp=chItem.GetDatas();
					if(chItem.Type=="Variable"){
						for(int j=0;j<samplingDatas.Length;j++){
							tmp[j]=(decimal)(samplingDatas[j]*CalcUnitConvertValueD(chItem.Item));
						}
					}else if(chItem.Type=="Io"){
						for(int j=0;j<samplingDatas.Length;j++){
							tmp[j]=(decimal)(samplingDatas[j]);
						}
					}
					break;
				}	
			}
			return true;
		}
		
		
		public virtual void SetStatus(int status){
			comStatus=status;
		}
		
		
		/// <summary>
		/// mode is edgeNo+1 unless the trigger is zero cross. Only mode's low two bits survive the
		/// shift into the byte. For example, CH1 (2) with edgeNo 0 gives mode 1 and option 0x40+2 =
		/// 0x42. singleMode becomes true only for the single-mode trigger.
		/// </summary>
		public virtual void SetTriggerData(int modeNo,string trgChName,int edgeNo,short pos,int level){
			byte ch=(byte)(int)chName2KeyTbl[trgChName];
			singleMode=false;
			
			int mode=edgeNo+1;
			if(modeNo==(int)eWaveTriggerMode.ZeroCross){
				mode=modeNo;
			}else if(modeNo==(int)eWaveTriggerMode.SingleMode){
				singleMode=true;
			}			
			
			ICommandData data=(ICommandData)protMan.GetCommandData(WAVETRIGGER);
			byte option=(byte)(mode<<6);
			option+=ch;
			data.CmdOpt=option;
			data.CmdData01=pos;
			
			WaveChItem chItem=(WaveChItem)chTable[trgChName];
			if(chItem.Item is WaveVariableSignalItem){
				WaveVariableSignalItem signal=(WaveVariableSignalItem)chItem.Item;
				if(level!=0){
					// Scaling is done in 64 bits before clamping to short. For example, level 100
					// with Range 2000 and Units 100 gives 2000. Non-variable signals leave
					// CmdData23 unwritten.
					level=(int)((long)level*(long)signal.Range/signal.Units);
				}
				if(level>0x7fff){
					level=0x7fff;
				}else if(level<-0x8000){
					level=-0x8000;
				}
				data.CmdData23=(short)level;
			}
		}
		
		
		public virtual void SetTriggerData(int modeNo,string trgChName,int edgeNo,short pos){
		
		}


		/// <summary>
		/// A null item returns false. A repeated channel name keeps the first item but still
		/// returns true.
		/// </summary>
		public virtual bool AddCh(WaveChItem item){
			if(item==null){
				return false;
			}
			if(chTable.ContainsKey(item.ChName)==false){
				chTable.Add(item.ChName,item);
			}
			return true;
		}
		
		
		/// <summary>
		/// The per-type table is created on first use. A repeated id keeps the earlier item, and
		/// the result is always true.
		/// </summary>
		public virtual bool AddSignal(string type,WaveSignalItem item){
			if(signalTypeTable.ContainsKey(type)){
				Hashtable typeHash=(Hashtable)signalTypeTable[type];
				if(typeHash.ContainsKey(item.Id)==false){
					typeHash.Add(item.Id,item);
				}
			}else{
				Hashtable typeHash=new Hashtable();
				typeHash.Add(item.Id,item);
				signalTypeTable.Add(type,typeHash);
			}
			return true;
		}


		/// <summary>
		/// A control name is first translated to a function name. The local functionTable is
		/// checked before falling back to the document.
		/// </summary>
		public override IFunction GetFunction(string funcKeyName){
			if(ctrlNameToFuncNameTable.ContainsKey(funcKeyName)){
				funcKeyName=(string)ctrlNameToFuncNameTable[funcKeyName];
			}
			IFunction func=(IFunction)functionTable[funcKeyName];
			if(func==null){
				func=doc.GetFunction(funcKeyName);
			}
			return func;
		}	
		
		/// <summary>
		/// Non-variable items yield 0, so a "Variable" channel holding such an item samples as all
		/// zeros.
		/// </summary>
		protected virtual double CalcUnitConvertValueD(WaveSignalItem item){
			double resultValue = 0;
			if(item is WaveVariableSignalItem){
				WaveVariableSignalItem signal=(WaveVariableSignalItem)item;
				resultValue = (double)(signal.Units/signal.Range);
			}			
			return resultValue;
		}
		
		public virtual bool DebugWaveAnalogSignalName(int signalId){
			return true;
		}
		
		
		public virtual bool DebugWaveDigitalSignalName(int signalId){
			return true;
		}
		
		
		private int GetLastError(int errorCode){
			// Moves a local code into this class's error range by adding two fixed offsets.
			return errorCode+402653184+37945344;
		}		
		
		private void SetLastError(int errorCode){
			lastError = GetLastError(errorCode);
		}
		#endregion
	}
}
