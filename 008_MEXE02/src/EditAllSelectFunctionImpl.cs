/*
 * Select-all command for the document. DoFunction asks the client window manager for the active
 * edit view, calls its SelectAll and shows an error message if that fails. The manager is read
 * from the document's 'ClientWindowManager' property in the constructor, so that property must be
 * set before this function is created.
 */
using System;
using System.Windows.Forms;

using MEXE02CommonLib;

namespace  MEXE02
{
	/// <summary>
	/// 編集　すべて選択機能
	///     Wimdow編集系の機能です
	///     WindowManagerにActiveChildWindowまたはActiveClientWindowに「すべて選択を依頼してください」
	///     成功すればtrue 失敗すればfalseを返します
	/// </summary>
	public class EditAllSelectFunctionImpl : IFunction,IAddLogic,ILastError,IMemoryRelease
	{
		// インスタンス変数
		private bool breakOperation;
		private int lastError;
		private ClientWindowManager clientWinMan;
		private IDocument doc;
	
		// コンストラクタ
		public EditAllSelectFunctionImpl(IDocument doc){
			this.doc = doc;
			this.clientWinMan = (ClientWindowManager)doc.GetProperty("ClientWindowManager");
		}
		
		// 機能設定
		public bool AddLogic(String key,Object o)
		{
			// Accepts and ignores any logic, so it never rejects a child element.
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
			bool ret=false;
			lastError=0;
			IEditMenuView win = clientWinMan.GetActiveEditMenuView();
			// With no active edit view nothing happens: false is returned and lastError stays 0.
			if(win != null){
				ret = win.SelectAll();
				if(!ret){
					lastError = win.LastError;
					ErrorMessageManager errMG = ErrorMessageManager.GetErrorMessageManager();
					errMG.SetError(lastError,MessageBoxButtons.OK);
				}
			}
			return ret;
		}
		
		public int LastError{
			get{return lastError;}
		}

		private int GetLastError(int errorCode)
		{
			return	errorCode + (int)TMachineFunctionErrorCode.MEXE02ClientGUI 
				+ 0x000B0000;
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
