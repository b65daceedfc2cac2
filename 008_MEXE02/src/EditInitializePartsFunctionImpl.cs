/*
 * Command that asks the active edit view to initialize its parts and then redraw. The client
 * window manager is read from the document in the constructor, so the 'ClientWindowManager'
 * property must exist before this object is built.
 */
using System;
using System.Windows.Forms;
using MEXE02CommonLib;

namespace  MEXE02
{
	
	public class EditInitializePartsFunctionImpl : IFunction,IAddLogic,ILastError,IMemoryRelease
	{
		// インスタンス変数
		private bool breakOperation;
		private int lastError;
		private ClientWindowManager clientWinMan;
		private IDocument doc;
	
		// コンストラクタ
		public EditInitializePartsFunctionImpl(IDocument doc){
			this.doc = doc;
			this.clientWinMan = (ClientWindowManager)doc.GetProperty("ClientWindowManager");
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
			// Starts true, so with no active view the call succeeds without doing anything, unlike
			// select-all, which returns false in that case.
			bool ret=true;
			lastError=0;
			IEditMenuView win = clientWinMan.GetActiveEditMenuView();
			if(win != null){
				ret = win.InitializeParts();
				if(!ret){
					lastError = win.LastError;
					ErrorMessageManager errMG = ErrorMessageManager.GetErrorMessageManager();
					errMG.SetError(lastError,MessageBoxButtons.OK);
				}
				// The view is redrawn whether or not initialization succeeded, after any error
				// message has been shown.
				win.UpdateView();
			}
			return ret;
		}
		

		public int LastError{
			get{return lastError;}
		}


		private int GetLastError(int errorCode)
		{
			return	errorCode + (int)TMachineFunctionErrorCode.MEXE02ClientGUI 
				+ (int)TMEXE02ClientGUIErrorCode.EDIT_INITPARTS_ERROR;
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
