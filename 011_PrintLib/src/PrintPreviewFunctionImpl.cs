/*
 * Runs the print-preview command. It stores the manager's preview dialog in iprintDlg and hands
 * control to BasicPrintFunctionImpl.DoFunction only if a dialog was returned; otherwise it shows
 * an error and returns false.
 */
using System.Windows.Forms;

namespace PrintLib
{
	public class PrintPreviewFunctionImpl : BasicPrintFunctionImpl
	{
		public PrintPreviewFunctionImpl(PrintManager printMan)
			: base(printMan)
		{ }

		public override bool DoFunction()
		{
			this.lastError = 0; // エラーコードを初期化

			this.iprintDlg = this.printMan.PrintPreviewDialog; // プレビューダイアログを取得

			if (this.iprintDlg == null) // 正しいプレビューダイアログが取れていない
			{
				this.lastError = this.printMan.LastError;
				//エラーメッセージを出す
				this.errorMsgMan.SetError((int)PRINT_ERROR.PRINT_PRINTPREVIEWDIALOGFAIL, this.lastError, MessageBoxButtons.OK);
				return false;
			}

			return base.DoFunction();
		}

		private int GetLastError(int errorCode)
		{
			return (errorCode + (int)LibraryCode.PRINTLIB_DLL + (int)ClassCode.PRINTPREVIEWFUNCTIONIMPL);
		}

		private void SetLastError(int errorCode)
		{
			this.lastError = this.GetLastError(errorCode);
		}
	}
}
