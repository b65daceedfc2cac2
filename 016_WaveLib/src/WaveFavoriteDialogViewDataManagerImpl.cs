/*
 * Holds the favorite dialog's view-side state and logic. Logic objects registered by control name
 * are sorted into initialize, set and update tables. InitializeView and UpdateView walk the view's
 * control tree and run the matching logic, while SetValue goes straight to one set logic. It also
 * maps event names to function key names, lists the entries under a path from the favorite
 * manager's path table, renames selected entries, and keeps the name and comment being edited.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using MEXE02CommonLib;
namespace WaveLib {
	public class WaveFavoriteDialogViewDataManagerImpl : IViewDataManager, IViewDataManager2, IMemoryRelease {
		protected ContainerControl view = null;
		protected WaveFavoriteDataManagerImpl dataMan = null;
		protected int lastError = 0;
		protected bool selectedTreeType = false;
		protected ErrorMessageManager errMesManager = ErrorMessageManager.GetErrorMessageManager();
		protected FavoriteManager favMan = FavoriteManager.GetFavoriteManager();
		protected RegistryManager regMan = RegistryManager.GetRegistryManager();
		protected Hashtable initializeLgcTable = new Hashtable();
		protected Hashtable setLgcTable = new Hashtable();
		protected Hashtable updateLgcTable = new Hashtable();
		protected Hashtable eventNameToFuncNameTable = new Hashtable();
		protected string groupName = "";
		protected string selectPath = "";
		protected string selectedNodeName = "";
		protected string selectedNodeComment = "";
		protected string editedDataName = "";
		protected string editedCommentString = "";
		protected string myGroupName = "";
		protected string newDataName = "";
		protected string modelName = "";
		public WaveFavoriteDialogViewDataManagerImpl(WaveFavoriteDataManagerImpl dataMan, string modelName) : base() {
			this.dataMan = dataMan;
			this.modelName = modelName;
		}
		#region IViewDataManager メンバ
		public virtual void SetView(ContainerControl view) {
			// Only a WaveFavoriteDialog is accepted as the view; any other control leaves the
			// previous view in place.
			if (view is WaveFavoriteDialog) {
				this.view = view;
			}
			foreach (Control ctrl in this.view.Controls) {
			}
		}
		public virtual bool SetMyGroupName(string regTypeName) {
		    this.myGroupName = regTypeName;
			return true;
		}
		public virtual bool InitializeView() {
			this.lastError = 0;
			return this.InitializeViewCore(this.view, this.initializeLgcTable);
		}
		/// <summary>
		/// Depth-first walk keyed by ctrl.Name. A control with initialize logic is initialized and
		/// its children are skipped, while a control without one is searched recursively. The first
		/// failure stops the whole walk with that logic's error. For example, a panel with no logic
		/// that holds a text box with logic gets only the text box initialized.
		/// </summary>
		protected  virtual bool InitializeViewCore(Control paretCtrl, Hashtable lgcTbl)
		{
			bool bret = true;
			foreach (Control ctrl in paretCtrl.Controls) {
				IInitializeLogic init = (IInitializeLogic)lgcTbl[ctrl.Name];
				if(init != null) {
					bret = init.Initialize(ctrl);
					if (bret == false) {
						this.lastError = init.LastError;
						break;
					} else {
						continue;
					}
				}
				if (ctrl.Controls.Count > 0) {
					bret = this.InitializeViewCore(ctrl, lgcTbl);
					if (bret == false) {
						break;
					}
				}
			}
			return bret;
		}
		public virtual bool SetValue(string ctrlName, string val) {
			// Unlike the tree walks, a missing set logic is an error (NoExist) here.
			ISetLogic set = (ISetLogic)this.setLgcTable[ctrlName];
			if (set == null) {
				this.SetLastError((int)ErrorCode.NoExist);
				return false;
			}
			bool bret = set.SetValue(val);
			if (bret == false) {
				this.lastError = set.LastError;
			}
			return bret;
		}
		public virtual bool UpdateView() {
			this.lastError = 0;
			return this.UpdateViewCore(this.view, this.updateLgcTable);
		}
		/// <summary>
		/// Same walk as InitializeViewCore, running update logic instead.
		/// </summary>
		protected virtual bool UpdateViewCore(Control paretCtrl,Hashtable lgcTbl)
		{
			bool bret = true;
			foreach (Control ctrl in paretCtrl.Controls) {
				IUpdateLogic up = (IUpdateLogic)lgcTbl[ctrl.Name];
				if (up != null) {
					 bret = up.Update(ctrl);
					if (bret == false) {
						this.lastError = up.LastError;
						break;
					} else {
						continue;
					}
				}
				if (ctrl.Controls.Count > 0) {
					bret = this.UpdateViewCore(ctrl, lgcTbl);
					if (bret == false) {
						break;
					}
				}
			}
			return bret;
		}
		/// <summary>
		/// One object may be entered in up to three tables, depending on which logic interfaces it
		/// implements. For a name already in a table, the first object is kept. Returns true even
		/// when o implements none of them; only null is refused.
		/// </summary>
		public virtual bool AddLogic(string keyname, object o) {
			if (o == null) {
				this.SetLastError((int)ErrorCode.NoObject);
				return false;
			}
			if ((o is IInitializeLogic) && (!this.initializeLgcTable.ContainsKey(keyname))) {
				this.initializeLgcTable.Add(keyname, o);
			}
			if ((o is ISetLogic) && (!this.setLgcTable.ContainsKey(keyname))) {
				this.setLgcTable.Add(keyname, o);
			}
			if ((o is IUpdateLogic) && (!this.updateLgcTable.ContainsKey(keyname))) {
				this.updateLgcTable.Add(keyname, o);
			}
			return true;
		}
		/// <summary>
		/// The first mapping for an event wins; later ones are ignored but still return true.
		/// </summary>
		public virtual bool AddEventNameToFunctionKeyNameTable(string eventName, string funcKeyName) {
			if (!this.eventNameToFuncNameTable.ContainsKey(eventName)) {
				this.eventNameToFuncNameTable.Add(eventName, funcKeyName);
			}
			return true;
		}
		/// <summary>
		/// An event without a mapping is returned as its own function name.
		/// </summary>
		public virtual string GetFunctionName(string eventName) {
			if (this.eventNameToFuncNameTable.ContainsKey(eventName)) {
				eventName = (string)this.eventNameToFuncNameTable[eventName];
			}
			return eventName;
		}
		public virtual int LastError {
			get {
				return this.lastError;
			}
		}
		#endregion
		#region IViewDataManager2メンバ
		/// <summary>
		/// Initializes a single control. Unlike the tree walk, a control without initialize logic
		/// is an error.
		/// </summary>
		public virtual bool InitializeView(Control ctrl) {
			this.lastError = 0;
			IInitializeLogic init = (IInitializeLogic)this.initializeLgcTable[ctrl.Name];
			if(init == null) {
				this.SetLastError((int)ErrorCode.NoInitializeLogic);
				return false;
			}
			if (!init.Initialize(ctrl)) {
				this.lastError = init.LastError;
				return false;
			} else {
				return true;
			}
		}
		public virtual bool AfterRenameSelectedData(String path, String oldName, String newName) {
			bool ret = true;
			this.lastError = 0;
			// The first backslash-separated segment is cut off but its separator stays, so
			// Root\Dir\Sub becomes \Dir\Sub, and a path with no backslash becomes empty.
			String[] temp = path.Split(('\\'));
			path = path.Remove(0,temp[0].Length);
			// SelectedTreeType false renames a directory and true renames a data entry. On
			// failure, the favorite manager's code is kept and shown in a message box with the
			// shifted Rename code.
			if (this.SelectedTreeType == false) {
				ret = this.favMan.RenameDirName(path, oldName, newName, this.myGroupName);
			} else {
				ret = this.favMan.RenameDataName(path, oldName, newName, this.myGroupName);
			}
			if (ret == false) {
				this.lastError = this.favMan.LastError;
				ErrorMessageManager.GetErrorMessageManager().SetError(GetLastError((int)ErrorCodeFavorite.Rename),
																				lastError,
																				MessageBoxButtons.OK);
			}
			return ret;
		}
		/// <summary>
		/// Starts at the group's path table and descends one level for each segment that names a
		/// nested table at the current level. Other segments are skipped and the walk stays at the
		/// same level, so A\x\B, where A and then B are tables, ends in table B. Each name at the
		/// final level maps to true for a string value and false for a nested table. Other value
		/// types are left out.
		/// </summary>
		public virtual Hashtable GetSelectedDirFile(String path){
			String[] decPath = path.Split(('\\'));
			Hashtable names = new Hashtable();
			int i = 0;
			Hashtable hash = this.favMan.GetPathTable(this.dataMan.MyGroupName);
			for (; i < decPath.Length; ++i) {
				if (hash.ContainsKey(decPath[i]) && 
					(hash[decPath[i]].GetType() == typeof(Hashtable))) {
					hash = (Hashtable)hash[decPath[i]];
				}
			}
			foreach(String name in hash.Keys) {
				if (hash[name].GetType() == typeof(String)) {
					names.Add(name, true);
				} else if (hash[name].GetType() == typeof(Hashtable)) {
					names.Add(name, false);
				}
			}
			return names;
		}
		public virtual bool ChangeEditableDataInfomation(string dataName, string comment) {
			// Stores the edited name and comment in this object's own fields.
			editedDataName = dataName;
			editedCommentString = comment;
			return true;
		}
		public virtual string GetDataComment() {
			return this.selectedNodeComment;
		}
		public virtual string GetDataName() {
			return this.selectedNodeName;
		}
		public virtual bool SelectedTreeType
		{
			get
			{
				return this.selectedTreeType;
			}
			set
			{
				this.selectedTreeType = value;
			}
		}
        public string GetSelectedPath()
		{
			// Reads the selection from the data manager, not from this object's selectPath.
			return this.dataMan.SelectPath;
		}
		#endregion
		private int GetLastError(int errorCode) {
			return errorCode + 268435456 + 10813440;
		}
		private void SetLastError(int errorCode) {
			this.lastError = GetLastError(errorCode);
		}
		#region IMemoryRelease メンバ
		public virtual void MemoryRelease() {
			new MemoryRelease().MemRelease(this);
		}
		#endregion
	}
}
