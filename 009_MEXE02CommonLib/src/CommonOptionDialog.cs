/*
 * A modal options form that shows two check boxes and a four-position track bar. On load, their
 * values are filled from the "ComOption" registry section, and button1 writes them back. Before
 * reading the registry, OnLoad hands the form's controls and the resource table to
 * ResourceUtil.ResourceSet, so resources must be registered through AddResource before the form
 * loads. button1 saves and returns OK; button2 returns Cancel without saving. A session-end query
 * from Windows records a shutdown state and cancels the dialog.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace MEXE02CommonLib
{
	/// <summary>
	/// Keeps per-control resources keyed by control name, plus the code of the last failed
	/// AddResource call.
	/// </summary>
	public class CommonOptionDialog : System.Windows.Forms.Form, IResourceData
	{
		/// <summary>
		/// Windows message sent when the user session is ending; handled in WndProc.
		/// </summary>
		protected const int WM_QUERYENDSESSION = 0x11;
		protected int lastError = 0;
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
		/// <summary>
		/// Control name to resource map, filled by AddResource and read once in OnLoad, so entries
		/// added after Load do not affect the shown form.
		/// </summary>
		protected System.Collections.Hashtable resourceTable = new System.Collections.Hashtable();
		public CommonOptionDialog()
		{
			//
			// Windowsフォーム デザイナ サポートに必要です。
			//
			InitializeComponent();
		}
		//*******************************************************
		// 関数名  :IResourceData.AddResource()
		// 機能概要:コントロールに対するリソースを登録します。
		// 引数    :controlName		↓	登録対象コントロールの名称
		//			resource			↓	リソース
		// 戻り値  :登録結果(true:成功,false:失敗)
		//          取得できるエラーコードは以下の通り。
		//				リソースがnullであるか、コントロールの名称がnullである
		//				または、既にコントロール名称がリソース保持配列に登録済み
		//*******************************************************.
		public bool AddResource(
			string controlName,				//コントロールの名称
			object resource					//リソース
		)
		{
			//引数のチェック
			if(resource == null || controlName == null ) 
			{
				// Null arguments and duplicate names report the same code, so LastError cannot
				// tell the two cases apart.
				SetLastError(896);		//エラーコードを保存
				return(false);
			}
			
			//多重登録チェック
			if(this.resourceTable.ContainsKey(controlName) == true)
			{
				SetLastError(896);		//エラーコードを保存
				return(false);
			}

			//ハッシュテーブルに追加
			this.resourceTable.Add(controlName , resource);
			// lastError is not cleared on success, so LastError may still report an earlier
			// failure after a true return.
			return(true);
		}
		//*******************************************************
		// 関数名  :LastError
		// 機能概要:最後に発生したエラーコードを取得する。
		// 引数    :
		// 戻り値  :エラーコード
		//*******************************************************.
		public int LastError
		{
			get
			{
				// Already offset by GetLastError; stays 0 if nothing has failed.
				return(this.lastError);
			}
		}
		//****************************************************************
		// 関数名　　：OnLoad()
		// 機能概要　：フォーム読み込み時処理
		// 引数　　　：
		// 戻り値　　：
		//****************************************************************
		protected virtual void OnLoad(object sender, System.EventArgs e)
		{
			//OK/Cancel属性を不定に設定
			this.DialogResult = DialogResult.None;

			//フォーム上のコントロールを列挙
			IEnumerator controlEnumerator = this.Controls.GetEnumerator();

			//各コントロールに対しリソースを設定
			ResourceUtil.ResourceSet(this , controlEnumerator , this.resourceTable);

			//レジストリから初期設定値を読み込む
			LoadRegistry();
		}
		//****************************************************************
		// 関数名　　：button1_Click()
		// 機能概要　：ボタン1クリック時処理
		// 引数　　　：
		// 戻り値　　：
		//****************************************************************
		protected virtual void button1_Click(object sender, System.EventArgs e)
		{
			//レジストリに設定値を保存
			SaveRegistry();
			// The save runs before DialogResult is set, which closes the modal dialog; if
			// SaveRegistry throws, the dialog stays open.
			this.DialogResult = DialogResult.OK;
		}
		//****************************************************************
		// 関数名　　：button2_Click()
		// 機能概要　：ボタン2クリック時処理
		// 引数　　　：
		// 戻り値　　：
		//****************************************************************
		protected virtual void button2_Click(object sender, System.EventArgs e)
		{
			// Nothing is written to the registry, so edits made in the dialog are discarded.
			this.DialogResult = DialogResult.Cancel;
		}
		//****************************************************************
		// 関数名　　：LoadRegistry()
		// 機能概要　：レジストリから設定値を読み込む
		// 引数　　　：
		// 戻り値　　：
		//****************************************************************
		protected virtual void LoadRegistry()
		{
			RegistryManager rm = RegistryManager.GetRegistryManager();
		
			//ポート使用可否フラグ
			bool portWaitEnable = false;
			// Each setting has its own try block, so a missing or unparsable entry falls back only
			// to its own default. For example, "abc" for PortWaitEnable leaves it false while the
			// other two still load.
			try 
			{
				string value = rm.GetRegistryValue("ComOption" , "PortWaitEnable");
				if (value != null) 
				{
					portWaitEnable = bool.Parse(value);
				}
			}
			catch
			{
			}
			this.tabPage1CheckBox1.Checked = portWaitEnable;

			//ＰＣ安定稼動チェック機能フラグ
			bool pcStabilityCheckEnable = false;
			try	
			{
				string value = rm.GetRegistryValue("ComOption" , "PcStabilityCheckEnable");
				if (value != null) 
				{
					pcStabilityCheckEnable = bool.Parse(value);
				}
			}
			catch
			{
			}
			this.tabPage1CheckBox2.Checked = pcStabilityCheckEnable;

			//定期監視時間
			int monitorPollingInterval = 2;
			// Default 2 matches the designer's initial trackBar1.Value.
			try	
			{
				string value = rm.GetRegistryValue("ComOption" , "MonitorPollingInterval");
				if (value != null) 
				{
					monitorPollingInterval = int.Parse(value);
				}
			}
			catch
			{
			}
			// This assignment is outside the try block, so a stored integer outside the track
			// bar's 0..3 range makes TrackBar throw ArgumentOutOfRangeException out of
			// LoadRegistry.
			this.trackBar1.Value = monitorPollingInterval;
		}
		//****************************************************************
		// 関数名　　：SaveRegistry()
		// 機能概要　：レジストリに設定値を保存する
		// 引数　　　：
		// 戻り値　　：
		//****************************************************************
		protected virtual void SaveRegistry()
		{
			RegistryManager rm = RegistryManager.GetRegistryManager();
			// bool.ToString() stores "True" or "False", which bool.Parse in LoadRegistry reads
			// back.
			rm.AddRegistryValue("ComOption" , "PortWaitEnable" , this.tabPage1CheckBox1.Checked.ToString());
			rm.AddRegistryValue("ComOption" , "PcStabilityCheckEnable" , this.tabPage1CheckBox2.Checked.ToString());
			rm.AddRegistryValue("ComOption" , "MonitorPollingInterval" , this.trackBar1.Value.ToString());
		}
		//*******************************************************
		// 関数名  :GetLastError()
		// 機能概要:エラーコードにEXE02_COMMON_LIB部のヘッダコードを加算する。
		// 引数    :  errorCode    ↓   エラーコード
		// 戻り値  :エラーコード
		//*******************************************************.
		private int GetLastError(int errorCode)
		{
			// Adds a fixed offset, so for example code 896 becomes 10158976.
			return(errorCode + 10158080);
		}
		
		//*******************************************************
		// 関数名  :SetLastError()
		// 機能概要:共通ライブラリ部が発生させたエラーを設定する。
		// 引数    :  errorCode	   ↓	   共通ライブラリ部が発生させたエラーコード
		// 戻り値  :nothing
		//*******************************************************.
		private void SetLastError(int errorCode)
		{
			this.lastError = GetLastError(errorCode);
		}
		//****************************************************************
		// 関数名　　：WndProc()
		// 機能概要　：フォームウィンドウ受信メッセージ処理(オーバライド)
		// 引数　　　：m	↓	受信メッセージ
		// 戻り値　　：
		//****************************************************************
		protected override void WndProc(ref System.Windows.Forms.Message m)
		{
			// Marks the shutdown state, sets Cancel to end the modal loop, and sets a nonzero
			// result, which for this message agrees to end the session. The message still goes on
			// to base.WndProc.
			if (m.Msg == WM_QUERYENDSESSION)
			{
				//システムシャットダウン状態を設定
				ErrorMessageManager manager = ErrorMessageManager.GetErrorMessageManager();
				manager.SystemShutDownSet();

				//閉じる。
				DialogResult = DialogResult.Cancel;
				m.Result = (IntPtr)1;
			}

			//メッセージポンプへ
			base.WndProc(ref m);
		}
		protected override void Dispose( bool disposing )
		{
			// Designer components are released only on an explicit Dispose, not from a finalizer.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		/// <summary>
		/// Builds the control tree: one tab page holding two group boxes, with the track bar
		/// limited to 0..3 (LargeChange 1, default 2). It wires Load to OnLoad and the Click events
		/// of both buttons; the constructor runs it, so the controls exist before LoadRegistry sets
		/// them.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CommonOptionDialog));
			this.tabPage1 = new System.Windows.Forms.TabPage();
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
			this.button1 = new System.Windows.Forms.Button();
			this.button2 = new System.Windows.Forms.Button();
			this.tabPage1.SuspendLayout();
			this.tabPage1GroupBox1.SuspendLayout();
			this.tabPage1GroupBox2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.trackBar1)).BeginInit();
			this.tabControl1.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabPage1
			// 
			this.tabPage1.BackColor = System.Drawing.SystemColors.Control;
			this.tabPage1.Controls.Add(this.tabPage1GroupBox1);
			this.tabPage1.Location = new System.Drawing.Point(4, 22);
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage1.Size = new System.Drawing.Size(460, 218);
			this.tabPage1.TabIndex = 0;
			this.tabPage1.Text = "tabPage1";
			// 
			// tabPage1GroupBox1
			// 
			this.tabPage1GroupBox1.Controls.Add(this.tabPage1GroupBox2);
			this.tabPage1GroupBox1.Controls.Add(this.tabPage1CheckBox2);
			this.tabPage1GroupBox1.Controls.Add(this.tabPage1CheckBox1);
			this.tabPage1GroupBox1.Location = new System.Drawing.Point(6, 6);
			this.tabPage1GroupBox1.Name = "tabPage1GroupBox1";
			this.tabPage1GroupBox1.Size = new System.Drawing.Size(448, 205);
			this.tabPage1GroupBox1.TabIndex = 0;
			this.tabPage1GroupBox1.TabStop = false;
			this.tabPage1GroupBox1.Text = "tabPage1GroupBox1";
			// 
			// tabPage1GroupBox2
			// 
			this.tabPage1GroupBox2.Controls.Add(this.tabPage1Label4);
			this.tabPage1GroupBox2.Controls.Add(this.tabPage1Label3);
			this.tabPage1GroupBox2.Controls.Add(this.tabPage1Label2);
			this.tabPage1GroupBox2.Controls.Add(this.tabPage1Label1);
			this.tabPage1GroupBox2.Controls.Add(this.trackBar1);
			this.tabPage1GroupBox2.Location = new System.Drawing.Point(6, 99);
			this.tabPage1GroupBox2.Name = "tabPage1GroupBox2";
			this.tabPage1GroupBox2.Size = new System.Drawing.Size(436, 99);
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
			this.tabPage1CheckBox2.Location = new System.Drawing.Point(6, 57);
			this.tabPage1CheckBox2.Name = "tabPage1CheckBox2";
			this.tabPage1CheckBox2.Size = new System.Drawing.Size(436, 32);
			this.tabPage1CheckBox2.TabIndex = 1;
			this.tabPage1CheckBox2.Text = "tabPage1CheckBox2";
			this.tabPage1CheckBox2.UseVisualStyleBackColor = true;
			// 
			// tabPage1CheckBox1
			// 
			this.tabPage1CheckBox1.Location = new System.Drawing.Point(6, 19);
			this.tabPage1CheckBox1.Name = "tabPage1CheckBox1";
			this.tabPage1CheckBox1.Size = new System.Drawing.Size(436, 32);
			this.tabPage1CheckBox1.TabIndex = 0;
			this.tabPage1CheckBox1.Text = "tabPage1CheckBox1";
			this.tabPage1CheckBox1.UseVisualStyleBackColor = true;
			// 
			// tabControl1
			// 
			this.tabControl1.Controls.Add(this.tabPage1);
			this.tabControl1.Location = new System.Drawing.Point(12, 12);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(468, 244);
			this.tabControl1.TabIndex = 0;
			// 
			// button1
			// 
			this.button1.Location = new System.Drawing.Point(270, 262);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(100, 27);
			this.button1.TabIndex = 1;
			this.button1.Text = "button1";
			this.button1.UseVisualStyleBackColor = true;
			this.button1.Click += new System.EventHandler(this.button1_Click);
			// 
			// button2
			// 
			this.button2.Location = new System.Drawing.Point(380, 262);
			this.button2.Name = "button2";
			this.button2.Size = new System.Drawing.Size(100, 27);
			this.button2.TabIndex = 2;
			this.button2.Text = "button2";
			this.button2.UseVisualStyleBackColor = true;
			this.button2.Click += new System.EventHandler(this.button2_Click);
			// 
			// CommonOptionDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(492, 301);
			this.Controls.Add(this.button2);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.tabControl1);
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CommonOptionDialog";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "CommonOptionDialog";
			this.Load += new System.EventHandler(this.OnLoad);
			this.tabPage1.ResumeLayout(false);
			this.tabPage1GroupBox1.ResumeLayout(false);
			this.tabPage1GroupBox2.ResumeLayout(false);
			this.tabPage1GroupBox2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.trackBar1)).EndInit();
			this.tabControl1.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
