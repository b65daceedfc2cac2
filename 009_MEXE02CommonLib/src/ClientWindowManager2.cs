/*
 * Extends the client window manager so that a view whose manager reports IsFloatingView is shown
 * in its own MonitorDialogView instead of in the view panel. floatingWindowTable maps view manager
 * names to open windows. ShowWindow adds an entry, and OnWindowClosed, run by each window's Closed
 * event, removes it, so closing a window by any route keeps the table current. Docked views still
 * go through the base ChangeView.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace MEXE02CommonLib
{
	/// <summary>
	/// フローティングビューとモニタダイアログを扱うクライアントウィンドウ管理クラス。
	/// IsFloatingView のビューはクライアントウィンドウの外の MonitorDialogView に表示する。
	/// </summary>
	public class ClientWindowManager2 : ClientWindowManager
	{
		// ビューマネージャ名 → MonitorDialogView
		protected Hashtable floatingWindowTable = new Hashtable();

		public ClientWindowManager2(IDocument doc, ClientWindow clientWin, TreeViewManager treeViewMan, ToolBarButtonManager toolBarButtonMan)
			: base(doc, clientWin, treeViewMan, toolBarButtonMan)
		{
		}

		public override bool ChangeView(string viewManName)
		{
			lastError = 0;
			IViewManager viewMan = FindViewManager(viewManName);
			if(viewMan == null)
			{
				SetLastError(388);
				return false;
			}
			MonitorDialogView window = (MonitorDialogView)floatingWindowTable[viewManName];
			if(!viewMan.IsFloatingView)
			{
				// Docking a floating view closes its window first.
				if(window != null)
					CloseWindow(viewManName);
				return base.ChangeView(viewManName);
			}
			if(window == null)
			{
				// If this manager's view is currently docked, its controls are parked in
				// removedViews and the panel is emptied before the floating window is created.
				if(viewMan == currentViewMan)
				{
					currentViewMan = null;
					removedViews.AddRange(clientWin.GetViewPanel().Controls);
					clientWin.GetViewPanel().Controls.Clear();
				}
				window = ShowWindow(viewManName, viewMan);
				// ShowWindow has already set lastError.
				if(window == null)
					return false;
			}
			window.Activate();
			// Unlike the base version, this path leaves the tree selection and the menu checks
			// unchanged.
			activeViewManagerName = viewManName;
			return true;
		}

		/// <summary>
		/// フローティングウィンドウを閉じる。
		/// </summary>
		public virtual void CloseWindow(string viewManName)
		{
			MonitorDialogView window = (MonitorDialogView)floatingWindowTable[viewManName];
			// Close raises Closed, and OnWindowClosed then removes the table entry.
			if(window != null)
				window.Close();
		}

		/// <summary>
		/// ビューをモニタダイアログとして表示する（表示済みならアクティブにする）。
		/// </summary>
		public virtual void CreateMonitorDialog(string topViewManName)
		{
			lastError = 0;
			IViewManager viewMan = FindViewManager(topViewManName);
			if(viewMan == null)
			{
				SetLastError(388);
				return;
			}
			MonitorDialogView window = (MonitorDialogView)floatingWindowTable[topViewManName];
			// An already open window is only activated, not recreated.
			if(window == null)
				window = ShowWindow(topViewManName, viewMan);
			if(window != null)
				window.Activate();
		}

		protected virtual MonitorDialogView ShowWindow(string viewManName, IViewManager viewMan)
		{
			viewMan.IsCurrentView = true;
			UserControl view = viewMan.CreateView();
			if(view == null)
			{
				viewMan.IsCurrentView = false;
				lastError = viewMan.LastError;
				if(lastError == 0)
					SetLastError(389);
				return null;
			}
			if(view is ISetToolTip)
				((ISetToolTip)view).SetToolTip(clientWin.ToolTip);
			MonitorDialogView window = new MonitorDialogView(viewMan, view);
			window.Closed += new EventHandler(OnWindowClosed);
			// Hashtable.Add throws on a duplicate name; both callers look the name up first and
			// call this only when it is absent.
			floatingWindowTable.Add(viewManName, window);
			window.Show(clientWin.MdiParent);
			return window;
		}

		protected virtual void OnWindowClosed(object sender, EventArgs e)
		{
			MonitorDialogView window = (MonitorDialogView)sender;
			IViewManager viewMan = window.ViewManager;
			viewMan.CloseView();
			viewMan.IsCurrentView = false;
			// Views taken out of a window are disposed with the document window (ReleaseViewReference),
			// so they get no more events once their data managers are released.
			removedViews.AddRange(window.Controls);
			window.Controls.Clear();
			viewMan.DeleteView();
			// Removal uses the manager's ViewManagerName, so that name must equal the key used in
			// ShowWindow or the entry stays in the table.
			floatingWindowTable.Remove(viewMan.ViewManagerName);
		}

		/// <summary>
		/// ドキュメントのウィンドウを閉じる時、フローティングウィンドウも閉じる。
		/// </summary>
		public override void ReleaseViewReference()
		{
			// The values are copied first because each Close removes its own entry from the table
			// during the loop.
			foreach(MonitorDialogView window in new ArrayList(floatingWindowTable.Values))
				window.Close();
			base.ReleaseViewReference();
		}
	}
}
