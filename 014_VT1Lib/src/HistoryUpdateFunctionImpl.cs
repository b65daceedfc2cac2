/*
 * Refreshes the history display. It reads the code and then the history through the injected
 * ICodeLogic, and then asks the data manager's view manager to redraw. Each step runs only if the
 * previous one succeeded, and lastError takes the failing component's code. A wait cursor covers
 * the reads, since ReadHistory blocks until responses arrive. On failure an error message is shown
 * unless the data manager's CheckPortError accepts the code, and the swap table can replace that
 * message's code.
 */
using System.Windows.Forms;
using MEXE02CommonLib;

namespace VT1Lib
{
	//-------------------------------------*
	//	History Update function class		*
	//-------------------------------------*
	public class HistoryUpdateFunctionImpl : IFunction, IAddLogic, ILastError,ISwapMessageCode
	{
		//-------------------*
		//	 private members *
		//-------------------*
		// 中断
		bool					breakOperation = false;
		// ラストエラー
		int						lastError = 0;

		// ロジック
		private ICodeLogic				codeLgc;

		// データマネージャ
		CmdDataManagerImpl						dataMan;

		// エラーメッセージマネージャ
		private ErrorMessageManager	errMesManager	= ErrorMessageManager.GetErrorMessageManager();

		/// <summary>
		/// Keyed by the low 16 bits of an error code; the values are local codes passed through
		/// GetLastError.
		/// </summary>
		protected System.Collections.Hashtable swapMessageCodeTbl = new System.Collections.Hashtable();

		//-------------------*
		//	 constructor	  *
		//-------------------*
		public HistoryUpdateFunctionImpl(CmdDataManagerImpl dataMan )
		{
			this.dataMan = dataMan;
		}

		//----------------------*
		//	 Public members		*
		//----------------------*
		public bool BreakOperation {
			set { breakOperation = value; }
			get { return breakOperation; }
		}

		// 機能の実行
		public bool DoFunction()
		{
			bool result = false;
			lastError = 0;

			// 待機カーソルを設定
			Cursor.Current = Cursors.WaitCursor;

			result = codeLgc.ReadCode();
			if(!result)	{
				lastError = codeLgc.LastError;
			}
			else {
				result = codeLgc.ReadHistory();
				if(!result)	{
					lastError = codeLgc.LastError;
				}
				else {
					// ビューの更新を行う
					IViewManager viewManager = dataMan.ViewManager;
					// Without a view manager, the refresh fails with local code 5394.
					if(viewManager == null) {
						SetLastError(5394);
						result = false;
					}
					else {
						// A view manager that implements IViewManager2 gets its history-specific
						// update; others get the general UpdateView.
						if(viewManager is IViewManager2) {
							result = ((IViewManager2)viewManager).UpdateViewHistory();
						}
						else {
							result = viewManager.UpdateView();
						}
						// The view manager's own error code is taken, so it is cast to ILastError.
						if(!result) { lastError = ((ILastError)viewManager).LastError; }
					}
				}
			}

			// カーソルをデフォルトに戻す
			Cursor.Current = Cursors.Default;

			// エラーの場合
			if(!result && !dataMan.CheckPortError(lastError))
			{
				// The default message code 5671 is passed unchanged, while a swapped one goes
				// through GetLastError. A mapping of 18 to 5600 and a lastError with low word 18
				// give GetLastError(5600).
				int errorCode = 5671;
				if(swapMessageCodeTbl.ContainsKey(lastError & 0xffff))
					errorCode = GetLastError((int)swapMessageCodeTbl[lastError & 0xffff]);
				errMesManager.SetError(errorCode, lastError, MessageBoxButtons.OK);
			}
			return result;
		}
		
		// ロジックを追加する
		public bool AddLogic(string key, object o)
		{
			// The key is ignored; each call replaces the logic, and an object that is not an
			// ICodeLogic throws InvalidCastException.
			codeLgc = (ICodeLogic)o;
			return true;
		}

		// ロジックがすべて設定しているかをチェック
		public bool CheckSetLogic()
		{
			bool retVal = true;
			if(codeLgc == null)  { SetLastError(800);  retVal = false; }

			return retVal;
		}

		// ラストエラーを返す
		public int	LastError { get { return lastError; } }

		public bool AddSwapMessageCode(int orgCode, int newCode)
		{
			// A duplicate original code is rejected with local code 801, and the first mapping is
			// kept.
			if(swapMessageCodeTbl.ContainsKey(orgCode))
			{
				SetLastError(801);
				return false;
			}
			swapMessageCodeTbl.Add(orgCode, newCode);
			return true;
		}

		//------------------------------*
		//	 Error process (private)	*
		//------------------------------*
		int GetLastError( int errorCode )
		{
			// Example: local code 5394 gives 402653184 + 6094848 + 5394 = 408753426.
			return 402653184 + errorCode + 6094848;
		}
		void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
