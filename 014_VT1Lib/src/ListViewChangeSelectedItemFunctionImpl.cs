using System;
using System.Windows.Forms;

using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// リストビュー横断の追加編集用ファンクション実装です.
	/// </summary>
	public class ListViewChangeSelectedItemFunctionImpl
			: IFunctionPrm
	{
		/// <summary>
		/// 演算の中断を指示するフラグです.
		/// </summary>
		protected bool breakOperation;

		/// <summary>
		/// エラーコードです.
		/// </summary>
		protected int lastError;

		/// <summary>
		/// ロジックです.
		/// </summary>
		protected IUpdateLogic lgc;
	
		/// <summary>
		/// コンストラクタです.
		/// </summary>
		public ListViewChangeSelectedItemFunctionImpl()
		{
		}

		/// <summary>
		/// ファンクションにロジックをセットします.<br>
		/// 同じキーがあればロジックの置換をします.
		/// </summary>
		/// <param name="key">キー名</param>
		/// <param name="o">IUpdateLogic</param>
		/// <returns>true：成功、false：失敗</returns>
		/// <exception cref="System.NullReferenceException">オブジェクトにnullを送出した</exception>
		/// <exception cref="System.Exception">内部で予期しない動作が発生した</exception>
		/// <seealso cref="ConfirmLostMessageFunctionImpl:AddLogic"/>
		public bool AddLogic( string key, object o )
		{
			// An object that is not an IUpdateLogic is ignored but the method still reports
			// success, and a later call replaces the earlier logic.
			if (o is IUpdateLogic)
			{
				lgc = (IUpdateLogic) o;
			}

			return true;
		}

		/// <summary>
		/// ENTERキーの押下処理を行うか否かを高次ロジックに知らせるフラグです.
		/// </summary>
		public bool BreakOperation
		{
			get{ return breakOperation; }
			set{ breakOperation = value; }
		}

		/// <summary>
		/// 各ロジックが正しくセットされているかをチェックします.
		/// </summary>
		/// <returns>true：セットされている、false：nullがある</returns>
		public bool CheckSetLogic()
		{
			// CheckSetLogic must pass before DoFunction(Control), because DoFunction(Control)
			// calls lgc without checking it for null.
			if (lgc == null)
			{
				SetLastError(800);
				return false;
			}
			return true;
		}

		/// <summary>
		/// ファンクションを実行します.
		/// </summary>
		/// <returns>常に true を返します</returns>
		/// <seealso cref="ConfirmLostMessageFunctionImpl:DoFunction"/>
		public bool DoFunction()
		{
			// The overload without a parameter does no work, and only DoFunction(Control) runs the
			// logic.
			return true;
		}

		/// <summary>
		/// ファンクションのエラーコードを取り出します.
		/// </summary>
		public int LastError
		{
			get{ return lastError; }
		}

		/// <summary>
		/// ファンクションを実行します.
		/// </summary>
		/// <param name="ctl">Control<br>
		/// リストコントロールを渡す</param>
		/// <returns>true：成功、false：失敗</returns>
		/// <exception cref="System.Exception">内部で予期しない動作が発生した</exception>
		public bool DoFunction(Control ctl)
		{
			if (!lgc.Update(ctl))
			{
				// The logic's own error code is passed through without this class's offset.
				lastError = lgc.LastError;
				return false;
			}

			return true;
		}
		private int GetLastError( int errorCode)
		{
			// For example 800 + 0x18000000 + 0x02F60000 = 0x1AF60320.
			return ( errorCode + 0x18000000 + 0x02F60000 );
		}

		private void SetLastError( int errorCode)
		{
			lastError = GetLastError( errorCode);
		}
	}
}
