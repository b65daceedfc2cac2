/*
 * Manages one input-support view: CreateView builds it once from the tab-page list and tab-child
 * table set beforehand, and UpdateView refreshes it only while it is the current view. Start arms
 * a ViewWaitTimer whose callback OnViewSteady does the first refresh; Stop, ErrorStop and
 * CloseView all halt that timer. DeleteView disposes the view only when it is not current.
 * Failures are kept in lastError, and codes of the manager's own are formed in SetLastError.
 */
using System.Collections;
using System.Windows.Forms;

using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// View manager of the input-support view (network-address input help). The view is built
	/// on first use; its first update waits until the PC is steady (viewwaitparam).
	/// </summary>
	public class InputSupportViewManagerImpl : IViewManager, IDocumentSetter, ILastError
	{
		protected string viewManagerName;
		protected ResourceManager resMan;
		protected InputSupportViewDataManager vdataMan;
		protected InputSupportDataManager dataMan;
		protected IDocument doc;
		protected InputSupportView view;
		/// <summary>
		/// Empty until SetTabPageList replaces it, so CreateView can still run when no list was
		/// given; the same holds for tabChildTable.
		/// </summary>
		protected ArrayList tabPageList = new ArrayList();
		protected Hashtable tabChildTable = new Hashtable();
		protected ViewWaitTimer viewWait;
		protected bool isCurrent;
		protected bool isUpdate;
		protected bool isCreateView;
		protected bool isFloatingView;
		protected int lastError;

		public InputSupportViewManagerImpl(string viewManagerName, ResourceManager resMan, InputSupportViewDataManager vdataMan, InputSupportDataManager dataMan)
		{
			this.viewManagerName = viewManagerName;
			this.resMan = resMan;
			this.vdataMan = vdataMan;
			this.dataMan = dataMan;
			// The timer calls OnViewSteady when it judges the PC steady; its timing comes from
			// SetViewWaitParameter.
			viewWait = new ViewWaitTimer(new System.Action(OnViewSteady));
		}

		public virtual void SetDocument(IDocument doc)
		{
			this.doc = doc;
		}

		public virtual bool SetTabPageList(ArrayList tabPageList)
		{
			if (tabPageList == null)
			{
				SetLastError(290);
				return false;
			}
			this.tabPageList = tabPageList;
			return true;
		}

		public virtual bool SetTabChildTable(Hashtable tabChildTable)
		{
			if (tabChildTable == null)
			{
				SetLastError(290);
				return false;
			}
			this.tabChildTable = tabChildTable;
			return true;
		}

		public virtual bool SetViewWaitParameter(int cycle, int cnt, int margin, int maxcnt)
		{
			// A refused parameter set is reported with the same code as a null list or table.
			if (!viewWait.SetParameter(cycle, cnt, margin, maxcnt))
			{
				SetLastError(290);
				return false;
			}
			return true;
		}

		public virtual string ViewManagerName
		{
			get { return viewManagerName; }
		}

		public virtual string ViewName
		{
			// A missing or non-string entry gives an empty name rather than null; ImageIndex
			// likewise falls back to "0".
			get { return resMan.ResourceTable["ViewName"] as string ?? ""; }
		}

		public virtual string ImageIndex
		{
			get { return resMan.ResourceTable["ImageIndex"] as string ?? "0"; }
		}

		public virtual UserControl CreateView()
		{
			lastError = 0;
			if (view == null)
			{
				// IsCreateView reads true only while the parts are being built and initialized,
				// and is reset even when creation fails.
				isCreateView = true;
				view = new InputSupportView(this, resMan, vdataMan, dataMan);
				// InitializeView runs only if CreateParts succeeded; the view is kept either way,
				// so a later call returns the same instance without building again.
				bool created = view.CreateParts(tabPageList, tabChildTable) && view.InitializeView();
				isCreateView = false;
				if (!created)
				{
					lastError = view.LastError;
				}
			}
			return view;
		}

		public virtual void CloseView()
		{
			viewWait.Stop();
		}

		public virtual bool IsCurrentView
		{
			get { return isCurrent; }
			set { isCurrent = value; }
		}

		public virtual void DeleteView()
		{
			// The current view is never disposed; after disposal the next CreateView builds a
			// fresh one.
			if (!isCurrent && view != null)
			{
				view.Dispose();
				view = null;
			}
		}

		public virtual bool UpdateView()
		{
			// isUpdate stays true when the view is not current or not built, marking a refresh
			// that did not happen; it is cleared as soon as a refresh is attempted.
			isUpdate = true;
			if (isCurrent && view != null)
			{
				isUpdate = false;
				if (!view.UpdateView())
				{
					lastError = view.LastError;
					return false;
				}
			}
			return true;
		}

		/// <summary>The view becomes active: its data is shown once the PC is steady.</summary>
		public virtual bool Start()
		{
			lastError = 0;
			// Returns at once; the refresh itself happens later in OnViewSteady.
			viewWait.Start();
			return true;
		}

		private void OnViewSteady()
		{
			// Does nothing if the view was never built or was deleted; a failed refresh can only
			// be recorded in lastError, as the timer callback returns nothing.
			if (view != null && !view.UpdateView())
			{
				lastError = view.LastError;
			}
		}

		public virtual bool PreStop(bool shutdown)
		{
			lastError = 0;
			return true;
		}

		public virtual void Stop()
		{
			viewWait.Stop();
		}

		public virtual void ErrorStop()
		{
			viewWait.Stop();
		}

		public virtual void ErrorNotify(int errorCode)
		{
			lastError = errorCode;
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

		private void SetLastError(int errorCode)
		{
			// SetLastError(290) stores 290 + 0x18000000 + 0x04530000, which differs from other
			// classes' codes for the same minor number by the second offset.
			lastError = errorCode + 0x18000000 + 0x04530000;
		}
	}
}
