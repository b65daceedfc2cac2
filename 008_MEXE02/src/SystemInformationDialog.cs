using System;
using System.Drawing;
using System.Windows.Forms;
using MEXE02CommonLib;

namespace MEXE02
{
	/// <summary>
	/// Dialog listing the units connected on each axis. The Search button runs the data manager's
	/// "SystemSearchFunction"; the list is filled by the logics of the view data manager, which
	/// are keyed by the list's control name.
	/// </summary>
	public class SystemInformationDialog : Form, ILastError
	{
		protected string viewManagerName;
		protected ResourceManager resMan;
		protected SystemInformationDialogDataManager vdataMan;
		protected SystemInformationDataManager dataMan;
		protected int lastError = 0;
		protected bool isSearching = false;
		protected ListView listView = new ListView();
		protected Button searchButton = new Button();
		protected Button closeButton = new Button();

		public SystemInformationDialog(string viewManagerName, ResourceManager resMan,
			SystemInformationDialogDataManager vdataMan, SystemInformationDataManager dataMan)
		{
			this.viewManagerName = viewManagerName;
			this.resMan = resMan;
			this.vdataMan = vdataMan;
			this.dataMan = dataMan;

			Text = resMan.ResourceTable["ViewName"] as string;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(480, 260);

			listView.Name = "listView";
			listView.Dock = DockStyle.Fill;
			listView.View = View.Details;
			listView.FullRowSelect = true;
			searchButton.Name = "searchButton";
			searchButton.Text = "Search";
			searchButton.Click += (s, e) => Start();
			closeButton.Name = "closeButton";
			closeButton.Text = "Close";
			closeButton.DialogResult = DialogResult.Cancel;
			FlowLayoutPanel buttonPanel = new FlowLayoutPanel();
			buttonPanel.Dock = DockStyle.Bottom;
			buttonPanel.Height = 36;
			buttonPanel.FlowDirection = FlowDirection.RightToLeft;
			buttonPanel.Controls.Add(closeButton);
			buttonPanel.Controls.Add(searchButton);
			Controls.Add(listView);
			Controls.Add(buttonPanel);
			CancelButton = closeButton;

			Load += (s, e) =>
			{
				if(!vdataMan.InitializeView(listView))
				{
					lastError = vdataMan.LastError;
				}
			};
			FormClosing += (s, e) => e.Cancel = !PreStop(false);
		}

		/// <summary>
		/// Searches the connected units; the function hands the result to the data manager, whose
		/// view manager then updates this dialog.
		/// </summary>
		public bool Start()
		{
			lastError = 0;
			IFunction func = dataMan.GetFunction("SystemSearchFunction");
			if(func == null)
			{
				SetLastError(0xA61);
				return false;
			}
			isSearching = true;
			searchButton.Enabled = false;
			closeButton.Enabled = false;
			bool result = func.DoFunction();
			if(!result)
			{
				lastError = func.LastError;
			}
			Stop();
			return result;
		}

		/// <summary>
		/// The dialog can stop (close) only while no search is running.
		/// </summary>
		public bool PreStop(bool shutdown)
		{
			lastError = 0;
			if(isSearching)
			{
				SetLastError(0xA62);
				return false;
			}
			return true;
		}

		public void Stop()
		{
			isSearching = false;
			searchButton.Enabled = true;
			closeButton.Enabled = true;
		}

		public void ErrorStop()
		{
			Stop();
		}

		public bool UpdateView()
		{
			lastError = 0;
			bool result = vdataMan.UpdateView(listView);
			if(!result)
			{
				lastError = vdataMan.LastError;
			}
			return result;
		}

		public int LastError
		{
			get { return lastError; }
		}

		private int GetLastError(int errorCode)
		{
			return errorCode + (int)LibraryCode.MEXE02_EXE + (int)ClassCode.SYSTEMINFORMATIONDIALOG;
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
