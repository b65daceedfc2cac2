/*
 * Manages a modal SystemInformationDialog. InitView builds the dialog lazily when CreateDialog or
 * UpdateView runs while the manager is current, and ShowMyDialog shows it. Start, PreStop, Stop
 * and ErrorStop are forwarded to the dialog. Those four dereference view, so CreateDialog must
 * have built it first. CreateView returns null and several members do nothing, so the manager
 * supplies a dialog rather than a docked view.
 */
using System.Windows.Forms;
using MEXE02CommonLib;

namespace MEXE02
{
	/// <summary>
	/// SystemInformationDialogManagerImpl の概要の説明です。
	/// </summary>
	public class SystemInformationDialogManagerImpl : IDialogManager
	{
		protected SystemInformationDialog view;
		protected string viewManagerName;
		protected ResourceManager resMan;
		protected SystemInformationDialogDataManager vdataMan;
		protected SystemInformationDataManager dataMan;
		protected bool isCurrent;
		protected bool isUpdate;
		protected bool isCreateView;
		protected bool isFloationgView;
		protected int lastError = 0;

		protected ErrorMessageManager errMesManager =  ErrorMessageManager.GetErrorMessageManager();
		public SystemInformationDialogManagerImpl(string viewManagerName, ResourceManager resMan,
												   SystemInformationDialogDataManager vdataMan, SystemInformationDataManager dataMan)
		{
			this.viewManagerName = viewManagerName;
			this.dataMan = dataMan;
			this.vdataMan = vdataMan;
			this.resMan = resMan;
			// A new manager starts as current, so the first CreateDialog builds the dialog.
			isCurrent = true;

		}
    
		public virtual Form CreateDialog()
		{
			if(isCurrent)
				InitView();
			return view;
		}

		public virtual bool ShowMyDialog()
		{
			bool result = true;
			if(view != null)
			{
				// Only an Abort result reports failure; any other result, or having no dialog,
				// returns true.
				if(view.ShowDialog(errMesManager.OwnerWindow) == DialogResult.Abort)
					result = false;
			}	
			return result;
		}

		public virtual void SetDocument(IDocument doc)
		{
		}

		public virtual string ViewManagerName
		{
			get
			{
				return viewManagerName;
			}
		}
    
		public virtual string ViewName
		{
			get
			{
				object obj = resMan.ResourceTable["ViewName"];
				if(obj is string)
					return((string)obj);
				return ("");
			}
		}
    
		public virtual string ImageIndex
		{
			get
			{
				object obj = resMan.ResourceTable["ImageIndex"];
				if(obj is string)
					return((string)obj);
				return ("0");
			}
		}
    
		public virtual UserControl CreateView()
		{
			return null;
		}
    
		public virtual void CloseView()
		{
		}
    
		public virtual bool IsCurrentView
		{
			get
			{
				return isCurrent;
			}
			set
			{
				isCurrent = value;
			}
		}

		public virtual void DeleteView()
		{
			// The dialog is dropped only while the manager is not current; a later CreateDialog,
			// once it is current again, builds a new one.
			if(!isCurrent)
			{
				view = null;
			}
		}
    
		public virtual bool UpdateView()
		{
			// The flag is set even when the manager is not current, so the next InitView refreshes
			// the existing dialog.
			isUpdate = true;
        
			if(isCurrent)
				InitView();
        
			return true;
		}
    
		public virtual bool Start()
		{
			lastError = 0;
			bool result = view.Start();
			if(!result)
				lastError = view.LastError;
			return result;
		}
    
		public virtual bool PreStop(bool shutdown)
		{
			lastError = 0;
			bool result = view.PreStop(shutdown);
			// Unlike Start, the view's error is copied even when PreStop succeeds.
			lastError = view.LastError;
			return result;
		}
    
		public virtual void Stop()
		{
			view.Stop();
			// An error already recorded, for instance by PreStop, is kept rather than replaced by
			// the view's.
			if(lastError == 0)
				lastError = view.LastError;
		}
    
		public virtual void ErrorStop()
		{
			view.ErrorStop();
		}
    
		public virtual void ErrorNotify(int errorCode)
		{
		}
    
		public virtual bool IsCreateView 
		{
			get
			{
				return isCreateView;
			}
		}
    
		public virtual bool IsFloatingView
		{
			get
			{
				return isFloationgView;
			}
			set
			{
				isFloationgView = value;
			}
		}

		public virtual int LastError
		{
			get
			{
				return lastError;
			}
		}
    
		protected virtual void InitView()
		{
			if(view == null)
			{
				// IsCreateView reads true only while the dialog's constructor runs.
				isCreateView = true;
				view = new SystemInformationDialog(viewManagerName, resMan, vdataMan, dataMan);
				isCreateView = false;
			}
			else if(isUpdate)
				view.UpdateView();

			isUpdate = false;
		}

		private int GetLastError(int errorCode)
		{
			return (errorCode + (0x04 * 0x1000000) + (0x20 * 0x10000));
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
    
	}
}
