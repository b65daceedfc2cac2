/*
 * Runs a modal print preview window that is one step in a chain of print dialogs driven by
 * PrintManager. On Load it asks the manager to build print data and redraws the preview. When the
 * assigned document finishes rendering, the page spinner's range is set from the manager's page
 * counts and the zoom resets to 100%. Print and Page Setup store the manager's next dialog in
 * NextDialog and close with OK, while Close, a session end or a failed load close with Cancel.
 * Failures are stored in LastError and shown through ErrorMessageManager.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.Resources;

using MEXE02CommonLib;

namespace PrintLib
{
	/// <summary>
	/// print lib の概要の説明です。
	/// </summary>
	public class MEXE02PrintPreviewDialog : System.Windows.Forms.Form, IPrintDialog, ILastError, IResourceData
	{
		/// <summary>
		/// Container released in Dispose.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Resources registered through AddResource, keyed by name; they are applied to the
		/// controls only on the first Load, so they must be added before the dialog is first shown.
		/// </summary>
		Hashtable resourceTable = new Hashtable();
		private System.Windows.Forms.ToolBar toolBar1;
		private System.Windows.Forms.ComboBox SizeComboBox;
		private System.Windows.Forms.Label PageLabel;
		private System.Windows.Forms.NumericUpDown PageNumericUpDown;
		private System.Windows.Forms.Button CloseButton;
		private System.Windows.Forms.Button PageSetupButton;
		private System.Windows.Forms.Button PrintButton;
		private System.Windows.Forms.PrintPreviewControl printPreviewControl1;

		MEXE02CommonLib.ErrorMessageManager errorMsgMan = MEXE02CommonLib.ErrorMessageManager.GetErrorMessageManager();

		PrintManager			printMan;

		public MEXE02PrintPreviewDialog(PrintManager printMan)
		{
			this.LastError     = 0;

			InitializeComponent();
			// Load calls CreatePrintData on this manager, so it must be set before the dialog is
			// shown.
			this.printMan      = printMan;
			
		}

		/// <summary>
		/// Ensures the resource table is applied to the controls once, even if the same dialog is
		/// shown again.
		/// </summary>
		bool isInitialize;
		void InitializeDialog()
		{
			//登録したリソースを使って、コントロールのリソースを設定する
			IEnumerator	ite = this.Controls.GetEnumerator();
			MEXE02CommonLib.ResourceUtil.ResourceSet(this, ite, resourceTable);
		}

		public IPrintDialog NextDialog { get; private set; }
		public int LastError { get; protected set; }
		//リソース登録
		public bool AddResource(string keyName, object resource)
		{
			// A duplicate key is rejected rather than replacing the earlier resource, so the first
			// registration wins.
			if(resourceTable.ContainsKey(keyName)) {
				//もうすでに同じ名前で登録しているリソースがあったら上げます。
				//基本的にはオーバーライドさせたことにはならないので、
				//存在したら問題とする。
				SetLastError(896);
				return false;
			}
			resourceTable.Add(keyName, resource);
			return true;
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
            {
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MEXE02PrintPreviewDialog));
            this.toolBar1 = new System.Windows.Forms.ToolBar();
			this.SizeComboBox = new System.Windows.Forms.ComboBox();
			this.PageLabel = new System.Windows.Forms.Label();
			this.PageNumericUpDown = new System.Windows.Forms.NumericUpDown();
			this.CloseButton = new System.Windows.Forms.Button();
			this.PageSetupButton = new System.Windows.Forms.Button();
			this.PrintButton = new System.Windows.Forms.Button();
			this.printPreviewControl1 = new System.Windows.Forms.PrintPreviewControl();
			((System.ComponentModel.ISupportInitialize)(this.PageNumericUpDown)).BeginInit();
			this.SuspendLayout();
			// 
			// toolBar1
			// 
            this.toolBar1.ButtonSize = new System.Drawing.Size(39, 29);
			this.toolBar1.DropDownArrows = true;
            this.toolBar1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.toolBar1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.toolBar1.Location = new System.Drawing.Point(0, 0);
			this.toolBar1.Name = "toolBar1";
			this.toolBar1.ShowToolTips = true;
            this.toolBar1.Size = new System.Drawing.Size(792, 35);
			this.toolBar1.TabIndex = 1;
			// 
			// SizeComboBox
			// 
			this.SizeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.SizeComboBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.SizeComboBox.ItemHeight = 13;
			this.SizeComboBox.Items.AddRange(new object[] {
															  "500%",
															  "200%",
															  "150%",
															  "100%",
															  "75%",
															  "50%",
															  "25%",
															  "10%"});
			this.SizeComboBox.Location = new System.Drawing.Point(160, 7);
			this.SizeComboBox.Name = "SizeComboBox";
			this.SizeComboBox.Size = new System.Drawing.Size(96, 21);
			this.SizeComboBox.TabIndex = 9;
			this.SizeComboBox.SelectedIndexChanged += new System.EventHandler(this.SizeComboBox_SelectedIndexChanged);
			// 
			// PageLabel
			// 
			this.PageLabel.AutoSize = true;
            this.PageLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.PageLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.PageLabel.Location = new System.Drawing.Point(8, 9);
			this.PageLabel.Name = "PageLabel";
			this.PageLabel.Size = new System.Drawing.Size(58, 13);
			this.PageLabel.TabIndex = 7;
			this.PageLabel.Text = "PageLabel";
			// 
			// PageNumericUpDown
			// 
            this.PageNumericUpDown.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.PageNumericUpDown.Location = new System.Drawing.Point(72, 7);
			this.PageNumericUpDown.Minimum = new System.Decimal(new int[] {
																			  1,
																			  0,
																			  0,
																			  0});
			this.PageNumericUpDown.Name = "PageNumericUpDown";
			this.PageNumericUpDown.Size = new System.Drawing.Size(64, 20);
			this.PageNumericUpDown.TabIndex = 8;
			this.PageNumericUpDown.Value = new System.Decimal(new int[] {
																			1,
																			0,
																			0,
																			0});
			this.PageNumericUpDown.ValueChanged += new System.EventHandler(this.PageNumericUpDown_ValueChanged);
			// 
			// CloseButton
			// 
            this.CloseButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.CloseButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.CloseButton.Location = new System.Drawing.Point(512, 5);
			this.CloseButton.Name = "CloseButton";
			this.CloseButton.Size = new System.Drawing.Size(100, 27);
			this.CloseButton.TabIndex = 12;
			this.CloseButton.Text = "CloseButton";
			this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
			// 
			// PageSetupButton
			// 
            this.PageSetupButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.PageSetupButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.PageSetupButton.Location = new System.Drawing.Point(400, 5);
			this.PageSetupButton.Name = "PageSetupButton";
			this.PageSetupButton.Size = new System.Drawing.Size(100, 27);
			this.PageSetupButton.TabIndex = 11;
			this.PageSetupButton.Text = "PageSetupButton";
			this.PageSetupButton.Click += new System.EventHandler(this.PageSetupButton_Click);
			// 
			// PrintButton
			// 
            this.PrintButton.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.PrintButton.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.PrintButton.Location = new System.Drawing.Point(288, 5);
			this.PrintButton.Name = "PrintButton";
			this.PrintButton.Size = new System.Drawing.Size(100, 27);
			this.PrintButton.TabIndex = 10;
			this.PrintButton.Text = "PrintButton";
			this.PrintButton.Click += new System.EventHandler(this.PrintButton_Click);
			// 
			// printPreviewControl1
			// 
			this.printPreviewControl1.AutoZoom = false;
			this.printPreviewControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.printPreviewControl1.Location = new System.Drawing.Point(0, 35);
			this.printPreviewControl1.Name = "printPreviewControl1";
            this.printPreviewControl1.Size = new System.Drawing.Size(792, 523);
			this.printPreviewControl1.TabIndex = 13;
			this.printPreviewControl1.TabStop = false;
			// 
			// MEXE02PrintPreviewDialog
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(792, 558);
			this.Controls.Add(this.printPreviewControl1);
			this.Controls.Add(this.SizeComboBox);
			this.Controls.Add(this.PageLabel);
			this.Controls.Add(this.PageNumericUpDown);
			this.Controls.Add(this.CloseButton);
			this.Controls.Add(this.PageSetupButton);
			this.Controls.Add(this.PrintButton);
			this.Controls.Add(this.toolBar1);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "MEXE02PrintPreviewDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "MEXE02PrintPreviewDialog";
			this.Load += new System.EventHandler(this.MEXE02PrintPreviewDialog_Load);
			((System.ComponentModel.ISupportInitialize)(this.PageNumericUpDown)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		private void MEXE02PrintPreviewDialog_Load(object sender, System.EventArgs e)
		{
			LastError     = 0;
			// NextDialog is cleared on each show, so a Close after an earlier Print or Page Setup
			// does not pass on a stale dialog.
			if(!isInitialize) {
				InitializeDialog();
				isInitialize = true;
			}
			NextDialog = null;
			// On failure the dialog is ended with Cancel before the preview is redrawn, so no
			// preview is shown.
			if(!printMan.CreatePrintData(true)) {
				LastError     = printMan.LastError;
				errorMsgMan.SetError(GetLastError(7077), LastError, MessageBoxButtons.OK);
				this.DialogResult = DialogResult.Cancel;
				return;
			}
			//プレビュー画面を更新します。
			printPreviewControl1.InvalidatePreview();
		}

		public MEXE02PrintDocument Document
		{
			set
			{
				// Only the first document is accepted, so the EndPrint handler is attached once.
				if(printPreviewControl1.Document == null) {
					//一度設定されたら、上書きさせてはいけない。
					printPreviewControl1.Document = value.PrintDocument;
					// The preview control renders pages by printing the document, so EndPrint
					// fires when rendering ends and the page range can then be set.
					printPreviewControl1.Document.EndPrint += new PrintEventHandler(Document_EndPrint);

				}
			}
		}
		void Document_EndPrint(object sender, PrintEventArgs e) {
			//Print領域を設定する。
			decimal minimum   = (decimal)1;
//現在ページでの印刷がサポートされていないので、全ページを印刷可能とするように変更(2002/05/12)
			decimal maximum   = (decimal)printMan.PrintMaxPage;
			decimal pageCount = (decimal)printMan.PageCount;
			// With PrintMaxPage 5 and PageCount 5 the maximum stays 5. With PageCount 4 it becomes
			// 3. With PageCount 0 it becomes -1, and the next check raises it to 1.
			if(maximum != pageCount) {
				//コレクションの最終行は追加されていない。
				//というよりも、着床の行は追加したけど、おかしいって感じかな。
				maximum = pageCount - 1;
			}
			if(minimum > maximum) {
				maximum = minimum;
			}
			PageNumericUpDown.Minimum = minimum;
			PageNumericUpDown.Maximum = maximum;
			PageNumericUpDown.Value   = minimum;

			//拡大縮小率を初期化する。
			//最小にして、移動した時にプレビュー画面が表示できなくなってしまうので、
			//100%を設定しておくようにしよう。
			SizeComboBox.SelectedItem = "100%";
		}
		protected override CreateParams CreateParams
		{
			get {
				CreateParams cp = base.CreateParams;
				//閉じるボタンを消去します。
				cp.ClassStyle |= 0x200;
				return cp;
			}
		}
		private void CloseButton_Click(object sender, System.EventArgs e)
		{
			//ここできる動作はDialogResult.Cancel。
			// Ended by DialogResult, not Hide: on Mono a modal dialog ended by Hide leaves the other windows disabled.
			DialogResult = DialogResult.Cancel;
		}

		private void PageSetupButton_Click(object sender, System.EventArgs e)
		{
			//ページ設定ダイアログを起動させる。
			NextDialog     = printMan.PageSetupDialog;
			if(NextDialog == null) {
				LastError     = printMan.LastError;
				errorMsgMan.SetError(GetLastError(7076), LastError, MessageBoxButtons.OK);
				return;
			}
			// OK tells the caller to go on to the dialog just stored in NextDialog.
			DialogResult = DialogResult.OK;
		}

		private void PageNumericUpDown_ValueChanged(object sender, System.EventArgs e)
		{
			NumericUpDown pageNumericUpDown = (NumericUpDown)sender;

			// Typed fractions are truncated (3.7 becomes 3). The handler is detached while the
			// value is written back, so the write does not call this handler again.
			decimal value   = Math.Truncate(pageNumericUpDown.Value);

			pageNumericUpDown.ValueChanged -= new System.EventHandler(this.PageNumericUpDown_ValueChanged);
			pageNumericUpDown.Value = value;
			pageNumericUpDown.ValueChanged += new System.EventHandler(this.PageNumericUpDown_ValueChanged);
			//プログラムでは0から始まるが、ユーザは1から始まるように見えるので
			//1を引く
			printPreviewControl1.StartPage = (int)(value - 1);
		}

		private void SizeComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			string zoomString  = SizeComboBox.SelectedItem.ToString();
			// Strips the trailing percent sign and scales: "150%" gives 150 and then a zoom of
			// 1.5.
			double zoom        = double.Parse(zoomString.Substring(0, zoomString.Length - 1)) / 100;
			printPreviewControl1.Zoom = zoom;
		}

		private void PrintButton_Click(object sender, System.EventArgs e)
		{
			//印刷ダイアログを表示する
			NextDialog     = printMan.PrintDialog;
			if(NextDialog == null) {
				LastError     = printMan.LastError;
				errorMsgMan.SetError(GetLastError(7075), LastError, MessageBoxButtons.OK);
				return;
			}
			DialogResult = DialogResult.OK;
		}

		private const int WM_QUERYENDSESSION = 0x0011;

		private const int WM_SYSCOMMAND = 0x0112;
		private const int SC_CLOSE	= 0xF060;

		private int GetLastError(int errorCode) {
			// Adds two fixed offsets to the class-local code. The second offset differs from those
			// in PrintFunction.cs, so the same local number gives a different LastError here.
			return (errorCode + 738197504 + 851968);
		}
		private void SetLastError(int errorCode) {
			LastError = GetLastError(errorCode);
		}

        protected override void WndProc(ref Message m)
        {
            switch(m.Msg) {
                // Marks the shutdown in the error manager and cancels the dialog, then answers 1
                // so the session may end.
                case WM_QUERYENDSESSION:
                    //システム終了が始まっていることを伝えます。
                    MEXE02CommonLib.ErrorMessageManager.GetErrorMessageManager().SystemShutDownSet();
					DialogResult = DialogResult.Cancel;
                    m.Result = (IntPtr)1;
                    break;
                case WM_SYSCOMMAND:
                    // A system close request, such as Alt+F4 or the system menu, is answered
                    // without being passed to the base class, so it does nothing.
                    if(m.WParam.ToInt32() == SC_CLOSE) {
                        m.Result = (IntPtr)0;
                        return;
                    }
                    break;
            }
            base.WndProc (ref m);
        }
	}
}
