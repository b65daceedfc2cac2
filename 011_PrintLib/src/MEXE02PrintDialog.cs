/*
 * Print form that lets the user choose which print items to include, whether to print only the
 * selected range, and whether to print in black and white, then either prints at once or hands
 * over to preview. Load fills the controls from the MEXE02PrintDocument, and ApplySetting writes
 * them back before Print or Preview acts. Print builds the print data through PrintManager and
 * prints; Preview leaves the preview dialog in NextDialog for the caller. Document must be set
 * before the form is shown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using MEXE02CommonLib;

namespace PrintLib
{
	/// <summary>
	/// 印刷ダイアログ。印刷する項目と印刷方法を選んで印刷する。
	/// Print runs here; Preview hands over to the preview dialog through NextDialog.
	/// </summary>
	public class MEXE02PrintDialog : System.Windows.Forms.Form, IPrintDialog, ILastError, IResourceData
	{
		private System.ComponentModel.IContainer components = null;

		Hashtable resourceTable = new Hashtable();
		private System.Windows.Forms.Label ItemLabel;
		private System.Windows.Forms.CheckedListBox ItemCheckedListBox;
		private System.Windows.Forms.CheckBox SelectRangeCheckBox;
		private System.Windows.Forms.CheckBox BlackWhiteCheckBox;
		private System.Windows.Forms.Button PrinterButton;
		private System.Windows.Forms.Button PreviewButton;
		private System.Windows.Forms.Button PrintButton;
		private System.Windows.Forms.Button CancelButton2;

		MEXE02CommonLib.ErrorMessageManager errorMsgMan = MEXE02CommonLib.ErrorMessageManager.GetErrorMessageManager();

		PrintManager printMan;
		MEXE02PrintDocument document;
		/// <summary>
		/// Guards the one-time resource setup in Load, since the same form can be shown many times.
		/// </summary>
		bool isInitialize;

		public MEXE02PrintDialog(PrintManager printMan)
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
				// Header and footer areas follow the current page settings.
				printMan.SetPageSetting();
			}
		}

		//リソース登録
		public bool AddResource(string keyName, object resource)
		{
			if(resourceTable.ContainsKey(keyName)) {
				SetLastError(896);
				return false;
			}
			resourceTable.Add(keyName, resource);
			return true;
		}

		private void MEXE02PrintDialog_Load(object sender, System.EventArgs e)
		{
			LastError = 0;
			if(!isInitialize) {
				IEnumerator ite = this.Controls.GetEnumerator();
				MEXE02CommonLib.ResourceUtil.ResourceSet(this, ite, resourceTable);
				isInitialize = true;
			}
			// Cleared on every show, so an earlier Preview choice does not carry over to Cancel.
			NextDialog = null;

			// Items are listed in definition order; all are checked unless a selection was made before.
			ItemCheckedListBox.Items.Clear();
			for(int i = 0; i < document.PrintItemList.Count; i++) {
				// Example: with four items and PrintItems holding 0 and 2, items 0 and 2 are
				// checked and items 1 and 3 are not; a null PrintItems checks all four.
				bool check = (document.PrintItems == null) || document.PrintItems.Contains(i);
				ItemCheckedListBox.Items.Add(document.PrintItemList[i].Name, check);
			}
			SelectRangeCheckBox.Checked = document.IsSelectRangeCheck;
			BlackWhiteCheckBox.Checked = (document.PrintBlackWhite == ColorMode.BLACK_WHITE_PRINT);
		}

		/// <summary>
		/// 画面の選択を印刷ドキュメントに反映する
		/// </summary>
		private bool ApplySetting()
		{
			List<int> selectedItem = new List<int>();
			// CheckedIndices yields positions in list order, and these match PrintItemList because
			// Load added the items in that order.
			foreach(int index in ItemCheckedListBox.CheckedIndices) {
				selectedItem.Add(index);
			}
			// With nothing checked, this returns before touching the document, so Print and
			// Preview do nothing and the form stays open.
			if(selectedItem.Count == 0) {
				return false;
			}
			document.SetPrintItems(selectedItem);
			document.IsSelectRangeCheck = SelectRangeCheckBox.Checked;
			document.PrintBlackWhite = BlackWhiteCheckBox.Checked ? ColorMode.BLACK_WHITE_PRINT : ColorMode.NORMAL;
			return true;
		}

		private void PrinterButton_Click(object sender, System.EventArgs e)
		{
			using(System.Windows.Forms.PrintDialog dlg = new System.Windows.Forms.PrintDialog()) {
				dlg.Document = document.PrintDocument;
				// UseEXDialog shows the newer Windows print dialog.
				dlg.UseEXDialog = true;
				if(dlg.ShowDialog(this) == DialogResult.OK) {
					// Another printer has other hard margins.
					printMan.marginManager.UpdateMargin(document.PrintDocument.DefaultPageSettings);
					printMan.SetPageSetting();
				}
			}
		}

		private void PreviewButton_Click(object sender, System.EventArgs e)
		{
			if(!ApplySetting()) {
				return;
			}
			// On failure the form stays open with the manager's code in LastError, shown together
			// with this form's own code.
			NextDialog = printMan.PrintPreviewDialog;
			if(NextDialog == null) {
				LastError = printMan.LastError;
				errorMsgMan.SetError(GetLastError((int)PRINT_ERROR.PRINT_PRINTPREVIEWDIALOGFAIL), LastError, MessageBoxButtons.OK);
				return;
			}
			DialogResult = DialogResult.OK;
		}

		private void PrintButton_Click(object sender, System.EventArgs e)
		{
			if(!ApplySetting()) {
				return;
			}
			// On failure the manager's code is kept in LastError and shown together with this
			// form's own code.
			if(!printMan.CreatePrintData(false)) {
				LastError = printMan.LastError;
				errorMsgMan.SetError(GetLastError((int)PRINT_ERROR.PRINT_CREATEPRINTDATAFAIL), LastError, MessageBoxButtons.OK);
				return;
			}
			// Any exception from Print becomes PRINT_PRINTFAIL and is shown, and the form stays
			// open so the user can retry or cancel.
			try {
				printMan.Print();
			}
			catch(Exception) {
				SetLastError((int)PRINT_ERROR.PRINT_PRINTFAIL);
				errorMsgMan.SetError(LastError, MessageBoxButtons.OK);
				return;
			}
			DialogResult = DialogResult.OK;
		}

		private void CancelButton2_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
		}

		private int GetLastError(int errorCode) {
			// A code is the local number plus the print library and print GUI bases from
			// ErrorCodeMgr.
			return errorCode + ErrorCodeMgr.LIB_PRINT + ErrorCodeMgr.FUNC_PRINT_GUI;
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
			this.ItemLabel = new System.Windows.Forms.Label();
			this.ItemCheckedListBox = new System.Windows.Forms.CheckedListBox();
			this.SelectRangeCheckBox = new System.Windows.Forms.CheckBox();
			this.BlackWhiteCheckBox = new System.Windows.Forms.CheckBox();
			this.PrinterButton = new System.Windows.Forms.Button();
			this.PreviewButton = new System.Windows.Forms.Button();
			this.PrintButton = new System.Windows.Forms.Button();
			this.CancelButton2 = new System.Windows.Forms.Button();
			this.SuspendLayout();
			this.ItemLabel.AutoSize = true;
			this.ItemLabel.Location = new System.Drawing.Point(12, 9);
			this.ItemLabel.Name = "ItemLabel";
			this.ItemLabel.Text = "Print items";
			this.ItemCheckedListBox.CheckOnClick = true;
			this.ItemCheckedListBox.Location = new System.Drawing.Point(12, 27);
			this.ItemCheckedListBox.Name = "ItemCheckedListBox";
			this.ItemCheckedListBox.Size = new System.Drawing.Size(260, 124);
			this.ItemCheckedListBox.TabIndex = 0;
			this.SelectRangeCheckBox.AutoSize = true;
			this.SelectRangeCheckBox.Location = new System.Drawing.Point(12, 160);
			this.SelectRangeCheckBox.Name = "SelectRangeCheckBox";
			this.SelectRangeCheckBox.TabIndex = 1;
			this.SelectRangeCheckBox.Text = "Print the selected range only";
			this.BlackWhiteCheckBox.AutoSize = true;
			this.BlackWhiteCheckBox.Location = new System.Drawing.Point(12, 183);
			this.BlackWhiteCheckBox.Name = "BlackWhiteCheckBox";
			this.BlackWhiteCheckBox.TabIndex = 2;
			this.BlackWhiteCheckBox.Text = "Black and white";
			this.PrinterButton.Location = new System.Drawing.Point(284, 27);
			this.PrinterButton.Name = "PrinterButton";
			this.PrinterButton.Size = new System.Drawing.Size(100, 27);
			this.PrinterButton.TabIndex = 3;
			this.PrinterButton.Text = "Printer...";
			this.PrinterButton.Click += new System.EventHandler(this.PrinterButton_Click);
			this.PreviewButton.Location = new System.Drawing.Point(284, 60);
			this.PreviewButton.Name = "PreviewButton";
			this.PreviewButton.Size = new System.Drawing.Size(100, 27);
			this.PreviewButton.TabIndex = 4;
			this.PreviewButton.Text = "Preview";
			this.PreviewButton.Click += new System.EventHandler(this.PreviewButton_Click);
			this.PrintButton.Location = new System.Drawing.Point(176, 212);
			this.PrintButton.Name = "PrintButton";
			this.PrintButton.Size = new System.Drawing.Size(100, 27);
			this.PrintButton.TabIndex = 5;
			this.PrintButton.Text = "Print";
			this.PrintButton.Click += new System.EventHandler(this.PrintButton_Click);
			this.CancelButton2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.CancelButton2.Location = new System.Drawing.Point(284, 212);
			this.CancelButton2.Name = "CancelButton2";
			this.CancelButton2.Size = new System.Drawing.Size(100, 27);
			this.CancelButton2.TabIndex = 6;
			this.CancelButton2.Text = "Cancel";
			this.CancelButton2.Click += new System.EventHandler(this.CancelButton2_Click);
			this.AcceptButton = this.PrintButton;
			this.CancelButton = this.CancelButton2;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(396, 251);
			this.Controls.Add(this.ItemLabel);
			this.Controls.Add(this.ItemCheckedListBox);
			this.Controls.Add(this.SelectRangeCheckBox);
			this.Controls.Add(this.BlackWhiteCheckBox);
			this.Controls.Add(this.PrinterButton);
			this.Controls.Add(this.PreviewButton);
			this.Controls.Add(this.PrintButton);
			this.Controls.Add(this.CancelButton2);
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "MEXE02PrintDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Print";
			this.Load += new System.EventHandler(this.MEXE02PrintDialog_Load);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
