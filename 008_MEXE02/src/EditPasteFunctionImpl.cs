/*
 * Paste command for the document. DoFunction asks the active edit view to paste; on failure it
 * shows an error with a configurable title and a message code that may be substituted. It then
 * redraws the view and re-enables or disables the 'EditPasteFunction' entry according to whether
 * the clipboard holds text. The parser supplies the title through AddErrorTitleCode, and
 * AddSwapMessageCode fills a table mapping low 16-bit message codes to replacements. The window
 * manager is fetched from the document on first use.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;

using MEXE02CommonLib;

namespace  MEXE02
{
	/// <summary>
	/// 編集　ペースト機能
	///     Wimdow編集系の機能です
	///     WindowManagerにActiveChildWindowまたはActiveClientWindowに「ペーストを依頼してください」
    ///     メッセージ差し替えも対応
	///     成功すればtrue 失敗すればfalseを返します
	/// </summary>
	public class EditPasteFunctionImpl : IFunction,IAddLogic,ILastError,IMemoryRelease, ISwapMessageCode
	{
		// インスタンス変数
		private bool breakOperation;
		private int lastError;
		private ClientWindowManager clientWinMan;
		private IDocument doc;
        /// <summary>
        /// Stays 0 until AddErrorTitleCode is called, so the title shown then is GetLastError(0).
        /// </summary>
        private int errorTitleCode;

        /// <summary>
        /// メッセージ差し替え用
        /// </summary>
        protected Dictionary<int, int> swapMessageCodeTbl = new Dictionary<int, int>();

		// コンストラクタ
		public EditPasteFunctionImpl(IDocument doc){
			this.doc = doc;
		}
		
		// 機能設定
		public bool AddLogic(String key,Object o)
		{
			return true;
		}

		// Breakフラグ
		public bool BreakOperation
		{
			get{return breakOperation;}
			set{breakOperation = value;}
		}
		
		// Logic 設定
		public bool CheckSetLogic()
		{
			return true;
		}
		
		// 実行

		public bool DoFunction()
		{
			try{
				bool ret=false;
				lastError=0;
				if(clientWinMan == null){
					clientWinMan = (ClientWindowManager)doc.GetProperty("ClientWindowManager");
				}
				IEditMenuView win = clientWinMan.GetActiveEditMenuView();
				if(win != null){
					ret = win.Paste();
					if(!ret){
						lastError = win.LastError;

                        int dispcode = lastError;
                        // The lookup uses only the low 16 bits of the view's code. Example: if
                        // those bits are 3 and the table maps 3 to 7, the message shown is
                        // GetLastError(7), while lastError keeps the view's original code.
                        if (swapMessageCodeTbl.ContainsKey(dispcode & 0x0000FFFF))
                        {
                            dispcode = GetLastError(swapMessageCodeTbl[dispcode & 0x0000FFFF]);
                        }

						ErrorMessageManager errMG = ErrorMessageManager.GetErrorMessageManager();
                        errMG.SetError(GetLastError(errorTitleCode),dispcode, MessageBoxButtons.OK);
					}
					// 表示を強制更新
					win.UpdateView();
				}
				// tupeの更新
				IDataObject idata = Clipboard.GetDataObject();
				if(idata != null){
					bool t = idata.GetDataPresent(DataFormats.Text);
					bool ret2;
					ret2 = clientWinMan.SetFunctionEnable("EditPasteFunction",t);
					if(!ret2){
						lastError = clientWinMan.LastError;
						return ret2;
					}
				}
				return ret;
			}
			catch(ExternalException){
				SetLastError((int)TMEXE02ClientGUIErrorCode.PASTE_ERROR_EXTERNAL);
				return(false);
			}
			catch(ThreadStateException){
				SetLastError((int)TMEXE02ClientGUIErrorCode.PASTE_ERROR_THREADSTATE);
				return(false);
			}
			catch(Exception){
				SetLastError((int)TMEXE02ClientGUIErrorCode.PASTE_ERROR_OTHER);
				return(false);
			}
		}
		
		public int LastError{
			get{return lastError;}
		}

        /// <summary>
        /// Messageコードの差し替え
        /// </summary>
        /// <param name="orgCode">元のメッセージコード</param>
        /// <param name="newCode">差し替え後のメッセージコード</param>
        /// <returns></returns>
        public virtual bool AddSwapMessageCode(int orgCode, int newCode)
        {
            // Each original code can be mapped once; a second mapping is refused and the first
            // kept.
            if (swapMessageCodeTbl.ContainsKey(orgCode))
            {
                SetLastError((int)TMEXE02ClientGUIErrorCode.MESSAGECODE_CHANGE_TABLE_ADD_ERROR);
                return false;
            }
            swapMessageCodeTbl.Add(orgCode, newCode);
            return true;
        }


        //エラータイトルCode追加
        public bool AddErrorTitleCode(int titleCode)
        {
            // A later call replaces the earlier title.
            errorTitleCode = titleCode;
            return true;
        }


		private int GetLastError(int errorCode)
		{
			return	errorCode + (int)TMachineFunctionErrorCode.MEXE02ClientGUI 
				+ 0x000F0000;
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
		public virtual void MemoryRelease()
		{
			new MemoryRelease().MemRelease(this);
		}
	}
}
