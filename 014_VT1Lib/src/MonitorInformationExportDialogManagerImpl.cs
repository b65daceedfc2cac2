/*
 * Drives a modal MonitorInformationExportDialog for the dialog and view manager interfaces. While
 * the manager is current, CreateDialog and UpdateView build the dialog lazily through InitView. An
 * UpdateView request refreshes a dialog that is already built, and DeleteView frees it only once
 * the manager is no longer current. Start, PreStop, Stop and ErrorStop forward to the dialog, so
 * CreateDialog must run first. The getters at the end read the user's choices from the dialog
 * after ShowMyDialog.
 */
using System.Windows.Forms;
using MEXE02CommonLib;

namespace VT1Lib
{
	public class MonitorInformationExportDialogManagerImpl : IDialogManager, IDialog, ILastError, IViewManager, IDocumentSetter
	{
		protected MonitorInformationExportDialog view;
		protected string viewManagerName;
		protected ResourceManager resMan;
		protected MonitorInformationExportDialogDataManager vdataMan;
		protected MonitorInformationExportDataManager dataMan;

		protected bool isCurrent;
		protected bool isUpdate;
		protected bool isCreateView;
		protected bool isFloationgView;

		protected ErrorMessageManager errMesManager = ErrorMessageManager.GetErrorMessageManager();

		int lastError;

		public MonitorInformationExportDialogManagerImpl(
			string viewManagerName,
			ResourceManager resMan,
			MonitorInformationExportDialogDataManager vdataMan,
			MonitorInformationExportDataManager dataMan )
		{
			this.viewManagerName = viewManagerName;
			this.dataMan = dataMan;
			this.vdataMan = vdataMan;
			this.resMan = resMan;

			// Starts as current so that the first CreateDialog builds the dialog.
			this.isCurrent = true;
		}

		#region IDialogManager メンバ

		public virtual Form CreateDialog()
		{
			if( isCurrent ) {
				InitView();
			}
			return view;
		}

		/// <summary>
		/// Returns false only when the dialog closes with Cancel. With no dialog built, it returns
		/// true without showing anything.
		/// </summary>
		public virtual bool ShowMyDialog()
		{
			bool rt = true;
			if (this.view != null)
			{
				if (this.view.ShowDialog(this.errMesManager.OwnerWindow) == DialogResult.Cancel)
				{
					rt = false;
				}
			}
			return rt;
		}

		public virtual void SetDocument( IDocument doc )
		{
			
		}

		#endregion

		#region IDialog メンバ

		public virtual string ViewManagerName
		{
			get { return viewManagerName; }
		}

		public virtual string ViewName
		{
			get
			{
				// Falls back to an empty name when the resource is missing or is not a string.
				object obj = resMan.ResourceTable[ "ViewName" ];
				if( obj is string ) {
					return (string) obj;
				}
				return "";
			}
		}

		public virtual string ImageIndex
		{
			get
			{
				object obj = resMan.ResourceTable[ "ImageIndex" ];
				if( obj is string ) {
					return (string) obj;
				}
				return "0";
			}
		}

		public virtual UserControl CreateView()
		{
			// ナビゲーションビューにはならない
			return null;
		}

		public virtual void CloseView()
		{
			// ナビゲーションビューにはならない
			return;
		}

		public virtual bool IsCurrentView
		{
			get { return isCurrent; }
			set { isCurrent = value; }
		}
		
		/// <summary>
		/// Only a non-current manager drops its dialog; the next InitView after it becomes current
		/// again builds a new one.
		/// </summary>
		public virtual void DeleteView()
		{
			if( !isCurrent ) {
				view = null;
			}
		}

		public virtual bool UpdateView()
		{
			isUpdate = true;
			if( isCurrent ) {
				InitView();
			}
			return true;
		}

		#endregion

		#region IView メンバ

		public virtual bool Start()
		{
			lastError = 0;
			bool rtn = view.Start();
			if( !rtn ) {
				lastError = view.LastError;
			}
			return rtn;
		}

		/// <summary>
		/// Unlike Start, this copies the dialog's LastError even on success.
		/// </summary>
		public virtual bool PreStop( bool shutdown )
		{
			lastError = 0;
			bool rtn = view.PreStop( shutdown );
			lastError = view.LastError;
			return rtn;
		}

		/// <summary>
		/// An error already recorded, for example by PreStop, is not overwritten by the dialog's
		/// error from Stop.
		/// </summary>
		public virtual void Stop()
		{
			view.Stop();
			if( lastError == 0 ) {
				lastError = view.LastError;
			}
		}

		public virtual void ErrorStop()
		{
			view.ErrorStop();
		}

		public virtual void ErrorNotify( int errorCode )
		{
		}
		#endregion

		public virtual bool IsCreateView
		{
			get { return isCreateView; }
		}

		public virtual bool IsFloatingView
		{
			get { return isFloationgView; }
			set { isFloationgView = value; }
		}

		#region ILastError メンバ

		public virtual int LastError
		{
			get { return lastError; }
		}

		#endregion

		/// <summary>
		/// Builds the dialog on the first call, with isCreateView true only during construction.
		/// Later calls refresh the existing dialog only when UpdateView has set isUpdate. The flag
		/// is cleared either way, so a freshly built dialog is not refreshed straight away.
		/// </summary>
		protected virtual void InitView()
		{
			if( view == null ) {
				isCreateView = true;
				view = new MonitorInformationExportDialog( viewManagerName, resMan, vdataMan, dataMan );
				isCreateView = false;
			}
			else {
				if( isUpdate ) {
					view.UpdateView();
				}
			}
			isUpdate = false;
		}

		/// <summary>
		/// Like the two getters below, this reads the built dialog, so CreateDialog must have run
		/// first.
		/// </summary>
		public virtual System.Collections.ArrayList GetCheckedItemList()
		{
			return this.view.ImportExportDataList;
		}

		/// <summary>
		/// 通信モニタの使用可否状態を取得
		/// </summary>
		/// <returns>通信モニタの使用可否状態</returns>
		public virtual bool GetCheckedCommunicationFlag()
		{
			return this.view.getCheckBox1Status;
		}

		public virtual string GetLinkPath()
		{
			return this.view.GetLinkPath;
		}

		private int GetLastError( int errorCode )
		{
			return errorCode + 1476395008 + 589824;
		}
		private void SetLastError( int errorCode )
		{
			lastError = GetLastError( errorCode );
		}
	}
}
