/*
 * Shows a modal progress bar that moves forward one step on each Continue call and passes every
 * step to the ProgressDialogLogicBase given to AddLogic. When that logic reports completion, the
 * dialog sets DialogResult to OK and hides. Calls from worker threads are marshalled through
 * Invoke, and processingDlg marks a step in flight. The Cancel button, the title-bar close and a
 * session shutdown all wait on that flag through DoEvents before they cancel. Call AddLogic first,
 * then SetMaxCount (which initializes the logic), then ShowDialog. Failures store an offset error
 * code that LastError returns.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace MEXE02CommonLib {
	/// <summary>
	/// ProgressDialog の概要の説明です。
	/// </summary>
	public class ProgressDialog : System.Windows.Forms.Form, IAddLogic, ILastError, IResourceData {

		private System.Windows.Forms.Button OkButton;
		private System.Windows.Forms.Button CancelButton;
		private System.Windows.Forms.ProgressBar progressBar1;
		private System.Windows.Forms.Label ProgressStatusLabel;
		private System.Windows.Forms.Label MessageLabel;
		private System.ComponentModel.Container components;

		/// <summary>
		/// Continuous keeps a setting in force until the next call; OnDlgClosing passes Continuous
		/// alone to lift the SystemRequired set in OnLoad.
		/// </summary>
		[Flags]
		public enum ExecutionState : uint
		{
			Null = 0,
			SystemRequired = 1,
			DisplayRequired = 2,
			Continuous = 0x80000000,
		}

		[DllImport("kernel32.dll")]
		private static extern ExecutionState SetThreadExecutionState(ExecutionState esFlags);

		private const string	SHUTDOWN_VISIBLE	= "shutdownvisible";

		/// <summary>
		/// ShutDown is set by WM_QUERYENDSESSION, and FrameEventClose by the title-bar close. Only
		/// FrameEventClose makes OnDlgClosing run the cancel path.
		/// </summary>
		private enum CloseEventStatus {
			None = 0,
			ShutDown = 1,
			FrameEventClose = 2
		}
	
		private const int WM_QUERYENDSESSION	= 0x0011;
		private const int WM_SYSCOMMAND			= 0x0112;
		private const int SC_CLOSE				= 0xF060;
	
		private delegate void ProcessDelegate();

		private Hashtable				resourceTable;

		private bool					shutdownVisible;
		private bool					shutdownStatus;
		private CloseEventStatus		closeEventStatus;

		private ProgressDialogLogicBase	progressLgc;
		private ErrorMessageManager		errMesManager = ErrorMessageManager.GetErrorMessageManager();
		private int						lastError;
		/// <summary>
		/// True while cancel or shutdown handling runs; Continue and Discontinu return at once
		/// during that time.
		/// </summary>
		private bool					cancelStatus;
		/// <summary>
		/// True while a Continue or Discontinu step runs, so cancel paths can pump messages until
		/// the step ends.
		/// </summary>
		private bool					processingDlg;

		public ProgressDialog() {
			//
			// Windows フォーム デザイナ サポートに必要です
			//
			InitializeComponent();
			// Responses may arrive before SetMaxCount and ShowDialog: with the handle made here,
			// Continue goes through Invoke and runs once the dialog is shown.
			CreateHandle();
		}

		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				if(components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		// Under Mono ShowDialog ends by destroying the handle: a new one at once, so that the next
		// run's first responses reach Continue through Invoke too (see the constructor).
		protected override void DestroyHandle() {
			base.DestroyHandle();
			// Skipped while disposing, so a disposed form gets no new handle, and while
			// RecreatingHandle, where the base class builds its own.
			if(!Disposing && !RecreatingHandle) CreateHandle();
		}
		#region Windows フォーム デザイナで生成されたコード
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。
		/// このメソッドの内容をコード エディタで修正しないでください。
		/// </summary>
		private void InitializeComponent() {
			this.CancelButton = new System.Windows.Forms.Button();
			this.progressBar1 = new System.Windows.Forms.ProgressBar();
			this.MessageLabel = new System.Windows.Forms.Label();
			this.ProgressStatusLabel = new System.Windows.Forms.Label();
			this.OkButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// CancelButton
			// 
			this.CancelButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.CancelButton.Location = new System.Drawing.Point(356, 96);
			this.CancelButton.Name = "CancelButton";
			this.CancelButton.Size = new System.Drawing.Size(96, 25);
			this.CancelButton.TabIndex = 4;
			this.CancelButton.Text = "Cancel";
			this.CancelButton.Click += new System.EventHandler(this.OnCancelClick);
			// 
			// progressBar1
			// 
			this.progressBar1.Location = new System.Drawing.Point(16, 56);
			this.progressBar1.Name = "progressBar1";
			this.progressBar1.Size = new System.Drawing.Size(432, 23);
			this.progressBar1.TabIndex = 2;
			// 
			// MessageLabel
			// 
			this.MessageLabel.AutoSize = true;
			this.MessageLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.MessageLabel.Location = new System.Drawing.Point(16, 24);
			this.MessageLabel.Name = "MessageLabel";
			this.MessageLabel.Size = new System.Drawing.Size(35, 13);
			this.MessageLabel.TabIndex = 0;
			this.MessageLabel.Text = "label1";
			// 
			// ProgressStatusLabel
			// 
			this.ProgressStatusLabel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.ProgressStatusLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.ProgressStatusLabel.Location = new System.Drawing.Point(400, 32);
			this.ProgressStatusLabel.Name = "ProgressStatusLabel";
			this.ProgressStatusLabel.Size = new System.Drawing.Size(48, 16);
			this.ProgressStatusLabel.TabIndex = 1;
			this.ProgressStatusLabel.Text = "0 %";
			this.ProgressStatusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// OkButton
			// 
			this.OkButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.OkButton.Location = new System.Drawing.Point(248, 96);
			this.OkButton.Name = "OkButton";
			this.OkButton.Size = new System.Drawing.Size(96, 25);
			this.OkButton.TabIndex = 3;
			this.OkButton.Text = "button1";
			this.OkButton.Visible = false;
			this.OkButton.Click += new System.EventHandler(this.OnOkClick);
			// 
			// ProgressDialog
			// 
			this.ClientSize = new System.Drawing.Size(466, 136);
			this.Controls.Add(this.MessageLabel);
			this.Controls.Add(this.OkButton);
			this.Controls.Add(this.ProgressStatusLabel);
			this.Controls.Add(this.progressBar1);
			this.Controls.Add(this.CancelButton);
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ProgressDialog";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "ProgressDialog";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.OnDlgClosing);
			this.Load += new System.EventHandler(this.OnLoad);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
		#region IResourceData のメンバ
		/// <summary>
		/// An empty name or a null resource gives code 896, and a name already present gives 302.
		/// The table is created on first use.
		/// </summary>
		public bool AddResource(string controlName, Object resource) {
			if(controlName.Equals("") || resource == null) {
				SetLastError(896);
				return false;
			}

			if(resourceTable == null) {
				resourceTable = new Hashtable();
			}

			if(resourceTable.ContainsKey(controlName)) {
				SetLastError(302);
				return false;
			}

			resourceTable.Add(controlName, resource);
			return true;
		}
		#endregion

		#region IAddLogic のメンバ
		/// <summary>
		/// The key is ignored. Any object that is not a ProgressDialogLogicBase, null included, is
		/// rejected with 832, and a later call replaces the earlier logic.
		/// </summary>
		public bool AddLogic(string key, Object o) {
			if(!(o is ProgressDialogLogicBase)) {
				SetLastError(832);
				return false;
			}

			progressLgc = (ProgressDialogLogicBase)o;
			return true;
		}
		public bool CheckSetLogic() {
			if(progressLgc == null) {
				SetLastError(800);
				return false;
			}
			return true;
		}
		#endregion


		#region ILastError メンバ
		public int LastError {
			get {
				return lastError;
			}
		}
		#endregion

		/// <summary>
		/// 外部からiCancelロジックを設定可能にするように追加
		/// </summary>
		/// <param name="lgc"></param>
		public void SetCancelLogic(ICancelLogic lgc) {
			// AddLogic must come first, because the call goes straight to progressLgc.
			progressLgc.SetCancelLogic(lgc);
		}

		public void SetMaxCount(int max) {
			progressBar1.Maximum = max;
			progressBar1.Value = 0;
			progressBar1.Step = 1;
			
			// Value is 0 here, so the label always reads 0 %. max must be above zero, since it is
			// the divisor.
			int progressPar = progressBar1.Value * 100 / progressBar1.Maximum;
			ProgressStatusLabel.Text = progressPar.ToString() + " %";
			Initialize();
		}

		/// <summary>
		/// Resets per-run state so one dialog can be shown again for a new run.
		/// </summary>
		private void Initialize() {
			lastError = 0;
			DialogResult = DialogResult.None;
			closeEventStatus = CloseEventStatus.None;
			shutdownStatus = false;

			progressLgc.Initialize();
		}

		public void SetOkDisable() {
			OkButton.Enabled = false;
		}
		public void SetCancelDisable() {
			CancelButton.Enabled = false;
		}

		public void ControlBoxDisable() {
			ControlBox = false;
		}

		/// <summary>
		/// フォームがロードされるときに setlogic で設定したリソースをバインドします
		/// </summary>
		private void OnLoad(object sender, System.EventArgs e) {
			ReflectResource();

			//中にsleepする処理を行うので、スタンバイを防止する
			try { SetThreadExecutionState(ExecutionState.SystemRequired | ExecutionState.Continuous); } catch (EntryPointNotFoundException) { }	// no kernel32 under Mono
		}

		public bool SetResource(Hashtable resourceTable) {
			if(resourceTable == null) {
				SetLastError(897);
				return false;
			}

			this.resourceTable = resourceTable;
			ReflectResource();
			return true;
		}

		private void ReflectResource() {
			IEnumerator arrayEnum = Controls.GetEnumerator();

			ResourceUtil.ResourceSet(this, arrayEnum, resourceTable);

			// The value must be a string that Convert.ToBoolean accepts, such as "true" or
			// "false"; any other text throws FormatException.
			if(resourceTable.ContainsKey(SHUTDOWN_VISIBLE)) {
				shutdownVisible = Convert.ToBoolean((string)resourceTable[SHUTDOWN_VISIBLE]);
			}
		}

		/// <summary>
		/// Invoke blocks until the UI thread has run the step, so processingDlg stays true for the
		/// whole step.
		/// </summary>
		public void Continue() {
			if(cancelStatus) return;

			processingDlg = true;
			if(InvokeRequired) {
				ProcessDelegate proDel = new ProcessDelegate(ContinueCore);
				Invoke(proDel);
			} else {
				ContinueCore();
			}
			processingDlg = false;
		}

		private void ContinueCore() {
			// Writes one past the target and then the target, as the hack comment says. With
			// Maximum 10, Value 5 and Step 1, the check 7 < 10 holds, so Value goes to 7 and then
			// 6. Value can't exceed Maximum, so at Value 8 the else branch raises Maximum to 11,
			// sets 10 then 9, and restores 10.
			if((progressBar1.Value + progressBar1.Step + 1) < progressBar1.Maximum) {
				//progress値表示リセットHack
				// StepAll -> GetValueAll -> -Step
				int value = progressBar1.Value;
				progressBar1.Value = value + progressBar1.Step + 1;
				progressBar1.Value = value + progressBar1.Step;
			} 
			else {
				//step用maxに+1は必要
				progressBar1.Maximum += 1;
				int value = progressBar1.Value;
				progressBar1.Value = value + progressBar1.Step + 1;
				progressBar1.Value = value + progressBar1.Step;
				progressBar1.Maximum -= 1;
			}

			// Integer division; Value 6 of Maximum 10 gives 60 %.
			int progressPar	 = progressBar1.Value * 100 / progressBar1.Maximum;
			ProgressStatusLabel.Text = progressPar.ToString() + " %";

			// Only the first completion sets OK, and a Cancel or Abort result already set is kept.
			if(progressLgc.Continue(progressBar1) && DialogResult == DialogResult.None) {
				DialogResult = DialogResult.OK;
				ProgressStatusLabel.Refresh();
				Hide();
			}
		}

		public void Discontinu() {
			if(cancelStatus) return;

			processingDlg = true;
			if(InvokeRequired) {
				ProcessDelegate proDel = new ProcessDelegate(DiscontinuCore);
				Invoke(proDel);
			} else {
				DiscontinuCore();
			}
			processingDlg = false;
		}

		/// <summary>
		/// Abort is recorded only if no result was chosen yet, but the logic is told to stop either
		/// way.
		/// </summary>
		private void DiscontinuCore() {
			if(DialogResult == DialogResult.None) {
				DialogResult = DialogResult.Abort;
			}
			progressLgc.Discontinu();
			Refresh();
		}

		#region イベントハンドラ
		/// <summary>
		/// A close caused by setting DialogResult leaves closeEventStatus at None and skips the
		/// cancel path. The execution state is restored on every close.
		/// </summary>
		private void OnDlgClosing(object sender, System.ComponentModel.CancelEventArgs e) {
			if(closeEventStatus == CloseEventStatus.FrameEventClose) {
				while(processingDlg) {
					Application.DoEvents();
				}
				//シャットダウン時にダイアログを手動で閉じるように
				cancelStatus = true;
				DialogResult = DialogResult.Cancel;
				Hide();
				progressLgc.CancelProcess();
				cancelStatus = false;
			}
			try { SetThreadExecutionState(ExecutionState.Continuous); } catch (EntryPointNotFoundException) { }
		}
		/// <summary>
		/// The DialogResult check makes a second click, or a click after completion, do nothing.
		/// </summary>
		private void OnCancelClick(object sender, System.EventArgs e) {
			if(DialogResult == DialogResult.None) {
				while(processingDlg) {
					Application.DoEvents();
				}
				cancelStatus = true;
				DialogResult = DialogResult.Cancel;
				Hide();
				progressLgc.CancelProcess();
				Refresh();	//forceをつけてリフレッシュすると、FormClosingが呼ばれ2重のダイアログとなる
													//ので注意
					  
					  cancelStatus = false;
			}
		}
		/// <summary>
		/// OkButton starts hidden, so this runs only if resources or other code make it visible.
		/// </summary>
		private void OnOkClick(object sender, System.EventArgs e) {
			if(DialogResult == DialogResult.None) {
				DialogResult = DialogResult.OK;
				progressLgc.OkProcess();
				Refresh();
			}
		}
		#endregion
		#region プロパティ
		public bool ShutDownStatus {
			get {
				return shutdownStatus;
			}
		}
		#endregion
		#region ヘルパー関数
		/// <summary>
		/// Example: 896 becomes 0x490380.
		/// </summary>
		private int GetLastError(int errorCode) {
			return (errorCode + 0x490000);
		}
		private void SetLastError(int errorCode) {
			lastError = GetLastError(errorCode);
		}
		#endregion
		#region OSからのメッセージ処理
		/// <summary>
	/// Windowsメッセージ処理関数
	/// </summary>
	/// <param name="m">Windows メッセージ</param>
	protected override void WndProc(ref System.Windows.Forms.Message m) { 
		switch(m.Msg) { 
		// Returning 1 lets the session end. A run still pending is cancelled, and the form stays
		// visible only if the shutdownvisible resource was true.
		case ProgressDialog.WM_QUERYENDSESSION:
			cancelStatus = true;
			closeEventStatus = CloseEventStatus.ShutDown;
			errMesManager.SystemShutDownSet();
			if(DialogResult == DialogResult.None) {
				while(processingDlg) {
					Application.DoEvents();
				}
				DialogResult = DialogResult.Cancel;
				this.Visible = shutdownVisible;
			}	
			progressLgc.WndProc();
			shutdownStatus = true;
			m.Result = (IntPtr)1;
			cancelStatus = false;
			break; 
		case ProgressDialog.WM_SYSCOMMAND:
			// With Cancel disabled, returning before base.WndProc swallows the close, so the
			// dialog can't be shut from the title bar.
			if (m.WParam.ToInt32() == SC_CLOSE) {
				if(!CancelButton.Enabled) {
					// 閉じられないようにして、ダイアログ表示を終了
					m.Result = new IntPtr(0);
					return;
				} else {
					closeEventStatus = CloseEventStatus.FrameEventClose;
				}
			}
			break;
		} 
		base.WndProc(ref m); 
	} 
		#endregion
	}
}
