/*
 * Page setup form that edits the PrintManager's page settings. The system page dialog sets paper
 * and margins, the header and footer buttons open the shared header/footer dialog on the
 * document's settings, and a check box toggles row and column titles. OK, Print and Preview all
 * copy the check box into the manager and call SetPageSetting. Print and Preview also fetch the
 * next dialog from the manager and leave it in NextDialog for the caller to show. Document must be
 * set before the form is shown, because the button handlers read it.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

using MEXE02CommonLib;

namespace PrintLib
{
	/// <summary>
	/// ページ設定ダイアログ。用紙・余白、ヘッダー/フッター、行列タイトルの印刷を設定する。
	/// Settings take effect on OK (PrintManager.SetPageSetting); Print and Preview hand over through NextDialog.
	/// </summary>
	public class MEXE02PageSetupDialog : System.Windows.Forms.Form, IPrintDialog, ILastError, IResourceData
	{
		private System.ComponentModel.IContainer components = null;

		Hashtable resourceTable = new Hashtable();
		private System.Windows.Forms.Button PageButton;
		private System.Windows.Forms.Button HeaderButton;
		private System.Windows.Forms.Button FooterButton;
		private System.Windows.Forms.CheckBox RowColTitleCheckBox;
		private System.Windows.Forms.Button PrintButton;
		private System.Windows.Forms.Button PreviewButton;
		private System.Windows.Forms.Button OKButton;
		private System.Windows.Forms.Button CancelButton2;

		MEXE02CommonLib.ErrorMessageManager errorMsgMan = MEXE02CommonLib.ErrorMessageManager.GetErrorMessageManager();

		PrintManager printMan;
		MEXE02PrintDocument document;
		/// <summary>
		/// Guards the one-time resource setup in Load, since the same form can be shown many times.
		/// </summary>
		bool isInitialize;

		public MEXE02PageSetupDialog(PrintManager printMan)
		{
			this.LastError = 0;
			InitializeComponent();
			this.printMan = printMan;
		}

		public IPrintDialog NextDialog { get; private set; }
		public int LastError { get; protected set; }

		public MEXE02PrintDocument Document
		{
			set
			{
				document = value;
				printMan.SetPageSetting();
			}
		}

		//リソース登録
		public bool AddResource(string keyName, object resource)
		{
			// A duplicate key is refused with 896 and the first resource stays in place.
			if(resourceTable.ContainsKey(keyName)) {
				SetLastError(896);
				return false;
			}
			resourceTable.Add(keyName, resource);
			return true;
		}

		private void MEXE02PageSetupDialog_Load(object sender, System.EventArgs e)
		{
			LastError = 0;
			// Resources are applied to the controls only on the first Load; later shows reuse
			// them.
			if(!isInitialize) {
				IEnumerator ite = this.Controls.GetEnumerator();
				MEXE02CommonLib.ResourceUtil.ResourceSet(this, ite, resourceTable);
				isInitialize = true;
			}
			// NextDialog is cleared on every show, so an earlier Print or Preview choice does not
			// carry over to OK or Cancel.
			NextDialog = null;
			// The check box is reloaded from the manager each time, so an unapplied change is
			// dropped when the form is cancelled.
			RowColTitleCheckBox.Checked = printMan.IsRowColTitle;
		}

		/// <summary>
		/// 用紙・向き・余白(システムのページ設定)
		/// </summary>
		private void PageButton_Click(object sender, System.EventArgs e)
		{
			// PageSetupDialog edits the document's DefaultPageSettings, so this same object holds
			// the chosen margins afterwards.
			PageSettings pageSettings = document.PrintDocument.DefaultPageSettings;
			using(System.Windows.Forms.PageSetupDialog dlg = new System.Windows.Forms.PageSetupDialog()) {
				dlg.Document = document.PrintDocument;
				if(dlg.ShowDialog(this) == DialogResult.OK) {
					// The margins chosen become the print margins (PrintMargin is the manager's own object).
					Margins m = pageSettings.Margins;
					// Values are copied field by field in the hundredths of an inch that Margins
					// uses.
					printMan.marginManager.PrintMargin.Left = m.Left;
					printMan.marginManager.PrintMargin.Right = m.Right;
					printMan.marginManager.PrintMargin.Top = m.Top;
					printMan.marginManager.PrintMargin.Bottom = m.Bottom;
				}
			}
		}

		private void HeaderButton_Click(object sender, System.EventArgs e)
		{
			ShowHeaderFooterDialog(HeaderButton.Text, document.HeaderSettings);
		}

		private void FooterButton_Click(object sender, System.EventArgs e)
		{
			ShowHeaderFooterDialog(FooterButton.Text, document.FooterSettings);
		}

		private void ShowHeaderFooterDialog(string title, HeaderFooterManager settings)
		{
			MEXE02HeaderFooterSetupDialog dlg = printMan.HeaderFooterSetupDialog;
			// The dialog takes its window title from Tag.
			dlg.Tag = title.Replace("...", "");
			dlg.ShowDialog(this, settings);
		}

		private void ApplySetting()
		{
			printMan.IsRowColTitle = RowColTitleCheckBox.Checked;
			printMan.SetPageSetting();
		}

		private void OKButton_Click(object sender, System.EventArgs e)
		{
			ApplySetting();
			DialogResult = DialogResult.OK;
		}

		private void PrintButton_Click(object sender, System.EventArgs e)
		{
			ApplySetting();
			// Settings are applied before the print dialog is requested, so that dialog starts
			// from the current page setup.
			NextDialog = printMan.PrintDialog;
			// On failure the form stays open: LastError takes the manager's code, and the error
			// manager receives this form's own code along with it.
			if(NextDialog == null) {
				LastError = printMan.LastError;
				errorMsgMan.SetError(GetLastError((int)PRINT_ERROR.PRINT_PRINTDIALOGFAIL), LastError, MessageBoxButtons.OK);
				return;
			}
			DialogResult = DialogResult.OK;
		}

		private void PreviewButton_Click(object sender, System.EventArgs e)
		{
			ApplySetting();
			NextDialog = printMan.PrintPreviewDialog;
			if(NextDialog == null) {
				LastError = printMan.LastError;
				errorMsgMan.SetError(GetLastError((int)PRINT_ERROR.PRINT_PRINTPREVIEWDIALOGFAIL), LastError, MessageBoxButtons.OK);
				return;
			}
			DialogResult = DialogResult.OK;
		}

		private void CancelButton2_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
		}

		private int GetLastError(int errorCode) {
			// A code is the local number plus the print library and page setup bases from
			// ErrorCodeMgr.
			return errorCode + ErrorCodeMgr.LIB_PRINT + ErrorCodeMgr.FUNC_PAGESETUP_GUI;
		}
		private void SetLastError(int errorCode) {
			LastError = GetLastError(errorCode);
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.PageButton = new System.Windows.Forms.Button();
			this.HeaderButton = new System.Windows.Forms.Button();
			this.FooterButton = new System.Windows.Forms.Button();
			this.RowColTitleCheckBox = new System.Windows.Forms.CheckBox();
			this.PrintButton = new System.Windows.Forms.Button();
			this.PreviewButton = new System.Windows.Forms.Button();
			this.OKButton = new System.Windows.Forms.Button();
			this.CancelButton2 = new System.Windows.Forms.Button();
			this.SuspendLayout();
			this.PageButton.Location = new System.Drawing.Point(12, 12);
			this.PageButton.Name = "PageButton";
			this.PageButton.Size = new System.Drawing.Size(120, 27);
			this.PageButton.TabIndex = 0;
			this.PageButton.Text = "Page...";
			this.PageButton.Click += new System.EventHandler(this.PageButton_Click);
			this.HeaderButton.Location = new System.Drawing.Point(12, 45);
			this.HeaderButton.Name = "HeaderButton";
			this.HeaderButton.Size = new System.Drawing.Size(120, 27);
			this.HeaderButton.TabIndex = 1;
			this.HeaderButton.Text = "Header...";
			this.HeaderButton.Click += new System.EventHandler(this.HeaderButton_Click);
			this.FooterButton.Location = new System.Drawing.Point(12, 78);
			this.FooterButton.Name = "FooterButton";
			this.FooterButton.Size = new System.Drawing.Size(120, 27);
			this.FooterButton.TabIndex = 2;
			this.FooterButton.Text = "Footer...";
			this.FooterButton.Click += new System.EventHandler(this.FooterButton_Click);
			this.RowColTitleCheckBox.AutoSize = true;
			this.RowColTitleCheckBox.Location = new System.Drawing.Point(12, 115);
			this.RowColTitleCheckBox.Name = "RowColTitleCheckBox";
			this.RowColTitleCheckBox.TabIndex = 3;
			this.RowColTitleCheckBox.Text = "Print row and column titles on every page";
			this.PrintButton.Location = new System.Drawing.Point(284, 12);
			this.PrintButton.Name = "PrintButton";
			this.PrintButton.Size = new System.Drawing.Size(100, 27);
			this.PrintButton.TabIndex = 4;
			this.PrintButton.Text = "Print...";
			this.PrintButton.Click += new System.EventHandler(this.PrintButton_Click);
			this.PreviewButton.Location = new System.Drawing.Point(284, 45);
			this.PreviewButton.Name = "PreviewButton";
			this.PreviewButton.Size = new System.Drawing.Size(100, 27);
			this.PreviewButton.TabIndex = 5;
			this.PreviewButton.Text = "Preview";
			this.PreviewButton.Click += new System.EventHandler(this.PreviewButton_Click);
			this.OKButton.Location = new System.Drawing.Point(176, 148);
			this.OKButton.Name = "OKButton";
			this.OKButton.Size = new System.Drawing.Size(100, 27);
			this.OKButton.TabIndex = 6;
			this.OKButton.Text = "OK";
			this.OKButton.Click += new System.EventHandler(this.OKButton_Click);
			this.CancelButton2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.CancelButton2.Location = new System.Drawing.Point(284, 148);
			this.CancelButton2.Name = "CancelButton2";
			this.CancelButton2.Size = new System.Drawing.Size(100, 27);
			this.CancelButton2.TabIndex = 7;
			this.CancelButton2.Text = "Cancel";
			this.CancelButton2.Click += new System.EventHandler(this.CancelButton2_Click);
			this.AcceptButton = this.OKButton;
			this.CancelButton = this.CancelButton2;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(396, 187);
			this.Controls.Add(this.PageButton);
			this.Controls.Add(this.HeaderButton);
			this.Controls.Add(this.FooterButton);
			this.Controls.Add(this.RowColTitleCheckBox);
			this.Controls.Add(this.PrintButton);
			this.Controls.Add(this.PreviewButton);
			this.Controls.Add(this.OKButton);
			this.Controls.Add(this.CancelButton2);
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "MEXE02PageSetupDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Page Setup";
			this.Load += new System.EventHandler(this.MEXE02PageSetupDialog_Load);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
