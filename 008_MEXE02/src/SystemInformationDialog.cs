using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using MEXE02CommonLib;

namespace MEXE02
{
	/// <summary>
	/// 接続中のシステム情報ダイアログ。検索ボタンでデータマネージャの同名ファンクション
	/// （システム検索）を実行し、結果をリストビューに表示する。
	/// </summary>
	public class SystemInformationDialog : Form, ILastError
	{
		protected string viewManagerName;
		protected ResourceManager resMan;
		protected SystemInformationDialogDataManager vdataMan;
		protected SystemInformationDataManager dataMan;
		protected IFunction runningFunction = null;
		protected int lastError = 0;

		private ListView systemListView;
		private Button searchButton;
		private Button closeButton;

		public SystemInformationDialog(string viewManagerName, ResourceManager resMan,
			SystemInformationDialogDataManager vdataMan, SystemInformationDataManager dataMan)
		{
			this.viewManagerName = viewManagerName;
			this.resMan = resMan;
			this.vdataMan = vdataMan;
			this.dataMan = dataMan;
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.systemListView = new ListView();
			this.searchButton = new Button();
			this.closeButton = new Button();
			this.SuspendLayout();
			// 
			// systemListView
			// 
			this.systemListView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.systemListView.FullRowSelect = true;
			this.systemListView.GridLines = true;
			this.systemListView.Location = new Point(12, 12);
			this.systemListView.Name = "systemListView";
			this.systemListView.Size = new Size(456, 200);
			this.systemListView.TabIndex = 0;
			this.systemListView.View = System.Windows.Forms.View.Details;
			// 
			// searchButton
			// 
			this.searchButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.searchButton.Location = new Point(312, 224);
			this.searchButton.Name = "searchButton";
			this.searchButton.Size = new Size(75, 23);
			this.searchButton.TabIndex = 1;
			this.searchButton.Text = "Search";
			this.searchButton.Click += new EventHandler(this.OnSearchButtonClick);
			// 
			// closeButton
			// 
			this.closeButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.closeButton.DialogResult = DialogResult.OK;
			this.closeButton.Location = new Point(393, 224);
			this.closeButton.Name = "closeButton";
			this.closeButton.Size = new Size(75, 23);
			this.closeButton.TabIndex = 2;
			this.closeButton.Text = "Close";
			// 
			// SystemInformationDialog
			// 
			this.AcceptButton = this.closeButton;
			this.CancelButton = this.closeButton;
			this.ClientSize = new Size(480, 259);
			this.Controls.Add(this.systemListView);
			this.Controls.Add(this.searchButton);
			this.Controls.Add(this.closeButton);
			this.MinimizeBox = false;
			this.Name = "SystemInformationDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "System Information";
			this.Load += new EventHandler(this.OnLoad);
			this.ResumeLayout(false);
		}

		public int LastError
		{
			get { return lastError; }
		}

		protected virtual void OnLoad(object sender, EventArgs e)
		{
			lastError = 0;
			ResourceUtil.ResourceSet(this, this.Controls.GetEnumerator(), resMan.ResourceTable);
			foreach(Control control in this.Controls)
			{
				if(!vdataMan.InitializeView(control))
				{
					lastError = vdataMan.LastError;
					ErrorMessageManager.GetErrorMessageManager().SetError(lastError, MessageBoxButtons.OK);
					return;
				}
			}
		}

		// The search button runs the data manager's function registered under the button's name.
		protected virtual void OnSearchButtonClick(object sender, EventArgs e)
		{
			if(!Start())
			{
				ErrorMessageManager.GetErrorMessageManager().SetError(lastError, MessageBoxButtons.OK);
			}
		}

		/// <summary>
		/// システム検索を実行する（結果はデータマネージャ経由で UpdateView に届く）。
		/// </summary>
		public virtual bool Start()
		{
			lastError = 0;
			IFunction function = dataMan.GetFunction(searchButton.Name);
			if(function == null)
			{
				SetLastError(394);
				return false;
			}
			searchButton.Enabled = false;
			runningFunction = function;
			function.BreakOperation = false;
			bool result = function.DoFunction();
			runningFunction = null;
			searchButton.Enabled = true;
			if(!result)
				lastError = function.LastError;
			return result;
		}

		/// <summary>
		/// 検索中は停止を受け付けない。
		/// </summary>
		public virtual bool PreStop(bool shutdown)
		{
			lastError = 0;
			return runningFunction == null;
		}

		/// <summary>
		/// 実行中の検索に中止を求める。
		/// </summary>
		public virtual void Stop()
		{
			lastError = 0;
			if(runningFunction != null)
				runningFunction.BreakOperation = true;
		}

		/// <summary>
		/// 検索を中止し、ダイアログを Abort で閉じる。
		/// </summary>
		public virtual void ErrorStop()
		{
			Stop();
			this.DialogResult = DialogResult.Abort;
		}

		/// <summary>
		/// 各コントロールを検索結果で更新する。
		/// </summary>
		public virtual bool UpdateView()
		{
			lastError = 0;
			foreach(Control control in this.Controls)
			{
				if(!vdataMan.UpdateView(control))
				{
					lastError = vdataMan.LastError;
					return false;
				}
			}
			return true;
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
