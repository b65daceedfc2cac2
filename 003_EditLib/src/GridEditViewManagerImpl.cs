/*
 * Manages one grid edit view that is built lazily. InitView creates the view when the manager is
 * current (CreateView) or when a data query needs it (PrepareView). UpdateView sets isUpdate, so a
 * view that is not current is refreshed the next time InitView runs. Start, PreStop, Stop and
 * ErrorStop forward to the view and copy its LastError, so the view must already exist before they
 * are called. Errors travel up through ErrorNotify to the top view manager and the online mode
 * manager.
 */
using System.Collections;
using System.Windows.Forms;

using AxMSFlexGridLib;
using MEXE02CommonLib;


namespace EditLib
{
	/// <summary>
	/// グリッド編集ビューのビューマネージャ。
	/// Joins the resource manager, view data manager and edit data manager and builds the grid view
	/// (GridEditView) when it becomes current; subclasses build other view classes in CreateGridView.
	/// </summary>
	public class GridEditViewManagerImpl : IEditViewManager, IDocumentSetter, ILastError, IMemoryRelease
	{
		protected IDocument doc;
		protected IViewManager topViewMan;
		protected GridEditView view;

		protected string viewManagerName;
		protected GridEditViewResourceManager resMan;
		protected GridEditViewDataManager viewDataMan;
		protected IEditDataManager dataMan;
		protected IOnlineModeManager onlineModeMan;

		/// <summary>
		/// Kept here so that a view created later still receives the title code in InitView.
		/// </summary>
		protected int errorTitleCode;
		protected bool isCurrent;
		protected bool isUpdate;
		/// <summary>
		/// True only while InitView is constructing and setting up a new view.
		/// </summary>
		protected bool isCreateView;
		protected bool isFloatingView;
		/// <summary>
		/// Set while a notification is being forwarded to the parent.
		/// </summary>
		protected bool isErrorNotify;
		protected int lastError;

		public GridEditViewManagerImpl(string viewManagerName,
			IViewManager topViewMan,
			GridEditViewResourceManager resMan,
			GridEditViewDataManager viewDataMan,
			IEditDataManager dataMan)
		{
			this.viewManagerName = viewManagerName;
			this.topViewMan = topViewMan;
			this.resMan = resMan;
			this.viewDataMan = viewDataMan;
			this.dataMan = dataMan;
		}

		public virtual void SetDocument(IDocument doc)
		{
			this.doc = doc;
		}

		/// <summary>
		/// エラー発生時の表示タイトルの登録(ビュー生成時にビューへ渡す)
		/// </summary>
		public virtual void AddErrorTitleCode(int titleCode)
		{
			// Stored even when no view exists yet; InitView passes it on at creation.
			errorTitleCode = titleCode;
			if (view != null)
			{
				view.AddErrorTitleCode(titleCode);
			}
		}

		public virtual void SetOnlineModeManager(IOnlineModeManager onlineModeMan)
		{
			this.onlineModeMan = onlineModeMan;
		}

		#region IViewManager メンバ

		public virtual string ViewManagerName
		{
			get { return viewManagerName; }
		}

		public virtual string ViewName
		{
			get { return ""; }
		}

		public virtual string ImageIndex
		{
			get { return "0"; }
		}

		public virtual UserControl CreateView()
		{
			// Only the current view is built; otherwise the existing view (or null) is returned.
			if (isCurrent)
			{
				InitView();
			}
			return view;
		}

		public virtual void CloseView()
		{
			if (view != null)
			{
				view.CloseView();
			}
		}

		public virtual void DeleteView()
		{
			// The displayed view is kept.
			if (!isCurrent)
			{
				// Dropping the reference makes the next InitView build a new view.
				view = null;
			}
		}

		public virtual bool IsCurrentView
		{
			get { return isCurrent; }
			set { isCurrent = value; }
		}

		public virtual bool UpdateView()
		{
			// Remembered until the view is current again.
			isUpdate = true;
			if (!isCurrent)
			{
				return true;
			}
			return InitView();
		}

		public virtual bool Start()
		{
			// The view must not be null here; it is built by CreateView or by any
			// PrepareView-based query.
			lastError = 0;
			bool ret = view.Start();
			if (!ret)
			{
				lastError = view.LastError;
			}
			return ret;
		}

		public virtual bool PreStop(bool shutdown)
		{
			lastError = 0;
			bool ret = view.PreStop(shutdown);
			if (!ret)
			{
				lastError = view.LastError;
			}
			return ret;
		}

		public virtual void Stop()
		{
			view.Stop();
			// Stop does not reset lastError, so an error already recorded by Start or PreStop
			// takes precedence over the view's stop error.
			if (lastError == 0)
			{
				lastError = view.LastError;
			}
		}

		public virtual void ErrorStop()
		{
			view.ErrorStop();
		}

		public virtual void ErrorNotify(int errorCode)
		{
			// The guard stops re-entry when the notification comes back through the parent.
			if (topViewMan != null && !isErrorNotify)
			{
				isErrorNotify = true;
				topViewMan.ErrorNotify(errorCode);
				if (onlineModeMan != null)
				{
					onlineModeMan.ErrorNotify(errorCode);
				}
				isErrorNotify = false;
			}
			else if (topViewMan == null && onlineModeMan != null)
			{
				// With no parent view manager, only the online mode manager hears about the error.
				onlineModeMan.ErrorNotify(errorCode);
			}
		}

		public virtual bool IsCreateView
		{
			get { return isCreateView; }
		}

		public virtual bool IsFloatingView
		{
			get { return isFloatingView; }
			set { isFloatingView = value; }
		}

		public virtual int LastError
		{
			get { return lastError; }
		}

		#endregion

		#region IEditViewManager メンバ

		public virtual void FinishEditing()
		{
			if (view != null)
			{
				view.FinishEditing();
			}
		}

		public virtual ICellInfo GetCellInfo(int id)
		{
			// Cell ids resolve through the view data manager; the object is cast to ICellInfo.
			return (ICellInfo)viewDataMan.GetCellObject(id);
		}

		public virtual string GetFixedCol(int col)
		{
			return resMan.GetFixedCol(col);
		}

		public virtual string GetFixedRow(int row)
		{
			return resMan.GetFixedRow(row);
		}

		public virtual bool SetActiveCell(int col, int row)
		{
			if (!PrepareView())
			{
				return false;
			}
			view.SetActiveCell(col, row);
			return true;
		}

		public virtual ArrayList GetCellDatas()
		{
			if (!PrepareView())
			{
				return null;
			}
			return view.GetRowsData();
		}

		public virtual EditViewItemList[,] GetAllCellDatas(ColorMode mode, bool Selected)
		{
			if (!PrepareView())
			{
				return null;
			}
			return view.GetAllData(mode, Selected);
		}

		public virtual ArrayList GetRowsForeColor(ColorMode mode)
		{
			if (!PrepareView())
			{
				return null;
			}
			return view.GetRowsForeColor(mode);
		}

		public virtual ArrayList GetRowsBackColor(ColorMode mode)
		{
			if (!PrepareView())
			{
				return null;
			}
			return view.GetRowsBackColor(mode);
		}

		public virtual void GetSelectRange(ref int leftCol, ref int rightCol, ref int topRow, ref int bottomRow)
		{
			if (PrepareView())
			{
				view.GetSelectRange(ref leftCol, ref rightCol, ref topRow, ref bottomRow);
			}
		}

		public virtual int GetFixedCols()
		{
			AxMSFlexGrid grid = GetGrid();
			// Returns 0 when the view cannot be built or contains no grid control.
			return grid == null ? 0 : grid.FixedCols;
		}

		public virtual int GetFixedRows()
		{
			AxMSFlexGrid grid = GetGrid();
			return grid == null ? 0 : grid.FixedRows;
		}

		#endregion

		/// <summary>
		/// このビューマネージャのビューを生成する
		/// </summary>
		protected virtual GridEditView CreateGridView()
		{
			return new GridEditView(this, resMan, viewDataMan, dataMan);
		}

		/// <summary>
		/// ビューを生成・更新する
		/// </summary>
		protected virtual bool InitView()
		{
			lastError = 0;

			if (view == null)
			{
				// Raised around construction so that IsCreateView reads true during
				// SetClientWindowManager and SetContextMenu.
				isCreateView = true;

				view = CreateGridView();
				// The document must hold "ClientWindowManager" and "ClientMenuManager" properties,
				// so SetDocument has to be called before the first view is built.
				ClientWindowManager clientWindowManager = (ClientWindowManager)doc.GetProperty("ClientWindowManager");
				view.SetClientWindowManager(clientWindowManager);
				ClientMenuManager menuMan = (ClientMenuManager)doc.GetProperty("ClientMenuManager");
				view.SetContextMenu(menuMan.GetContextMenu());
				view.AddErrorTitleCode(errorTitleCode);

				isCreateView = false;
			}
			else
			{
				// A failed refresh keeps isUpdate, so the next call tries again.
				if (isUpdate && !view.UpdateView())
				{
					lastError = view.LastError;
					return false;
				}
			}

			// isUpdate is also cleared after a fresh creation, so no refresh follows immediately.
			isUpdate = false;
			return true;
		}

		/// <summary>
		/// Export and print read the grid even when the view is not shown; it is built on demand.
		/// </summary>
		protected virtual bool PrepareView()
		{
			if (view == null)
			{
				return InitView();
			}
			return true;
		}

		/// <summary>
		/// ビューの中のグリッド
		/// </summary>
		protected virtual AxMSFlexGrid GetGrid()
		{
			if (!PrepareView())
			{
				return null;
			}
			// Only the view's direct child controls are searched, and the first AxMSFlexGrid found
			// wins.
			foreach (Control control in view.Controls)
			{
				if (control is AxMSFlexGrid)
				{
					return (AxMSFlexGrid)control;
				}
			}
			return null;
		}

		public virtual void MemoryRelease()
		{
			new MemoryRelease().MemRelease(this);
		}

		private int GetLastError(int errorCode)
		{
			// The code is the number plus the library code plus this class's ClassCode.
			return errorCode + (int)LibraryCode.EDITLIB_DLL + (int)ClassCode.GRIDEDITVIEWMANAGERIMPL;
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
