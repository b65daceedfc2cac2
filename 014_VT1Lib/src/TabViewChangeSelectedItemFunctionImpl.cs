/*
 * Tab-view function that forwards DoFunction(Control) to one IUpdateLogic. AddLogic keeps the last
 * IUpdateLogic it is given, ignores other objects and always returns true. CheckSetLogic reports
 * error 800 when no logic was set.
 */
using System.Windows.Forms;
using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// TabViewChangeSelectedItemFunctionParserImplが構成する処理クラス.
	/// </summary>
	/// <seealso cref="TabViewChangeSelectedItemFunctionParserImpl"/>
	public class TabViewChangeSelectedItemFunctionImpl : IFunctionPrm
	{
		protected bool breakOperation;
		protected int lastError;
		protected IUpdateLogic lgc;

		public TabViewChangeSelectedItemFunctionImpl()
		{

		}

		#region IAddLogic メンバ

		public bool AddLogic(string key, object o)
		{
			if(o is IUpdateLogic)
			{
				lgc = (IUpdateLogic)o; 
			}
			
			return true;
		}

		#endregion
		#region IFunction メンバ

		public bool BreakOperation
		{
			get{return breakOperation;}
			set{breakOperation=value;}
		}

		public bool CheckSetLogic()
		{
			if(lgc == null)
			{
				SetLastError(800); //ロジック設定に失敗しました。
				return false;
			}
			return true;
		}

		public bool DoFunction()
		{
			// The parameterless form does nothing and always succeeds.
			return true;
		}

		public int LastError
		{
			get{return lastError;}
		}
		#endregion

		/// <summary>
		/// Needs CheckSetLogic to have passed, because with lgc null the call throws a
		/// NullReferenceException. On failure the logic's error code is copied.
		/// </summary>
		public bool DoFunction(Control ctl)
		{
			if(!lgc.Update(ctl))
			{
				lastError = ((ILastError)lgc).LastError;
				return false;
			}
			return true;
		}

		#region ローカルメソッド
		private int GetLastError(int errorCode)
		{
			return errorCode + 402653184 + 51904512;
		}
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
		#endregion
	}
}
