/*
 * Runs the page setup function. It fetches the page setup dialog from the print manager and, if
 * one exists, lets the base class carry out the function.
 */
using System.Windows.Forms;

using MEXE02CommonLib;

namespace PrintLib
{
	/// <summary>
	/// <pagesetupfunctionimpl>タグでしようされるページ設定ダイアログクラス
	/// </summary>
	public class PageSetupFunctionImpl : BasicPrintFunctionImpl
	{
		public PageSetupFunctionImpl(PrintManager printMan)
			:base(printMan)
		{
		}
		
		/// <summary>
		/// <pagesetupfunctionimpl>タグで指定した機能を実行する
		/// </summary>
		/// <returns>正常終了時にtrue</returns>
		public override bool DoFunction()
		{
			lastError = 0;
			iprintDlg = printMan.PageSetupDialog;

			//印刷ダイアログの取得
			if(iprintDlg == null){
				// When no dialog is available, the manager's own error code is kept and shown in a
				// message box using the page setup title message ID, and false is returned.
				lastError = printMan.LastError;
				errorMsgMan.SetError(GetLastError(ErrorCode.MSGID_PAGESETUPDIALOG_TITLE), lastError, MessageBoxButtons.OK);
				return false;
			}
			
			//基本クラスの機能を実行
			return base.DoFunction();
		}
		private int GetLastError(int errorCode){
			return errorCode + ErrorCodeMgr.LIB_PRINT + ErrorCodeMgr.FUNC_PAGESETUP_GUI;
		}
		private void SetLastError(int errorCode){
			lastError = GetLastError(errorCode);
		}
	}
}
