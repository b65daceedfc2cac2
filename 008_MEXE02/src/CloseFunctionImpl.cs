/*
 * Closes the document's client window when invoked. DoFunction looks up the ClientWindowManager
 * from the document on each call, marks it as pre-closing and then closes it. It always reports
 * success and never sets an error; AddLogic and CheckSetLogic accept anything.
 */
using System.Windows.Forms;
using MEXE02CommonLib;

namespace MEXE02
{
	public class CloseFunctionImpl : IFunction,IAddLogic,ILastError,IMemoryRelease
	{
		private bool breakOperation;
		private int lastError;
		private IDocument doc;
		/// <summary>
		///  コンストラクタ
		/// </summary>
		/// <param name="doc">ドキュメントインターフェイス</param>
		public CloseFunctionImpl(IDocument doc)
		{
			this.doc=doc;
		}
		/// <summary>
		///  IAddLogicメソッド
		/// </summary>
		public bool AddLogic(string key,object o)
		{
			return true;
		}
		/// <summary>
		///  IFunctionメソッド
		/// </summary>
		public bool BreakOperation
		{
			set{breakOperation=value;}
			get{return breakOperation;}
		}
		/// <summary>
		///  CheckSetLogicメソッド
		/// </summary>
		public bool CheckSetLogic()
		{
			return true;
		}
		/// <summary>
		///  IFunctionメソッド
		/// </summary>
		public bool DoFunction()
		{
			ClientWindowManager  clientWinMan=(ClientWindowManager)doc.GetProperty("ClientWindowManager");
			// IsPreClose is set before Close, so the flag is already true while the close runs.
			clientWinMan.IsPreClose=true;
			clientWinMan.Close();
			return true;
		}
		/// <summary>
		///  ILastErrorメソッド
		/// </summary>
		public int LastError
		{
			get{return lastError;}
		}
		private int GetLastError(int errorCode)
		{
			return (errorCode + (int)DOCUMENT_LEVEL.FORM + (int)MODULE_ID.CLOSE_FUNCTION);
		}
		private void SetLastError(int errorCode)
		{
			lastError=GetLastError(errorCode);
		}
		/// <summary>
		///  メンバ変数を強制的にNULLにする
		/// </summary>
		public virtual void MemoryRelease()
		{
			MemoryRelease release=new MemoryRelease();
			release.MemRelease(this);
		}
	}
}
