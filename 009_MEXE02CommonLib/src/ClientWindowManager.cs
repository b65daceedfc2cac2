/*
 * Owns one document's client window and decides which view fills its view panel. ChangeView finds
 * a view manager by name, swaps its control into the panel, then updates the tree selection and
 * the menu check marks through viewFuncKeyTable. Function enable states are kept in
 * functionEnableTable and pushed to the menu (fetched from the document as "ClientMenuManager")
 * and to the tool bar. Modes registered in modeEnableTable overwrite those states when
 * UpdateMenuAndToolBar runs. Views taken off the panel wait in removedViews until
 * ReleaseViewReference, and ReleaseReference must come last.
 */
using System.Collections;
using System.Windows.Forms;

namespace MEXE02CommonLib
{
	/// <summary>
	/// ドキュメントのクライアントウィンドウ管理クラス。ウィンドウに表示するビューの切り替えと、
	/// ファンクションの有効・無効のメニュー・ツールバーへの反映を行う。
	/// </summary>
	public class ClientWindowManager : ILastError
	{
		protected IDocument doc = null;
		protected ClientWindow clientWin = null;
		protected TreeViewManager treeViewMan = null;
		protected ToolBarButtonManager toolBarButtonMan = null;
		protected IViewManager currentViewMan = null;
		protected string activeViewManagerName = "";
		protected bool isCommuCheck = false;

		// ビューマネージャ名 → そのビューを表示するファンクションのキー名
		protected Hashtable viewFuncKeyTable = new Hashtable();
		// ファンクションキー名 → 有効・無効
		protected Hashtable functionEnableTable = new Hashtable();
		// モード名 → (ファンクションキー名 → 有効・無効)
		protected Hashtable modeEnableTable = new Hashtable();

		// Views taken off the window; disposed with it (under Mono they still get mouse messages).
		protected ArrayList removedViews = new ArrayList();

		protected int lastError = 0;

		public ClientWindowManager(IDocument doc, ClientWindow clientWin, TreeViewManager treeViewMan, ToolBarButtonManager toolBarButtonMan)
		{
			this.doc = doc;
			this.clientWin = clientWin;
			this.treeViewMan = treeViewMan;
			this.toolBarButtonMan = toolBarButtonMan;
			// The window gets back references to this manager and to the tree manager during
			// construction, so clientWin must not be null.
			clientWin.SetClientWindowManager(this);
			clientWin.SetTreeViewManager(treeViewMan);
		}

		public int LastError
		{
			get { return lastError; }
		}

		public string ActiveViewManagerName
		{
			get { return activeViewManagerName; }
			set { activeViewManagerName = value; }
		}

		/// <summary>
		/// 通信中のビューがあり、閉じる前に通信停止を確認するか否か
		/// </summary>
		public bool IsCommuCheck
		{
			get { return isCommuCheck; }
			set { isCommuCheck = value; }
		}

		/// <summary>
		/// ドキュメントのビューマネージャ一覧（ビューマネージャ名 → IViewManager）
		/// </summary>
		public Hashtable ViewManagerTable
		{
			// The cast throws InvalidCastException if the document's view manager collection is
			// not a Hashtable.
			get { return (Hashtable)doc.GetViewManager(); }
		}

		/// <summary>
		/// 表示中のビューが波形ビューならそのマネージャ、それ以外は null
		/// </summary>
		public IWaveViewManager CurrentWaveViewManager
		{
			get { return currentViewMan as IWaveViewManager; }
		}

		public bool IsPreClose
		{
			set { clientWin.IsPreClose = value; }
		}

		protected ClientMenuManager MenuMan
		{
			// Looked up on every use rather than cached. It may be null when the document has no
			// such property, so every caller checks it.
			get { return (ClientMenuManager)doc.GetProperty("ClientMenuManager"); }
		}

		protected IViewManager FindViewManager(string viewManName)
		{
			// A name missing from the document's view manager table is tried as a document
			// property, so views registered only as properties can still be shown.
			IViewManager viewMan = doc.GetViewManager(viewManName);
			if(viewMan == null)
				viewMan = doc.GetProperty(viewManName) as IViewManager;
			return viewMan;
		}

		/// <summary>
		/// ウィンドウに表示するビューを切り替える。
		/// </summary>
		public virtual bool ChangeView(string viewManName)
		{
			lastError = 0;
			IViewManager viewMan = FindViewManager(viewManName);
			if(viewMan == null)
			{
				SetLastError(388);
				return false;
			}
			// Choosing the view that is already shown skips the swap but still refreshes the
			// active name, tree selection and menu checks below.
			if(viewMan != currentViewMan)
			{
				Panel panel = clientWin.GetViewPanel();
				panel.SuspendLayout();
				if(currentViewMan != null)
				{
					// IsCurrentView is cleared and the old controls are detached before
					// DeleteView, so the old manager drops its view only after the view is off the
					// panel.
					currentViewMan.IsCurrentView = false;
					foreach(Control old in panel.Controls)
						removedViews.Add(old);
					panel.Controls.Clear();
					currentViewMan.DeleteView();
				}
				// Cleared before CreateView so that, if creation fails, no manager stays current.
				currentViewMan = null;
				viewMan.IsCurrentView = true;
				UserControl view = viewMan.CreateView();
				if(view == null)
				{
					viewMan.IsCurrentView = false;
					panel.ResumeLayout();
					// The view manager's own error is kept. Only when it reports none is 389 set;
					// for example, 389 becomes 0xD60185.
					lastError = viewMan.LastError;
					if(lastError == 0)
						SetLastError(389);
					return false;
				}
				view.Dock = DockStyle.Fill;
				// Views with tips use the window's shared tool tip controller.
				if(view is ISetToolTip)
					((ISetToolTip)view).SetToolTip(clientWin.ToolTip);
				panel.Controls.Add(view);
				panel.ResumeLayout();
				currentViewMan = viewMan;
			}
			activeViewManagerName = viewManName;

			// The view's tree node is selected and its menu item checked.
			string funcKey = (string)viewFuncKeyTable[viewManName];
			treeViewMan.SelectNode(funcKey);
			ClientMenuManager menuMan = MenuMan;
			if(menuMan != null)
			{
				foreach(DictionaryEntry entry in viewFuncKeyTable)
				{
					// Every registered function key is visited: only the key mapped to this view
					// is checked, and all the others are unchecked.
					menuMan.SetMenuItemChecked((string)entry.Value, (string)entry.Key == viewManName);
				}
			}
			return true;
		}

		/// <summary>
		/// ビューとそれを表示するファンクションのキー名を対応付ける。
		/// </summary>
		public virtual bool AddViewFuncKeyName(string viewManName, string funcKeyName)
		{
			lastError = 0;
			// Each view maps to exactly one function key. A second mapping for the same view fails
			// with 290 instead of overwriting the first.
			if(viewManName.Equals("") || funcKeyName.Equals("") || viewFuncKeyTable.ContainsKey(viewManName))
			{
				SetLastError(290);
				return false;
			}
			viewFuncKeyTable.Add(viewManName, funcKeyName);
			return true;
		}

		public virtual void Show()
		{
			clientWin.Show();
		}

		public virtual void Close()
		{
			clientWin.Close();
		}

		public virtual void SetMdiParent(FrameWindow frameWindow)
		{
			clientWin.MdiParent = frameWindow;
		}

		public virtual void UpdateTitle()
		{
			clientWin.UpdateTitle();
		}

		public virtual bool CheckSave()
		{
			bool result = clientWin.CheckSave();
			// The window's error code is copied whether or not the check succeeded.
			lastError = clientWin.LastError;
			return result;
		}

		/// <summary>
		/// フレームウィンドウにこのドキュメントのシリーズ名を表示する。
		/// </summary>
		public virtual void SetSeriesName()
		{
			((FrameWindow)clientWin.MdiParent).SetSeriesName(doc.Series.SeriesName);
		}

		/// <summary>
		/// ファンクションの有効・無効をメニュー、コンテキストメニュー、ツールバーに反映する。
		/// </summary>
		public virtual bool SetFunctionEnable(string funcKey, bool isEnabled)
		{
			lastError = 0;
			if(funcKey == null || funcKey.Equals(""))
			{
				SetLastError(290);
				return false;
			}
			// Stored before it is applied so that UpdateMenuAndToolBar can push it again later.
			// The indexer overwrites an existing entry for the key.
			functionEnableTable[funcKey] = isEnabled;
			ApplyFunctionEnable(funcKey, isEnabled);
			return true;
		}

		protected virtual void ApplyFunctionEnable(string funcKey, bool isEnabled)
		{
			// The menu update is skipped when no ClientMenuManager is registered, but the tool bar
			// update always runs.
			ClientMenuManager menuMan = MenuMan;
			if(menuMan != null)
				menuMan.SetMenuItemEnabled(funcKey, isEnabled);
			toolBarButtonMan.SetButtonEnabled(funcKey, isEnabled);
		}

		/// <summary>
		/// モードで有効・無効を決めるファンクションを登録する。
		/// </summary>
		public virtual bool AddModeFunctionEnable(string modeName, string funcKey, bool isEnabled)
		{
			lastError = 0;
			if(modeName.Equals("") || funcKey.Equals(""))
			{
				SetLastError(290);
				return false;
			}
			// Per-mode tables are created on first use. Repeating the same mode and key overwrites
			// the earlier value.
			Hashtable table = (Hashtable)modeEnableTable[modeName];
			if(table == null)
			{
				table = new Hashtable();
				modeEnableTable.Add(modeName, table);
			}
			table[funcKey] = isEnabled;
			return true;
		}

		/// <summary>
		/// モードのファンクション有効・無効を適用し、個別に設定された状態を反映し直す。
		/// </summary>
		public virtual void UpdateMenuAndToolBar(string modeName)
		{
			// Mode values are copied into functionEnableTable, so they also replace earlier
			// individual settings for those keys. Keys the mode does not name keep their stored
			// value, and an unknown mode just re-applies the stored states. Example: A=false is
			// set individually, then the mode sets A=true and B=false; afterwards A is true, B is
			// false, and both are applied.
			Hashtable table = (Hashtable)modeEnableTable[modeName];
			if(table != null)
			{
				foreach(DictionaryEntry entry in table)
					functionEnableTable[entry.Key] = entry.Value;
			}
			foreach(DictionaryEntry entry in functionEnableTable)
				ApplyFunctionEnable((string)entry.Key, (bool)entry.Value);
		}

		/// <summary>
		/// フォーカスのある編集ビュー（IEditMenuView）。ツリーや軸選択がアクティブな時は null。
		/// </summary>
		public virtual IEditMenuView GetActiveEditMenuView()
		{
			// These two names mean the tree or the axis selection is active, so no edit view is
			// returned.
			if(activeViewManagerName == "TreeViewManager" || activeViewManagerName == "AxisManager")
				return null;
			IEditMenuView first = null;
			IEditMenuView focused = FindEditMenuView(clientWin.GetViewPanel().Controls, ref first);
			// A focused edit view wins; otherwise the result is the first visible edit view found
			// in depth-first order, or null if there is none.
			return (focused != null) ? focused : first;
		}

		protected IEditMenuView FindEditMenuView(Control.ControlCollection controls, ref IEditMenuView first)
		{
			foreach(Control control in controls)
			{
				// Only visible controls can match, but the search still descends into every child,
				// including the children of invisible or matching controls.
				if(control is IEditMenuView && control.Visible)
				{
					if(control.ContainsFocus)
						return (IEditMenuView)control;
					if(first == null)
						first = (IEditMenuView)control;
				}
				IEditMenuView found = FindEditMenuView(control.Controls, ref first);
				if(found != null)
					return found;
			}
			return null;
		}

		public virtual bool GetControlVisible(string ctrlName)
		{
			return clientWin.GetControlVisible(ctrlName);
		}

		public virtual void SetControlVisible(string ctrlName, bool isVisible)
		{
			clientWin.SetControlVisible(ctrlName, isVisible);
		}

		public virtual bool GetSplitContainerControlVisible(string ctrlName, string panelName)
		{
			return clientWin.GetSplitContainerControlVisible(ctrlName, panelName);
		}

		public virtual void SetSplitContainerControlVisible(string ctrlName, string panelName, bool isVisible)
		{
			clientWin.SetSplitContainerControlVisible(ctrlName, panelName, isVisible);
		}

		public virtual void SetOnlineModeManager(IOnlineModeManager onlineModeMan)
		{
			clientWin.SetOnlineModeManager(onlineModeMan);
		}

		/// <summary>
		/// ウィンドウを閉じた時、ビューへの参照を解放する（ビューは作り直されるまで破棄）。
		/// </summary>
		public virtual void ReleaseViewReference()
		{
			Hashtable viewTable = ViewManagerTable;
			if(viewTable != null)
			{
				// Every view manager of the document drops its view, not just the current one.
				foreach(IViewManager viewMan in viewTable.Values)
				{
					viewMan.IsCurrentView = false;
					viewMan.DeleteView();
				}
			}
			currentViewMan = null;
			foreach(Control old in removedViews)
				if(old.Parent == null)
					old.Dispose();
			removedViews.Clear();
		}

		/// <summary>
		/// ドキュメントとウィンドウへの参照を解放する。
		/// </summary>
		public virtual void ReleaseReference()
		{
			// After this the manager holds no references and its other methods would dereference
			// null, so this must be the last call.
			currentViewMan = null;
			treeViewMan = null;
			toolBarButtonMan = null;
			clientWin = null;
			doc = null;
		}

		private int GetLastError(int errorCode)
		{
			// Error codes get this class's offset added; for example, 388 becomes 0xD60184.
			return errorCode + 0xD60000;
		}

		protected void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
