using System.Windows.Forms;

using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// What the modal-dialog managers (history dialog, electronic-damper dialog) share: the
	/// IDialogManager/IViewManager members around one dialog form that is built on first use and
	/// refreshed while it is open. A subclass builds the form and updates it.
	/// </summary>
	public abstract class DialogManagerBaseImpl : IDialogManager, IDialog, ILastError, IViewManager, IDocumentSetter
	{
		protected Form view;
		protected string viewManagerName;
		protected ResourceManager resMan;
		protected IDocument doc;
		protected bool isCurrent = true;
		protected bool isUpdate;
		protected bool isCreateView;
		protected bool isFloatingView;
		protected int[] viewWaitParam = { 30, 3, 2, 20 };
		protected ErrorMessageManager errMesManager = ErrorMessageManager.GetErrorMessageManager();
		protected int lastError;

		protected DialogManagerBaseImpl(string viewManagerName, ResourceManager resMan)
		{
			this.viewManagerName = viewManagerName;
			this.resMan = resMan;
		}

		/// <summary>Builds the dialog form.</summary>
		protected abstract Form NewDialog();

		/// <summary>Refreshes the open dialog; false with lastError set on failure.</summary>
		protected abstract bool UpdateDialog();

		public virtual void SetDocument(IDocument doc)
		{
			this.doc = doc;
		}

		/// <summary>Stores the view-wait of the dialog (viewwaitparam cycle, cnt, margin, maxcnt).</summary>
		public virtual bool SetViewWaitParameter(int cycle, int cnt, int margin, int maxcnt)
		{
			if (cycle <= 0 || cnt <= 0 || maxcnt <= 0)
			{
				lastError = 290 + 0x18000000 + 0x044C0000;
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

		/// <summary>Shows the dialog; false when it ended with an error (LastError) or was aborted.</summary>
		public virtual bool ShowMyDialog()
		{
			if (view == null)
			{
				return true;
			}
			DialogResult result = view.ShowDialog(errMesManager.OwnerWindow);
			return result != DialogResult.Abort && lastError == 0;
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

		/// <summary>Refreshes an open dialog.</summary>
		public virtual bool Start()
		{
			lastError = 0;
			return view == null || !view.Visible || UpdateDialog();
		}

		public virtual bool PreStop(bool shutdown)
		{
			lastError = 0;
			return true;
		}

		public virtual void Stop()
		{
		}

		/// <summary>A communication error closes an open dialog as aborted.</summary>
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
				view = NewDialog();
				isCreateView = false;
			}
			else if (isUpdate && view.Visible)
			{
				UpdateDialog();
			}
			isUpdate = false;
		}
	}
}
