/*
 * Keeps the selection, edit, rename and cut/copy state for one group's favorites tree, which it
 * reads from FavoriteManager using the group name taken from the document's system RegTypeName.
 * The tree is nested Hashtables: a Hashtable value is a folder, and a string value is a data entry
 * whose string is its comment. ChangeSelectedTarget walks a backslash-separated path through this
 * tree. It records the folder path and, when it reaches a leaf, the leaf's name and comment. The
 * two overlap checks walk the same tree to test whether a name already exists as data or as a
 * folder. The properties expose these fields for callers to read and set.
 */
namespace WaveLib
{
	using System;
	using System.Collections;
	using MEXE02CommonLib;
	
	public class WaveFavoriteDataManagerImpl : DataManagerBaseImpl
	{
		protected MEXE02CommonLib.IDocument doc = null;
		/// <summary>
		/// True only while a string leaf (a data entry) is selected; false while a folder or
		/// nothing is selected.
		/// </summary>
		protected bool selectedTreeType = false;
		protected string selectPath = "";
		protected string selectedNodeName = "";
		protected string selectedNodeComment = "";

		protected string editedDataName = "";
		protected string editedCommentString ="";
		protected string myGroupName = "";
		protected string newDataName = "";
		protected string renameOldTargetName = "";
		protected string renameNewTargetName = "";

		/// <summary>
		/// Target of a pending cut or copy, paired with cutFlag and copyFlag; this class only
		/// stores these values.
		/// </summary>
		protected string cripTargetDataPath = "";
		protected string cripTargetDataName = "";
		protected bool copyFlag = false;
		protected bool cutFlag = false;
		protected MEXE02CommonLib.ModeManager modeMan;
		/// <summary>
		/// Maps a control name to a function key name, so that GetFunction can resolve a control
		/// name before looking it up in functionTable.
		/// </summary>
		protected System.Collections.Hashtable ctrlNameToFuncNameTable = new System.Collections.Hashtable();
		protected System.Collections.ArrayList regKeyList = new System.Collections.ArrayList();
		
		protected FavoriteManager favMan = FavoriteManager.GetFavoriteManager();
		protected RegistryManager regMan = RegistryManager.GetRegistryManager();
		protected MEXE02CommonLib.ErrorMessageManager errMesManager = MEXE02CommonLib.ErrorMessageManager.GetErrorMessageManager();

		public WaveFavoriteDataManagerImpl (MEXE02CommonLib.IDocument doc, ModeManager modeMan)
		{
			this.doc = doc;
			this.modeMan = modeMan;
			// Fixed here because MyGroupName has no setter; every tree lookup in this class uses
			// this group.
			myGroupName = doc.GetSystem().RegTypeName;
		}
		//Document---RSP
		public override bool CheckPortError(int errorCode) {
			return true;
		}

		//機能mapから関数キーでIFunctionオブジェクトを返す
		public override MEXE02CommonLib.IFunction GetFunction(string funcKeyName) {
			if(ctrlNameToFuncNameTable.ContainsKey(funcKeyName)) {
				funcKeyName = (string) (ctrlNameToFuncNameTable[funcKeyName]);
			}
			return (MEXE02CommonLib.IFunction) (functionTable[funcKeyName]);
		}

		public override IViewManager ViewManager {
			get {
				//実行時に登録しているから
				viewMan = (IViewManager)(doc.GetProperty(viewManagerName));
				return viewMan;
			}
		}

		/// <summary>
		/// Clears all selection state first, so a path that never reaches a leaf leaves a
		/// folder-or-nothing selection with empty name and comment. Always returns true.
		/// </summary>
		public virtual bool ChangeSelectedTarget(string path) {
			bool ret = true;
			Hashtable favorTable = favMan.GetPathTable(MyGroupName);
			string[] pathArray = path.Split('\\');
			// Starts at 1 to skip the first segment; for "\Fav\X", Split gives "", "Fav", "X".
			int index = 1;
			object hashTable = favorTable;
			selectedTreeType = false;
			selectedNodeName = "";
			selectedNodeComment = "";
			selectPath = "";
			// A segment that is not found leaves hashTable on the current folder, so later
			// segments are looked up in that same folder.
			for( ; index < pathArray.Length ; index++ ) {
				if( hashTable.GetType() == typeof(Hashtable) ) {
					Hashtable table = (Hashtable)hashTable;
					if( table.ContainsKey(pathArray[index]) ) {
						hashTable = table[pathArray[index]];
						// Only folders are appended. For "\Fav\X" with Fav a folder holding X as a
						// string, selectPath becomes "\Fav" and X becomes the selected name.
						if( hashTable.GetType() == typeof(Hashtable) ) {
							selectPath = selectPath + '\\' + pathArray[index];
						}
					}
				}
				if( hashTable.GetType() == typeof(string) ) {
					selectedNodeComment = (string)hashTable;
					selectedNodeName = pathArray[index];
					// The edit buffers start as copies of the selection, so an edit dialog opens
					// showing the current values.
					editedCommentString = selectedNodeComment;
					editedDataName = selectedNodeName;
					selectedTreeType = true;
					break;
				}
			}
			return ret;
		}

		/// <summary>
		/// Returns false only when dataName already exists as a data entry in the folder that path
		/// reaches. A folder of the same name returns true.
		/// </summary>
		public virtual bool CheckDataNameNoOverlap(string path, string dataName) {
			string[] pathArray = path.Split('\\');
			int index = 0;
			Hashtable favorTable = favMan.GetPathTable(MyGroupName);
			// Starts at 0, but unknown or non-folder segments (such as the leading empty one) are
			// skipped rather than ending the walk. For "\A\missing", the walk ends in A.
			for( ; index < pathArray.Length ; index++ ) {
				if( favorTable.ContainsKey(pathArray[index]) && favorTable[pathArray[index]].GetType() == typeof(Hashtable)) {
					favorTable = (Hashtable)favorTable[pathArray[index]];
				}
			}
			if( favorTable.ContainsKey(dataName) && favorTable[dataName].GetType() == typeof(string) ) {
				return false;
			}
			return true;
		}
		
		public virtual bool CheckDirNameNoOverlap(string path, string dataName) {
			string[] pathArray = path.Split('\\');
			int index = 0;
			Hashtable favorTable = favMan.GetPathTable(MyGroupName);
			for( ; index < pathArray.Length ; index++ ) {
				if( favorTable.ContainsKey(pathArray[index]) && favorTable[pathArray[index]].GetType() == typeof(Hashtable)) {
					favorTable = (Hashtable)favorTable[pathArray[index]];
				}
			}
			// Mirror of CheckDataNameNoOverlap: here only an existing folder named dataName counts
			// as a clash.
			if( favorTable.ContainsKey(dataName) && favorTable[dataName].GetType() == typeof(Hashtable) ) {
				return false;
			}
			return true;
		}
		
		//Property
		public virtual string SelectPath {
			get {
				return selectPath;
			}
			set {
				selectPath = value;
			}
		}

		public virtual string SelectedNodeName {
			get {
				return selectedNodeName;
			}
			set {
				selectedNodeName = value;
			}
		}

		public virtual string SelectedNodeComment {
			get {
				return selectedNodeComment;
			}
			set {
				selectedNodeComment = value;
			}
		}
		
		public virtual bool SelectedTreeType {
			get {
				return selectedTreeType;
			}
			set {
				selectedTreeType = value;
			}
		}

		public virtual string EditedDataName {
			get {
				return editedDataName;
			}
			set {
				editedDataName = value;
			}
		}

		public virtual string EditedCommentString {
			get {
				return editedCommentString;
			}
			set {
				editedCommentString = value;
			}
		}

		public virtual string MyGroupName {
			get {
				return myGroupName;
			}
		}
		
		public virtual string RenameOldTargetName {
			get {
				return renameOldTargetName;
			}
			set {
				renameOldTargetName = value;
			}
		}		

		public virtual string RenameNewTargetName {
			get {
				return renameNewTargetName;
			}
			set {
				renameNewTargetName = value;
			}
		}

		public virtual bool CutFlag {
			get {
				return cutFlag;
			}
			set {
				cutFlag = value;
			}
		}

		public virtual bool CopyFlag {
			get {
				return copyFlag;
			}
			set {
				copyFlag = value;
			}
		}
		
		public virtual string CripTargetDataPath {
			get {
				return cripTargetDataPath;
			}
			set {
				cripTargetDataPath = value;
			}
		}

		public virtual string CripTargetDataName {
			get {
				return cripTargetDataName;
			}
			set {
				cripTargetDataName = value;
			}
		}

		public virtual System.Collections.ArrayList RegKeyList {
			get {
				return regKeyList;
			}
		}

		//Method
		public virtual void AddRegKeyList(string key) {
			regKeyList.Add(key);
		}

		//Error
		private int GetLastError(int errorCode) {
			////WaveFavoriteDataManagerImplError
			return (errorCode + 268435456 + 12189696);
		}	
		/// <summary>
		/// Adds this class's fixed offset to a local code, so its codes differ from those of the
		/// two other shown classes, which use other offsets.
		/// </summary>
		private void SetLastError(int errorCode) {
			lastError = GetLastError(errorCode);
		}
	}
}
