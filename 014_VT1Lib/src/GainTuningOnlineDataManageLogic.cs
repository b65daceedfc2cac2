/*
 * Links the gain tuning data manager (online) with any number of edit data managers (offline),
 * each paired with a gid list. Values are copied between them through the UpdateLogic passed to
 * AddLogic. ReflectionOfflineData pushes each offline manager's values into the online manager
 * while its writes are disabled. ReflectionOnlineData clears the online download-modified flags
 * and pushes the online values to every offline view. SetOnlineDataMan and AddLogic must be called
 * before either reflection method.
 */
namespace VT1Lib{
	using MEXE02CommonLib;
	using System.Collections;
	using VTCommonLib;
	
	/// <summary>
	/// Summary description for GainTuningOnlineDataManageLogic.
	/// </summary>
	public class GainTuningOnlineDataManageLogic:OnlineDataManageLogic {
		#region Field

		/// <summary>
		/// Holds the error of the latest call. Both reflection methods reset it to 0 at the start.
		/// </summary>
		private int lastError;
		
		private GainTuningDataManagerImpl onlineDataMan;
		
		private UpdateLogic updateLgc;
		
		
		/// <summary>
		/// Keys are edit data managers and values their gid lists. SetOfflineDataMan ignores a
		/// repeat registration and keeps the first list.
		/// </summary>
		private Hashtable dataManTable = new Hashtable();
		#endregion
		#region Method

		public GainTuningOnlineDataManageLogic(){
		}


		public void SetOnlineDataMan(GainTuningDataManagerImpl onlineDataMan){
			this.onlineDataMan=onlineDataMan;
		}
		
		
		public override void SetOfflineDataMan(EditDataManagerImpl offlineDataMan ,ArrayList gidList){
			if(!dataManTable.ContainsKey(offlineDataMan)){
				dataManTable.Add(offlineDataMan,gidList);
			}
		}
		
		
		/// <summary>
		/// Returns true as soon as one gid is flagged as download-modified, and false when the gid
		/// list is empty.
		/// </summary>
		public override bool CheckDownloaded(){
			bool result=false;
			IDataManager dataMan=onlineDataMan.GetDataManager();
			foreach(int gid in onlineDataMan.GetGidList()){
				if(dataMan.IsDownloadModify(gid)){
					result=true;
					break;
				}
			}
			return result;
		}

		
		public override bool ReflectionOfflineData(){
			ArrayList list;
			OnlineDataManager onlineDataMan;
			IViewManager viewMan;
			bool result=true;
			lastError=0;
			
			onlineDataMan=(OnlineDataManager)this.onlineDataMan.GetDataManager();
			foreach(DictionaryEntry dataMan in dataManTable){
				EditDataManagerImpl offlineDataMan=(EditDataManagerImpl)dataMan.Key;
				ArrayList gidList=(ArrayList)dataMan.Value;
				list=offlineDataMan.GetValues(gidList);
				
				viewMan=this.onlineDataMan.ViewManager;
				
				// Writes are disabled only for the duration of each Update call, once per offline
				// manager.
				onlineDataMan.IsWriteDisable=true;
				ArrayList viewManList=new ArrayList();
				viewManList.Add(viewMan);
				bool updated=updateLgc.Update(onlineDataMan,list,viewManList);
				onlineDataMan.IsWriteDisable=false;
				// Any failing manager makes the result false, and lastError keeps the last failure.
				if(updated==false){
					result=false;
					lastError=updateLgc.LastError;
				}
			}
			return result;
		}
		

		public override bool ReflectionOnlineData(){
			ArrayList list;
			ArrayList gidList;
			DataManager offlineDataMan=null;
			IViewManager viewMan;
			bool result=true;
			lastError=0;
			
			IDataManager mngr = this.onlineDataMan.GetDataManager();
			gidList = this.onlineDataMan.GetGidList();
			// Flags are cleared before values are read and copied, so the online gids no longer
			// count as download-modified afterwards.
			mngr.ClearDownloadModify(gidList);
			
			list = this.onlineDataMan.GetValues();		
			ArrayList viewManList=new ArrayList();
			// Every offline manager adds its view manager. offlineDataMan ends up as the
			// underlying manager of the last entry, and Update writes to that one while refreshing
			// all collected views.
			foreach(DictionaryEntry tmp in dataManTable){
				EditDataManagerImpl eman=(EditDataManagerImpl)tmp.Key;  
				offlineDataMan = (DataManager)(eman.GetDataManager());
				viewMan= eman.ViewManager;
				viewManList.Add(viewMan);
			}
			
			// With no offline managers nothing is updated and the result stays true.
			if(viewManList.Count!=0){
				result = this.updateLgc.Update(offlineDataMan,list,viewManList);
				if(result==false){
					lastError=updateLgc.LastError;
				}
				// The undo and redo buffers are flagged even when Update failed.
				offlineDataMan.SetUndoBufferDownloadModify();
				offlineDataMan.SetRedoBufferDownloadModify();
			}
			return result;
		}
		
		
		public override bool AddLogic(string key,object o){
			if(o==null){
				SetLastError(832); 
				return false;
			}
			// The key is ignored, and a later call replaces the earlier UpdateLogic.
			updateLgc = (UpdateLogic)o;
			return true;
		}

		
		public int LastError{
			get {
				return lastError;
			}
		}
		
		
		private int GetLastError(int errorCode){
			// Moves a local code into this class's error range by adding two fixed offsets.
			return errorCode+402653184+38469632;
		}		
		
		private void SetLastError(int errorCode){
			lastError=GetLastError(errorCode);
		}
		#endregion
	}
}
