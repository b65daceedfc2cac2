/*
 * Exit command: DoFunction closes the application's frame window, which must be a Form, and
 * reports success. It holds only the application reference, and AddLogic and CheckSetLogic accept
 * anything.
 */
using System;
using System.Windows.Forms;

using MEXE02CommonLib;

namespace  MEXE02
{
	/// <summary>
	/// ExitFunctionの解説
	/// </summary>
	public class ExitFunctionImpl : IFunction,IAddLogic,ILastError
	{
        /// <summary>
        /// IFunction 関連
        /// </summary>
        private bool breakOperation;
		private int lastError;
		private IApplication app;
		
		
		
		public ExitFunctionImpl(IApplication app)
		{
			this.app = app;
		}
		
		public bool AddLogic(String key , Object o)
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
			((Form)app.FrameWindow).Close();
			// Returns true regardless of whether the window actually closes.
			return true;
		}

		//最終のエラーコード
		public int LastError{
			get{return lastError;}
		}


		private int GetLastError(int errorCode)
		{
			return	errorCode + (int)TMachineFunctionErrorCode.MEXE02ClientGUI 
				+ 0x00310000;
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
		
	}
}
