/*
 * Implements a modal options dialog that loads settings through RegistryManager into check boxes,
 * a track bar and a temp-folder label, and writes them back only when button1 is pressed.
 * Resources registered with AddResource are applied to the controls in OnLoad, so they must be
 * added before the dialog is shown. The second tab can browse for a temp folder, reset it to its
 * initial value, or empty it. Before a folder is shown in the label, it is checked by creating it
 * if needed, creating a probe subdirectory and opening a probe file for writing. Failures are
 * reported through ErrorMessageManager with codes built by GetLastError.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace MEXE02CommonLib
{
	/// <summary>
	/// CommonOptionDialog の概要の説明です。
	///</summary>
	public class CommonOptionDialog2 : System.Windows.Forms.Form, IResourceData
	{
		#region Constant
		/// <summary>
		/// Windows sends this message when the session is about to end; WndProc intercepts it.
		/// </summary>
		protected const int WM_QUERYENDSESSION = 0x11;
		#endregion
		
		#region Field
		/// <summary>
		/// Maps control names to resources; filled by AddResource and handed to
		/// ResourceUtil.ResourceSet in OnLoad, so entries added after Load do not reach the shown
		/// controls.
		/// </summary>
		protected Hashtable resourceTable = new Hashtable();
		/// <summary>
		/// Holds the composed code from SetLastError; only AddResource sets it and success never
		/// clears it.
		/// </summary>
		protected int lastError;
		#endregion

		#region Component
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.TabPage tabPage1;
		private System.Windows.Forms.GroupBox tabPage1GroupBox1;
		private System.Windows.Forms.GroupBox tabPage1GroupBox2;
		private System.Windows.Forms.Label tabPage1Label3;
		private System.Windows.Forms.Label tabPage1Label2;
		private System.Windows.Forms.Label tabPage1Label1;
		private System.Windows.Forms.TrackBar trackBar1;
		private System.Windows.Forms.CheckBox tabPage1CheckBox2;
		private System.Windows.Forms.CheckBox tabPage1CheckBox1;
		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.Label tabPage1Label4;
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Button button2;
		private System.Windows.Forms.GroupBox tabPage1GroupBox3;
		private System.Windows.Forms.CheckBox tabPage1CheckBox4;
		private System.Windows.Forms.CheckBox tabPage1CheckBox3;
		private System.Windows.Forms.GroupBox tabPage1GroupBox4;
		private System.Windows.Forms.CheckBox tabPage1CheckBox5;
		private System.Windows.Forms.TabPage tabPage2;
		private System.Windows.Forms.Button tabPage2Button2;
		private System.Windows.Forms.Button tabPage2Button1;
		private System.Windows.Forms.Label tabPage2Label2;
		private System.Windows.Forms.Label tabPage2Label1;
		private System.Windows.Forms.Button tabPage2Button3;
		/// <summary>
		/// The temp-folder label uses AutoEllipsis, so this tooltip carries the full path; every
		/// change to the label re-sets it.
		/// </summary>
		private ToolTip toolTip = new ToolTip();
		#endregion
		
		public CommonOptionDialog2()
		{
			//
			// Windows フォーム デザイナ サポートに必要です。
			//
			InitializeComponent();

			// Uses the designer text for now; LoadRegistry replaces it with the stored path on
			// Load.
			toolTip.SetToolTip(this.tabPage2Label2, tabPage2Label2.Text);
		}

		// IResourceData（Interface）
		public bool AddResource(string controlName, object resource)
		{
			// A null name or resource fails with local code 896, so LastError becomes 10158080 +
			// 896 = 10158976.
			if(resource == null || controlName == null){
				this.SetLastError(896);// Error: Argument
				return false;
			}
			// A duplicate name is rejected with the same code instead of letting Hashtable.Add
			// throw or overwrite.
			if(this.resourceTable.ContainsKey(controlName)){
				this.SetLastError(896);// Error: Argument
				return false;
			}
			this.resourceTable.Add(controlName, resource);
			return true;
		}

		public int LastError{
			get{
				return this.lastError;
			}
		}

		// 本体コードのメソッド（ProtectetMethod）

		/// <summary>
		/// ダイアログがロードされる直前に呼び出されます。
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected virtual void OnLoad(object sender, System.EventArgs e)
		{
			// Starts at None so the modal dialog stays open until button1 or button2 sets OK or
			// Cancel.
			this.DialogResult = System.Windows.Forms.DialogResult.None;

			//コレクションのIEnumerator取得
			IEnumerator ie;
			ie = this.Controls.GetEnumerator();
			ResourceUtil.ResourceSet(this, ie, this.resourceTable);

			// 設定を読み込む
			this.LoadRegistry();
		}

		protected virtual void tabPage2Button1_Click(object sender, System.EventArgs e)
		{
			this.ChangeTempFolder();
		}

		protected virtual void tabPage2Button2_Click(object sender, System.EventArgs e)
		{
			this.InitializeTempFolder();
		}


		private void tabPage2Button3_Click(object sender, System.EventArgs e)
		{
			this.DeleteTempFolderContents();
			
		}


		protected virtual void button1_Click(object sender, System.EventArgs e)
		{
			// 設定を保存
			this.SaveRegistry();
			// Saving happens before OK is set, so the caller sees OK only after all values were
			// written.
			this.DialogResult = DialogResult.OK;
		}

		protected virtual void button2_Click(object sender, System.EventArgs e)
		{
			
			// Nothing is written, so edits are discarded, including a temp folder chosen or reset
			// on the second tab.
			this.DialogResult = DialogResult.Cancel;
		}

		/// <summary>
		/// Walks the InnerException chain from the outermost exception inward and appends one block
		/// per exception with its type, Message, Source, StackTrace and TargetSite name; an
		/// exception wrapping one inner exception yields two blocks.
		/// </summary>
		private string GetExceptionText(Exception e){
			Exception field = e;
			Func<Exception, string> s = (exception) => {
				StringBuilder sb = new StringBuilder();
				sb.AppendLine(exception.GetType().FullName + " --------------------------");
				sb.AppendLine("【Message】");
				sb.AppendLine(exception.Message);
				sb.AppendLine("【Source】");
				sb.AppendLine(exception.Source);
				sb.AppendLine("【StackTrace】");
				sb.AppendLine(exception.StackTrace);
				sb.AppendLine("【TargetSite】");
				sb.AppendLine(exception.TargetSite.Name);
				return sb.ToString();
			};
			StringBuilder str = new StringBuilder();

			while(field != null){
				string stxt = s(field);
				str.AppendLine(stxt);
				field = field.InnerException;
			}

			return str.ToString();
		}

		/// <summary>
		/// Empties the folder stored in the registry, not the one shown in the label, so a path
		/// chosen but not yet saved with button1 is not the one cleared; a missing folder returns
		/// silently.
		/// </summary>
		protected virtual void DeleteTempFolderContents(){
			RegistryManager rMng = RegistryManager.GetRegistryManager();
			ErrorMessageManager eMng = ErrorMessageManager.GetErrorMessageManager();
			string home = rMng.GetRegistryValue("Application", "TempFolder");
			if(!Directory.Exists(home)){
				return;
			}

			DirectoryInfo hDi = new DirectoryInfo(home);

			// Both enumerations are lazy, so the file system is read inside the try blocks below.
			IEnumerable<DirectoryInfo> diNros = hDi.EnumerateDirectories();
			IEnumerable<FileInfo> fiNros = hDi.EnumerateFiles();

			// The first subdirectory that cannot be deleted stops the remaining subdirectories,
			// but files are still attempted in their own try.
			try{
				foreach(DirectoryInfo di in diNros){
					di.Delete(true);
				}
			}catch{
			}
			
			try{
				foreach(FileInfo fi in fiNros){
					fi.Delete();
				}
			}catch{
			}
		}

		/// <summary>
		/// Validates the registry's initial value with local code 3617 as the first error code,
		/// that is 10158080 + 3617 = 10161697.
		/// </summary>
		protected virtual void InitializeTempFolder(){
			string iniTemp = RegistryManager.GetRegistryManager().GetRegistryInitValue("Application", "TempFolder");
			ChangeTempFolderCore(iniTemp, this.GetLastError(3617));
		}

		
		
		/// <summary>
		/// firstErrorCode names the operation (3616 browse, 3617 reset) and the second code names
		/// the failing stage; the label and tooltip change only after every stage passes, and the
		/// registry only when button1 saves.
		/// </summary>
		protected virtual void ChangeTempFolderCore(string selectedPath, int firstErrorCode){
			ErrorMessageManager eMng = ErrorMessageManager.GetErrorMessageManager();
			DirectoryInfo hDi = null;
			// A missing folder is created here and is not removed if a later stage fails.
			if(!Directory.Exists(selectedPath)){
				try{
					hDi = Directory.CreateDirectory(selectedPath);	
				}catch(UnauthorizedAccessException){
					eMng.SetError(firstErrorCode, this.GetLastError(3627), MessageBoxButtons.OK);
					return;
				}catch(PathTooLongException ple){
					eMng.SetError(firstErrorCode, this.GetLastError(3626), ple.Message, MessageBoxButtons.OK);
					return;

				}catch(Exception e){
					// 未知のエラー
					string errorTextAll = this.GetExceptionText(e);
					eMng.SetError(firstErrorCode, this.GetLastError(3628), errorTextAll, MessageBoxButtons.OK);
					return;
				}

			}
			else{
				hDi = new DirectoryInfo(selectedPath);
			}

			DirectoryInfo testDi = null;
			// Recursively removes the probe subdirectory, swallowing any error.
			Action testDelete = () => {
					//クリーンアップ作業
					try{
						if(testDi != null && testDi.Exists){
							testDi.Delete(true);
						}
					}catch{
					}
					;
				};

			try{
				// Creating subdirectory "d" tests the right to create directories in the chosen
				// folder.
				testDi = hDi.CreateSubdirectory("d");
			}catch(System.Security.SecurityException){
				eMng.SetError(firstErrorCode, this.GetLastError(3630), MessageBoxButtons.OK);
				testDelete();
				return;
			}catch(UnauthorizedAccessException){
				eMng.SetError(firstErrorCode, this.GetLastError(3630), MessageBoxButtons.OK);
				testDelete();
				return;
			}catch(PathTooLongException){
				// This case cleans up without a message and goes on to the file test.
				testDelete();
			}catch(Exception e){
				// 未知のエラー
				string errorTextAll = this.GetExceptionText(e);
				eMng.SetError(firstErrorCode, this.GetLastError(3629), errorTextAll, MessageBoxButtons.OK);
				testDelete();
				return;
			}

			// The probe file ".dmy" sits directly in the chosen folder.
			string testPath = Path.Combine(hDi.FullName, ".dmy");

			FileStream fs = null;
			// Closes the probe stream and deletes the probe file; any error in these steps is
			// swallowed.
			Action testClose = () => {
					try{
					fs.Close();
					fs.Dispose();
					// ファイルクローズ
					if(File.Exists(testPath))
						File.Delete(testPath);
					//クリーンアップ作業
					}catch{
					}
					;
				};



			try{
				// File.OpenWrite creates the file or opens it for writing, which tests write
				// permission.
				fs = File.OpenWrite(testPath);
			}catch(UnauthorizedAccessException){
				// 権限エラー
				eMng.SetError(firstErrorCode, this.GetLastError(3631), MessageBoxButtons.OK);
				testClose();
				return;
			}catch(PathTooLongException){
				// A too-long path closes the probe without a message and falls through to
				// accepting the path.
				testClose();
			}catch(Exception e){
				// 未知のエラー
				string errorTextAll = this.GetExceptionText(e);
				eMng.SetError(firstErrorCode, this.GetLastError(3632), errorTextAll, MessageBoxButtons.OK);
				testClose();
				return;
			}
			testClose();
			this.tabPage2Label2.Text = selectedPath;
			this.toolTip.SetToolTip(this.tabPage2Label2, this.tabPage2Label2.Text);
		}


		/// <summary>
		/// Opens the browser on the current label path; only OK continues, using local code 3616
		/// (10158080 + 3616 = 10161696).
		/// </summary>
		protected virtual void ChangeTempFolder(){
			RegistryManager rMng = RegistryManager.GetRegistryManager();
			ErrorMessageManager eMng = ErrorMessageManager.GetErrorMessageManager();

			
			string home = this.tabPage2Label2.Text;

			FolderBrowserDialog fbDlg = new FolderBrowserDialog();
			if(home != null){
				fbDlg.SelectedPath = home;
				
				
			}

			DialogResult result = fbDlg.ShowDialog();
			
			if(result == DialogResult.OK){
				string selectedPath = fbDlg.SelectedPath;
				fbDlg.Dispose();

				this.ChangeTempFolderCore(selectedPath, this.GetLastError(3616));

			}
		}

		/// <summary>
		/// RegistryManager を使って設定値をレジストリから読み込みます。
		/// </summary>
		protected virtual void LoadRegistry(){
			// Each value is read and parsed on its own; a missing (null) or unparsable value keeps
			// its default, false for flags and 2 for the interval.
			RegistryManager rMng = RegistryManager.GetRegistryManager();

			bool portWaitEnable = false;
			try{
				string portWaitEnable_s = rMng.GetRegistryValue("ComOption", "PortWaitEnable");
				if(portWaitEnable_s != null){
					// bool.Parse accepts the "True" and "False" strings that SaveRegistry writes
					// with bool.ToString.
					portWaitEnable = bool.Parse(portWaitEnable_s);
				}
			}
			catch{
			}
			this.tabPage1CheckBox1.Checked = portWaitEnable;
			
			bool pcStabilityCheckEnable = false;
			try{
				string pcStabilityCheckEnable_s = rMng.GetRegistryValue("ComOption", "PcStabilityCheckEnable");
				if(pcStabilityCheckEnable_s != null){
					pcStabilityCheckEnable = bool.Parse(pcStabilityCheckEnable_s);
				}	
			}
			catch{
			}
			this.tabPage1CheckBox2.Checked = pcStabilityCheckEnable;

			int monitorPollingInterval = 2;
			try{
				string monitorPollingInterval_s = rMng.GetRegistryValue("ComOption", "MonitorPollingInterval");
				if(monitorPollingInterval_s != null){
					monitorPollingInterval = int.Parse(monitorPollingInterval_s);
				}
			}
			catch{
			}
			// The designer limits the track bar to 0 through 3, with 2 as its start value.
			this.trackBar1.Value = monitorPollingInterval ;

			bool moterNameCheckFunctionEnable = false;
			try{
				string moterNameCheckFunctionEnable_s = rMng.GetRegistryValue("ComOption", "MoterNameCheckFunctionEnable");
				if(moterNameCheckFunctionEnable_s != null){
					moterNameCheckFunctionEnable = bool.Parse(moterNameCheckFunctionEnable_s);
				}
			}
			catch{
			}
			this.tabPage1CheckBox3.Checked = moterNameCheckFunctionEnable;
			
			bool driverNameCheckFunctionEnable = false;
			try{
				string driverNameCheckFunctionEnable_s = rMng.GetRegistryValue("ComOption", "DriverNameCheckFunctionEnable");
				if(driverNameCheckFunctionEnable_s != null){
					driverNameCheckFunctionEnable = bool.Parse(driverNameCheckFunctionEnable_s);
				}
			}
			catch{
			}
			this.tabPage1CheckBox4.Checked = driverNameCheckFunctionEnable;

			bool actuatorCheckEnable = false;
			try{
				string actuatorCheckEnable_s = rMng.GetRegistryValue("ComOption", "ActuatorCheckEnable");
				if(actuatorCheckEnable_s != null){
					actuatorCheckEnable = bool.Parse(actuatorCheckEnable_s);
				}
			}
			catch{
			}
			this.tabPage1CheckBox5.Checked = actuatorCheckEnable;

			string tempFolder = "";
			try{
				tempFolder = rMng.GetRegistryValue("Application" , "TempFolder");
			}
			catch{
			}
			this.tabPage2Label2.Text = tempFolder;

			this.toolTip.SetToolTip(this.tabPage2Label2, this.tabPage2Label2.Text);

		}
	

		/// <summary>
		/// Writes all seven values on every save; the temp folder comes from the label, which is
		/// the only place a chosen folder is kept.
		/// </summary>
		protected virtual void SaveRegistry(){
			RegistryManager rMng = RegistryManager.GetRegistryManager();

			rMng.AddRegistryValue("ComOption" , "PortWaitEnable" , this.tabPage1CheckBox1.Checked.ToString());
			rMng.AddRegistryValue("ComOption" , "PcStabilityCheckEnable" , this.tabPage1CheckBox2.Checked.ToString());
			rMng.AddRegistryValue("ComOption" , "MonitorPollingInterval" , this.trackBar1.Value.ToString());
			rMng.AddRegistryValue("ComOption" , "MoterNameCheckFunctionEnable" , this.tabPage1CheckBox3.Checked.ToString());
			rMng.AddRegistryValue("ComOption" , "DriverNameCheckFunctionEnable" , this.tabPage1CheckBox4.Checked.ToString());
			rMng.AddRegistryValue("ComOption" , "ActuatorCheckEnable" , this.tabPage1CheckBox5.Checked.ToString());
			rMng.AddRegistryValue("Application" , "TempFolder" , 	this.tabPage2Label2.Text);
			
		}

		// 本体コードのメソッド（PrivateMethod）

		//LastErrorの生成関数
		private int GetLastError(int errorCode){
			// Composes a full code from a local one without storing it; for example 3626 becomes
			// 10158080 + 3626 = 10161706.
			return 10158080 + errorCode;
		}
		
		//SetLastError
		private void SetLastError(int errorCode){
			// Stores the composed code so LastError can report it.
			this.lastError = this.GetLastError(errorCode);
			return;
		}
		 
		//WndProc
		protected override void WndProc(ref Message m) {
			// On a session-end query it raises the shutdown flag, cancels the dialog without
			// saving and sets Result to 1 before passing the message to the base class.
			if (m.Msg == WM_QUERYENDSESSION) {
                
				ErrorMessageManager eMng;
				eMng = ErrorMessageManager.GetErrorMessageManager();

				// WM_QUERYENDSESSION メッセージを受け取ったときの処理
				// SystemShutDown フラグを立てる
				eMng.SystemShutDownSet();
                this.DialogResult = DialogResult.Cancel;
                // TRUEを返す
                m.Result = (IntPtr)1;
                
			}

			// 基本クラスの処理
			base.WndProc(ref m);
            
		}
		
		#region Windows Form Designer generated code
		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Frees designer components only on an explicit dispose, not when a finalizer calls
			// this.
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#endregion

		/// <summary>
		/// Builds the two-tab layout, sets the track bar range to 0 through 3 with step 1, and
		/// wires the button Click handlers and Load to OnLoad.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CommonOptionDialog2));
			this.tabPage1 = new System.Windows.Forms.TabPage();
			this.tabPage1GroupBox4 = new System.Windows.Forms.GroupBox();
			this.tabPage1CheckBox5 = new System.Windows.Forms.CheckBox();
			this.tabPage1GroupBox3 = new System.Windows.Forms.GroupBox();
			this.tabPage1CheckBox4 = new System.Windows.Forms.CheckBox();
			this.tabPage1CheckBox3 = new System.Windows.Forms.CheckBox();
			this.tabPage1GroupBox1 = new System.Windows.Forms.GroupBox();
			this.tabPage1GroupBox2 = new System.Windows.Forms.GroupBox();
			this.tabPage1Label4 = new System.Windows.Forms.Label();
			this.tabPage1Label3 = new System.Windows.Forms.Label();
			this.tabPage1Label2 = new System.Windows.Forms.Label();
			this.tabPage1Label1 = new System.Windows.Forms.Label();
			this.trackBar1 = new System.Windows.Forms.TrackBar();
			this.tabPage1CheckBox2 = new System.Windows.Forms.CheckBox();
			this.tabPage1CheckBox1 = new System.Windows.Forms.CheckBox();
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.tabPage2 = new System.Windows.Forms.TabPage();
			this.tabPage2Button3 = new System.Windows.Forms.Button();
			this.tabPage2Button2 = new System.Windows.Forms.Button();
			this.tabPage2Button1 = new System.Windows.Forms.Button();
			this.tabPage2Label2 = new System.Windows.Forms.Label();
			this.tabPage2Label1 = new System.Windows.Forms.Label();
			this.button1 = new System.Windows.Forms.Button();
			this.button2 = new System.Windows.Forms.Button();
			this.tabPage1.SuspendLayout();
			this.tabPage1GroupBox4.SuspendLayout();
			this.tabPage1GroupBox3.SuspendLayout();
			this.tabPage1GroupBox1.SuspendLayout();
			this.tabPage1GroupBox2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.trackBar1)).BeginInit();
			this.tabControl1.SuspendLayout();
			this.tabPage2.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabPage1
			// 
			this.tabPage1.BackColor = System.Drawing.SystemColors.Control;
			this.tabPage1.Controls.Add(this.tabPage1GroupBox4);
			this.tabPage1.Controls.Add(this.tabPage1GroupBox3);
			this.tabPage1.Controls.Add(this.tabPage1GroupBox1);
			this.tabPage1.Location = new System.Drawing.Point(4, 22);
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage1.Size = new System.Drawing.Size(460, 411);
			this.tabPage1.TabIndex = 0;
			this.tabPage1.Text = "tabPage1";
			// 
			// groupBox4
			// 
			this.tabPage1GroupBox4.Controls.Add(this.tabPage1CheckBox5);
			this.tabPage1GroupBox4.Location = new System.Drawing.Point(6, 336);
			this.tabPage1GroupBox4.Name = "tabPage1GroupBox4";
			this.tabPage1GroupBox4.Size = new System.Drawing.Size(448, 69);
			this.tabPage1GroupBox4.TabIndex = 2;
			this.tabPage1GroupBox4.TabStop = false;
			this.tabPage1GroupBox4.Text = "tabPage1GroupBox4";
			// 
			// checkBox5
			// 
			this.tabPage1CheckBox5.AutoSize = true;
			this.tabPage1CheckBox5.Location = new System.Drawing.Point(6, 32);
			this.tabPage1CheckBox5.Name = "tabPage1CheckBox5";
			this.tabPage1CheckBox5.Size = new System.Drawing.Size(127, 17);
			this.tabPage1CheckBox5.TabIndex = 0;
			this.tabPage1CheckBox5.Text = "tabPage1CheckBox5";
			this.tabPage1CheckBox5.UseVisualStyleBackColor = true;
			// 
			// groupBox3
			// 
			this.tabPage1GroupBox3.Controls.Add(this.tabPage1CheckBox4);
			this.tabPage1GroupBox3.Controls.Add(this.tabPage1CheckBox3);
			this.tabPage1GroupBox3.Location = new System.Drawing.Point(6, 228);
			this.tabPage1GroupBox3.Name = "tabPage1GroupBox3";
			this.tabPage1GroupBox3.Size = new System.Drawing.Size(448, 100);
			this.tabPage1GroupBox3.TabIndex = 1;
			this.tabPage1GroupBox3.TabStop = false;
			this.tabPage1GroupBox3.Text = "tabPage1GroupBox3";
			// 
			// checkBox4
			// 
			this.tabPage1CheckBox4.Location = new System.Drawing.Point(6, 57);
			this.tabPage1CheckBox4.Name = "tabPage1CheckBox4";
			this.tabPage1CheckBox4.Size = new System.Drawing.Size(436, 32);
			this.tabPage1CheckBox4.TabIndex = 1;
			this.tabPage1CheckBox4.Text = "tabPage1CheckBox4";
			this.tabPage1CheckBox4.UseVisualStyleBackColor = true;
			// 
			// checkBox3
			// 
			this.tabPage1CheckBox3.Location = new System.Drawing.Point(6, 19);
			this.tabPage1CheckBox3.Name = "tabPage1CheckBox3";
			this.tabPage1CheckBox3.Size = new System.Drawing.Size(436, 32);
			this.tabPage1CheckBox3.TabIndex = 0;
			this.tabPage1CheckBox3.Text = "tabPage1CheckBox3";
			this.tabPage1CheckBox3.UseVisualStyleBackColor = true;
			// 
			// groupBox1
			// 
			this.tabPage1GroupBox1.Controls.Add(this.tabPage1GroupBox2);
			this.tabPage1GroupBox1.Controls.Add(this.tabPage1CheckBox2);
			this.tabPage1GroupBox1.Controls.Add(tabPage1CheckBox1);
			this.tabPage1GroupBox1.Location = new System.Drawing.Point(6, 6);
			this.tabPage1GroupBox1.Name = "tabPage1GroupBox1";
			this.tabPage1GroupBox1.Size = new System.Drawing.Size(448, 211);
			this.tabPage1GroupBox1.TabIndex = 0;
			this.tabPage1GroupBox1.TabStop = false;
			this.tabPage1GroupBox1.Text = "tabPage1GroupBox1";
			// 
			// groupBox2
			// 
			this.tabPage1GroupBox2.Controls.Add(this.tabPage1Label4);
			this.tabPage1GroupBox2.Controls.Add(this.tabPage1Label3);
			this.tabPage1GroupBox2.Controls.Add(this.tabPage1Label2);
			this.tabPage1GroupBox2.Controls.Add(this.tabPage1Label1);
			this.tabPage1GroupBox2.Controls.Add(this.trackBar1);
			this.tabPage1GroupBox2.Location = new System.Drawing.Point(6, 102);
			this.tabPage1GroupBox2.Name = "tabPage1GroupBox2";
			this.tabPage1GroupBox2.Size = new System.Drawing.Size(436, 102);
			this.tabPage1GroupBox2.TabIndex = 2;
			this.tabPage1GroupBox2.TabStop = false;
			this.tabPage1GroupBox2.Text = "tabPage1GroupBox2";
			// 
			// tabPage1Label4
			// 
			this.tabPage1Label4.Location = new System.Drawing.Point(364, 18);
			this.tabPage1Label4.Name = "tabPage1Label4";
			this.tabPage1Label4.Size = new System.Drawing.Size(70, 16);
			this.tabPage1Label4.TabIndex = 3;
			this.tabPage1Label4.Text = "tabPage1Label4";
			this.tabPage1Label4.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// tabPage1Label3
			// 
			this.tabPage1Label3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.tabPage1Label3.Location = new System.Drawing.Point(239, 18);
			this.tabPage1Label3.Name = "tabPage1Label3";
			this.tabPage1Label3.Size = new System.Drawing.Size(80, 16);
			this.tabPage1Label3.TabIndex = 2;
			this.tabPage1Label3.Text = "tabPage1Label3";
			this.tabPage1Label3.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// tabPage1Label2
			// 
			this.tabPage1Label2.Location = new System.Drawing.Point(118, 18);
			this.tabPage1Label2.Name = "tabPage1Label2";
			this.tabPage1Label2.Size = new System.Drawing.Size(80, 16);
			this.tabPage1Label2.TabIndex = 1;
			this.tabPage1Label2.Text = "tabPage1Label2";
			this.tabPage1Label2.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// tabPage1Label1
			// 
			this.tabPage1Label1.Location = new System.Drawing.Point(2, 18);
			this.tabPage1Label1.Name = "tabPage1Label1";
			this.tabPage1Label1.Size = new System.Drawing.Size(70, 18);
			this.tabPage1Label1.TabIndex = 0;
			this.tabPage1Label1.Text = "tabPage1Label1";
			this.tabPage1Label1.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// trackBar1
			// 
			this.trackBar1.LargeChange = 1;
			this.trackBar1.Location = new System.Drawing.Point(23, 37);
			this.trackBar1.Maximum = 3;
			this.trackBar1.Name = "trackBar1";
			this.trackBar1.Size = new System.Drawing.Size(390, 45);
			this.trackBar1.TabIndex = 4;
			this.trackBar1.TickStyle = System.Windows.Forms.TickStyle.TopLeft;
			this.trackBar1.Value = 2;
			// 
			// tabPage1CheckBox2
			// 
			this.tabPage1CheckBox2.Location = new System.Drawing.Point(6, 60);
			this.tabPage1CheckBox2.Name = "tabPage1CheckBox2";
			this.tabPage1CheckBox2.Size = new System.Drawing.Size(436, 35);
			this.tabPage1CheckBox2.TabIndex = 1;
			this.tabPage1CheckBox2.Text = "tabPage1CheckBox2";
			this.tabPage1CheckBox2.UseVisualStyleBackColor = true;
			// 
			// tabPage1CheckBox1
			// 
			this.tabPage1CheckBox1.Location = new System.Drawing.Point(6, 19);
			this.tabPage1CheckBox1.Name = "tabPage1CheckBox1";
			this.tabPage1CheckBox1.Size = new System.Drawing.Size(436, 35);
			this.tabPage1CheckBox1.TabIndex = 0;
			this.tabPage1CheckBox1.Text = "tabPage1CheckBox1";
			this.tabPage1CheckBox1.UseVisualStyleBackColor = true;
			// 
			// tabControl1
			// 
			this.tabControl1.Controls.Add(this.tabPage1);
			this.tabControl1.Controls.Add(this.tabPage2);
			this.tabControl1.Location = new System.Drawing.Point(12, 12);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(468, 437);
			this.tabControl1.TabIndex = 0;
			// 
			// tabPage2
			// 
			this.tabPage2.BackColor = System.Drawing.SystemColors.Control;
			this.tabPage2.Controls.Add(this.tabPage2Button3);
			this.tabPage2.Controls.Add(this.tabPage2Button2);
			this.tabPage2.Controls.Add(this.tabPage2Button1);
			this.tabPage2.Controls.Add(this.tabPage2Label2);
			this.tabPage2.Controls.Add(this.tabPage2Label1);
			this.tabPage2.Location = new System.Drawing.Point(4, 22);
			this.tabPage2.Name = "tabPage2";
			this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage2.Size = new System.Drawing.Size(460, 411);
			this.tabPage2.TabIndex = 1;
			this.tabPage2.Text = "tabPage2";
			// 
			// tabPage2Button3
			// 
			this.tabPage2Button3.Location = new System.Drawing.Point(354, 88);
			this.tabPage2Button3.Name = "tabPage2Button3";
			this.tabPage2Button3.Size = new System.Drawing.Size(100, 27);
			this.tabPage2Button3.TabIndex = 4;
			this.tabPage2Button3.Text = "tabPage2Button3";
			this.tabPage2Button3.UseVisualStyleBackColor = true;
			this.tabPage2Button3.Click += new System.EventHandler(this.tabPage2Button3_Click);
			// 
			// tabPage2Button2
			// 
			this.tabPage2Button2.Location = new System.Drawing.Point(248, 88);
			this.tabPage2Button2.Name = "tabPage2Button2";
			this.tabPage2Button2.Size = new System.Drawing.Size(100, 27);
			this.tabPage2Button2.TabIndex = 3;
			this.tabPage2Button2.Text = "tabPage2Button2";
			this.tabPage2Button2.UseVisualStyleBackColor = true;
			this.tabPage2Button2.Click += new System.EventHandler(this.tabPage2Button2_Click);
			// 
			// tabPage2Button1
			// 
			this.tabPage2Button1.Location = new System.Drawing.Point(142, 88);
			this.tabPage2Button1.Name = "tabPage2Button1";
			this.tabPage2Button1.Size = new System.Drawing.Size(100, 27);
			this.tabPage2Button1.TabIndex = 2;
			this.tabPage2Button1.Text = "tabPage2Button1";
			this.tabPage2Button1.UseVisualStyleBackColor = true;
			this.tabPage2Button1.Click += new System.EventHandler(this.tabPage2Button1_Click);
			// 
			// tabPage2Label2
			// 
			this.tabPage2Label2.AutoEllipsis = true;
			this.tabPage2Label2.Location = new System.Drawing.Point(6, 41);
			this.tabPage2Label2.Margin = new System.Windows.Forms.Padding(3);
			this.tabPage2Label2.Name = "tabPage2Label2";
			this.tabPage2Label2.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage2Label2.Size = new System.Drawing.Size(448, 23);
			this.tabPage2Label2.TabIndex = 1;
			this.tabPage2Label2.Text = "tabPage2Label2";
			// 
			// tabPage2Label1
			// 
			this.tabPage2Label1.AutoSize = true;
			this.tabPage2Label1.Location = new System.Drawing.Point(6, 6);
			this.tabPage2Label1.Margin = new System.Windows.Forms.Padding(3);
			this.tabPage2Label1.Name = "tabPage2Label1";
			this.tabPage2Label1.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage2Label1.Size = new System.Drawing.Size(91, 19);
			this.tabPage2Label1.TabIndex = 0;
			this.tabPage2Label1.Text = "tabPage2Label1";
			// 
			// button1
			// 
			this.button1.Location = new System.Drawing.Point(270, 461);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(100, 27);
			this.button1.TabIndex = 1;
			this.button1.Text = "button1";
			this.button1.UseVisualStyleBackColor = true;
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// button2
			// 
			this.button2.Location = new System.Drawing.Point(380, 461);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(100, 27);
			this.button2.TabIndex = 2;
			this.button2.Text = "button2";
			this.button2.UseVisualStyleBackColor = true;
			this.button2.Click += new System.EventHandler(this.button2_Click);
			// 
			// CommonOptionDialog2
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.ClientSize = new System.Drawing.Size(492, 500);
			this.Controls.Add(this.button2);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.tabControl1);
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CommonOptionDialog2";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "CommonOptionDialog";
			this.Load += new System.EventHandler(this.OnLoad);
			this.tabPage1.ResumeLayout(false);
			this.tabPage1GroupBox4.ResumeLayout(false);
			this.tabPage1GroupBox4.PerformLayout();
			this.tabPage1GroupBox3.ResumeLayout(false);
			this.tabPage1GroupBox1.ResumeLayout(false);
			this.tabPage1GroupBox2.ResumeLayout(false);
			this.tabPage1GroupBox2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.trackBar1)).EndInit();
			this.tabControl1.ResumeLayout(false);
			this.tabPage2.ResumeLayout(false);
			this.tabPage2.PerformLayout();
			this.ResumeLayout(false);

		}
	}
}
