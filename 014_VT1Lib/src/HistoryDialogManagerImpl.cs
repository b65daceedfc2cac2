using System.Windows.Forms;

using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// Dialog manager of the alarm-history dialog (HistoryDialog).
	/// </summary>
	public class HistoryDialogManagerImpl : IDialogManager, IDialog, ILastError, IViewManager, IDocumentSetter
	{
		protected HistoryDialog view;
		protected string viewManagerName;
		protected ResourceManager resMan;
		protected HistoryDialogDataManager vdataMan;
		protected CmdDataManagerImpl dataMan;
		protected IDocument doc;
		protected bool isCurrent = true;
		protected bool isUpdate;
		protected bool isCreateView;
		protected bool isFloatingView;
		protected int[] viewWaitParam = { 30, 3, 2, 20 };
		protected ErrorMessageManager errMesManager = ErrorMessageManager.GetErrorMessageManager();
		protected int lastError;

		public HistoryDialogManagerImpl(string viewManagerName, ResourceManager resMan, HistoryDialogDataManager vdataMan, CmdDataManagerImpl dataMan)
		{
			this.viewManagerName = viewManagerName;
			this.resMan = resMan;
			this.vdataMan = vdataMan;
			this.dataMan = dataMan;
		}

		public virtual void SetDocument(IDocument doc)
		{
			this.doc = doc;
		}

		public virtual bool SetViewWaitParameter(int cycle, int cnt, int margin, int maxcnt)
		{
			if (cycle <= 0 || cnt <= 0 || maxcnt <= 0)
			{
				SetLastError(290);
				return false;
			}
			viewWaitParam = new int[] { cycle, cnt, margin, maxcnt };
			return true;
		}

		public virtual Form CreateDialog()
		{
			if (isCurrent)
			{
				InitView();
			}
			return view;
		}

		public virtual bool ShowMyDialog()
		{
			if (view == null)
			{
				return true;
			}
			view.ShowDialog(errMesManager.OwnerWindow);
			lastError = view.LastError;
			return lastError == 0;
		}

		public virtual string ViewManagerName
		{
			get { return viewManagerName; }
		}

		public virtual string ViewName
		{
			get { return resMan.ResourceTable["ViewName"] as string ?? ""; }
		}

		public virtual string ImageIndex
		{
			get { return resMan.ResourceTable["ImageIndex"] as string ?? "0"; }
		}

		public virtual UserControl CreateView()
		{
			return null;
		}

		public virtual void CloseView()
		{
			if (view != null)
			{
				view.Close();
			}
		}

		public virtual bool IsCurrentView
		{
			get { return isCurrent; }
			set { isCurrent = value; }
		}

		public virtual void DeleteView()
		{
			if (!isCurrent && view != null)
			{
				view.Dispose();
				view = null;
			}
		}

		public virtual bool UpdateView()
		{
			isUpdate = true;
			if (isCurrent)
			{
				InitView();
			}
			return lastError == 0;
		}

		/// <summary>Reads the history into an open dialog.</summary>
		public virtual bool Start()
		{
			lastError = 0;
			if (view != null && view.Visible && !view.UpdateView())
			{
				lastError = view.LastError;
				return false;
			}
			return true;
		}

		public virtual bool PreStop(bool shutdown)
		{
			lastError = 0;
			return true;
		}

		public virtual void Stop()
		{
		}

		public virtual void ErrorStop()
		{
			if (view != null && view.Visible)
			{
				view.DialogResult = DialogResult.Abort;
			}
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

		protected virtual void InitView()
		{
			lastError = 0;
			if (view == null)
			{
				isCreateView = true;
				view = new HistoryDialog(resMan, vdataMan);
				view.InitializeResource();
				view.SetViewWaitParameter(viewWaitParam[0], viewWaitParam[1], viewWaitParam[2], viewWaitParam[3]);
				isCreateView = false;
			}
			else if (isUpdate && view.Visible && !view.UpdateView())
			{
				lastError = view.LastError;
			}
			isUpdate = false;
		}

		private void SetLastError(int errorCode)
		{
			lastError = errorCode + 0x18000000 + 0x044C0000;
		}
	}
}
