/*
 * Lets callers use bank-relative gids and short command keys on top of the inherited data manager.
 * Each override that takes a gid adds the bank, as (bank << 16) + gid, before delegating to the
 * base. Each override that takes a key prefixes CmdKeyHeader. Methods that return gids mask them
 * back to their low 16 bits. Bank and CmdKeyHeader should be set before data is added, because
 * stored entries keep the values in effect at that time. After a later change of Bank, the same
 * short gids map to other addresses.
 */
using System.Collections;
using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
	public class ElectroDamperInformationDataManager2Impl : ElectroDamperInformationDataManagerImpl, IEditDataManangerEncapsulationBank
	{
		/// <summary>
		/// An int field starts at 0, so until Bank is set, full addresses equal the given gids.
		/// </summary>
		protected int bank;
		protected string cmdKeyHeader = "";

		public ElectroDamperInformationDataManager2Impl(IDocument doc, IDataManager dataMan) : base(doc, dataMan) {}

		public virtual int Bank
		{
			get{ return bank; }
			set{ bank = value; }
		}

		public virtual string CmdKeyHeader
		{
			get{ return  cmdKeyHeader;}
			set{ cmdKeyHeader = value;}
		}

		protected virtual int MakeFullAddress(int gid)
		{
			// For example, bank 3 and gid 0x12 give 0x30012.
			return (bank << 16) + gid;
		}

		protected virtual int MakeGid(int fullAddress)
		{
			// The inverse of MakeFullAddress for gids that fit in 16 bits: 0x30012 gives 0x12.
			return fullAddress & 0x0000FFFF;
		}

		protected virtual string MakeFullCmdKey(string cmdKey)
		{
			// For example, header "H" and key "K" give "HK"; every key-based method below goes
			// through this.
			return cmdKeyHeader + cmdKey;
		}

		public override bool AddLocalData(string key, int gid)
		{
			// Both values are translated, so the local entry is stored under the prefixed key and
			// the full address.
			key = MakeFullCmdKey(key);
			gid = MakeFullAddress(gid);
			return base.AddLocalData(key, gid);
		}

		public override int GetLocalByte(int gid, int byteNo)
		{
			gid = MakeFullAddress(gid);
			return base.GetLocalByte(gid, byteNo);
		}

		public override int GetLocalWord(int gid, int wordNo)
		{
			gid = MakeFullAddress(gid);
			return base.GetLocalWord(gid, wordNo);
		}

		public override int GetValue(int gid)
		{
			gid = MakeFullAddress(gid);
			return base.GetValue(gid);
		}

		public override ArrayList GetValues(ArrayList gids)
		{
			// Values are read straight from dMan with the full address, so one call returns one
			// DataItem per requested gid, in request order.
			ArrayList valueList = new ArrayList();

			foreach(int g in  gids)
			{
				int fullAddressGid = MakeFullAddress(g);
				int val = dMan.GetValue(fullAddressGid);

				DataItem item = new DataItem();
				// The returned items carry bank-relative gids, like GetValues() without arguments.
				item.Gid = g;
				item.Val = val;
				
				valueList.Add(item);
			}

			return valueList;
		}

		public override void InitializeValue(ArrayList gids)
		{
			ArrayList  fullAddressGidList = new ArrayList();

			foreach(int gid in gids)
			{ 
				// The caller's list is left unchanged; a new list of full addresses goes to the
				// base.
				fullAddressGidList.Add(MakeFullAddress(gid));
			}	

			base.InitializeValue(fullAddressGidList);
		}

		public override bool IsDownloadModify(int gid)
		{
			gid = MakeFullAddress(gid);
			return base.IsDownloadModify( gid);
		}

		public override bool SetGid(int gid)
		{
			gid = MakeFullAddress(gid);
			return base.SetGid(gid);
		}

		public override bool SetValue(ArrayList dataItemList)
		{
			ArrayList vdataItemList = new ArrayList();

			// Each item is copied rather than changed in place, so the caller's items keep their
			// bank-relative gids. Both modify flags are carried over.
			foreach(DataItem data in dataItemList)
			{
				DataItem vdata = new DataItem();
				vdata.Gid = MakeFullAddress(data.Gid);
				vdata.Val = data.Val;
				vdata.IsDownloadModify = data.IsDownloadModify;
				vdata.IsSaveModify = data.IsSaveModify;
				vdataItemList.Add(vdata);
			}

			return base.SetValue(vdataItemList);
		}

		public override bool SetValue(int gid, int val)
		{
			gid = MakeFullAddress(gid);
			return base.SetValue(gid, val);
		}

		public override  int GetBit(string cmdKey, int bitNo)
		{
			cmdKey = MakeFullCmdKey(cmdKey);
			return base.GetBit(cmdKey, bitNo);
		}

		public override int GetByte(string cmdKey, int byteNo)
		{
			cmdKey = MakeFullCmdKey(cmdKey);
			return base.GetByte(cmdKey, byteNo);
		}

		public override int GetWord(string cmdKey, int wordNo)
		{
			cmdKey = MakeFullCmdKey(cmdKey);
			return base.GetWord(cmdKey, wordNo);
		}

		public override int GetValue(string cmdKey)
		{
			cmdKey = MakeFullCmdKey(cmdKey);
			return base.GetValue(cmdKey);
		}

		public override int GetLocalDataGid(string cmdKey)
		{	
			cmdKey = MakeFullCmdKey(cmdKey);
			int fullAddressGid = base.GetLocalDataGid(cmdKey);
			// A found gid is masked to its low 16 bits, so any bank bits it carries are dropped; the
			// base's -1 for a key never added is returned as it is.
			return fullAddressGid == -1 ? -1 : MakeGid(fullAddressGid);
		}

		public override bool SetBit(string cmdKey, int bitNo, int val)
		{
			cmdKey = MakeFullCmdKey(cmdKey);
			return base.SetBit(cmdKey, bitNo, val);
		}
			
		public override bool SetByte(string cmdKey, int byteNo, int val)
		{
			cmdKey = MakeFullCmdKey(cmdKey);
			return base.SetByte(cmdKey, byteNo, val);
		}
		
		public override bool SetValue(string cmdKey, int val)
		{
			cmdKey = MakeFullCmdKey(cmdKey);
			return base.SetValue(cmdKey, val);
		}

		public override bool SetWord(string cmdKey, int wordNo, int val)
		{
			cmdKey = MakeFullCmdKey(cmdKey);
			return base.SetWord(cmdKey, wordNo, val);
		}

		public override ArrayList GetGidList()
		{	
			ArrayList l = new ArrayList();
			
			// The base returns full addresses; each is masked back to a bank-relative gid.
			foreach(int gid in base.GetGidList())
			{	
				l.Add(MakeGid(gid));
			}

			return l;
		}

		public override ArrayList GetValues()
		{
			ArrayList valueList = new ArrayList();

			// gidList holds the full addresses stored through SetGid, so values come from dMan
			// directly, and only the returned gid is masked.
			foreach(int gid in  gidList)
			{
				int val = dMan.GetValue(gid);
				DataItem item = new DataItem();
				item.Gid = MakeGid(gid);
				item.Val = val;
				
				valueList.Add(item);
			}

			return valueList;
		}
		
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
					
		private int GetLastError(int errorCode)
		{
			// The local code is offset by two fixed constants.
			return errorCode + 402653184 + 65208320;
		}
	}	
}
