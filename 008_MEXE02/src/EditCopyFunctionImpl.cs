/*
 * Copy command for the document. DoFunction asks the active edit view to copy, then checks whether
 * the clipboard holds text and enables or disables the 'EditPasteFunction' entry to match. The
 * client window manager is fetched from the document on first use, not at construction. Exceptions
 * are caught, recorded with their own codes and shown as a message whose title code is
 * COPY_ERROR_MSG.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Threading;

using MEXE02CommonLib;

namespace  MEXE02
{
	/// <summary>
	/// 編集　コピー機能
	///     Wimdow編集系の機能です
	///     WindowManagerにActiveChildWindowまたはActiveClientWindowに「コピーを依頼してください」
	///     成功すればtrue 失敗すればfalseを返します
	/// </summary>
	public class EditCopyFunctionImpl : IFunction,IAddLogic,ILastError,IMemoryRelease
	{
		// インスタンス変数
		private bool breakOperation;
		private int lastError;
		private ClientWindowManager clientWinMan;
		private IDocument doc;
	
		// コンストラクタ
		public EditCopyFunctionImpl(IDocument doc){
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
				// Read once and cached, so the property only needs to exist by the first
				// DoFunction call.
				if(clientWinMan == null){
					clientWinMan = (ClientWindowManager)doc.GetProperty("ClientWindowManager");
				}
				IEditMenuView win = clientWinMan.GetActiveEditMenuView();
				if(win != null){
					ret = win.Copy();
					if(!ret){
						lastError = win.LastError;
						ErrorMessageManager errMG = ErrorMessageManager.GetErrorMessageManager();
						errMG.SetError(lastError,MessageBoxButtons.OK);
					}
				}
				// tupeの更新
				IDataObject idata = Clipboard.GetDataObject();
				if(idata != null){
					bool t = idata.GetDataPresent(DataFormats.Text);
					bool ret2 = clientWinMan.SetFunctionEnable("EditPasteFunction",t);
					// A failure to update the paste state replaces the copy result and reports the
					// window manager's error code.
					if(!ret2){
						lastError = clientWinMan.LastError;
						return ret2;
					}
				}
				return ret;
			}
			catch(ExternalException){
				SetLastError((int)TMEXE02ClientGUIErrorCode.COPY_ERROR_EXTERNAL);
				ErrorMessageManager errMG = ErrorMessageManager.GetErrorMessageManager();
				// The title code comes first and the specific code second, both offset by this
				// class's GetLastError.
				errMG.SetError(GetLastError((int)TMEXE02ClientGUIErrorCode.COPY_ERROR_MSG),lastError,MessageBoxButtons.OK);
				return(false);
			}
			catch(ThreadStateException){
				SetLastError((int)TMEXE02ClientGUIErrorCode.COPY_ERROR_THREADSTATE);
				ErrorMessageManager errMG = ErrorMessageManager.GetErrorMessageManager();
				errMG.SetError(GetLastError((int)TMEXE02ClientGUIErrorCode.COPY_ERROR_MSG),lastError,MessageBoxButtons.OK);
				return(false);
			}
			catch(Exception){
				SetLastError((int)TMEXE02ClientGUIErrorCode.COPY_ERROR_OTHER);
				ErrorMessageManager errMG = ErrorMessageManager.GetErrorMessageManager();
				errMG.SetError(GetLastError((int)TMEXE02ClientGUIErrorCode.COPY_ERROR_MSG),lastError,MessageBoxButtons.OK);
				return(false);
			}
		}
		
		public int LastError{
			get{return lastError;}
		}

		private int GetLastError(int errorCode)
		{
			return	errorCode + (int)TMachineFunctionErrorCode.MEXE02ClientGUI 
				+ 0x000D0000;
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
