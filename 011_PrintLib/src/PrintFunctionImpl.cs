/*
 * Runs the print function. It fetches the print dialog from the print manager and, if one exists,
 * lets the base class carry out the function.
 */
using System.Windows.Forms;

using MEXE02CommonLib;

namespace PrintLib
{
	/// <summary>
	/// <printfunctionimpl>タグでしようされるページ設定ダイアログクラス
	/// </summary>
	public class PrintFunctionImpl : BasicPrintFunctionImpl
	{
		public PrintFunctionImpl(PrintManager printMan)
			:base(printMan)
		{
		}
		
		/// <summary>
		/// <printfunctionimpl>タグで指定した機能を実行する
		/// </summary>
		/// <returns>正常終了時にtrue</returns>
		public override bool DoFunction()
		{
			lastError = 0;
			iprintDlg = printMan.PrintDialog;

			//印刷ダイアログの取得
			if(iprintDlg == null){
				// When no dialog is available, the manager's own error code is kept and shown in a
				// message box using the print dialog title message ID, and false is returned.
				lastError = printMan.LastError;
				errorMsgMan.SetError(GetLastError(ErrorCode.MSGID_PRINTDIALOG_TITLE), lastError, MessageBoxButtons.OK);
				return false;
			}
			
			//基本クラスの機能を実行
			return base.DoFunction();
		}
		private int GetLastError(int errorCode){
			return errorCode + ErrorCodeMgr.LIB_PRINT + ErrorCodeMgr.FUNC_PRINT_GUI;
		}
		private void SetLastError(int errorCode){
			lastError = GetLastError(errorCode);
		}
	}
}
