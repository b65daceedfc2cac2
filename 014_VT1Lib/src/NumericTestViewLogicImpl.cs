/*
 * Numeric test-view label logic that adds nothing to NumericTestViewLogicBaseImpl except a
 * constructor forwarding the command key, decimal places and limits, and its own error range
 * starting at 0x19050000.
 */
using System.Windows.Forms;

using MEXE02CommonLib;
namespace VT1Lib
{
	/// <summary>
	/// テストビューで作成される数値表示ラベルのロジッククラス。
	/// </summary>
	public class NumericTestViewLogicImpl : NumericTestViewLogicBaseImpl
	{
		#region 初期化

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="cmdKey">ライトコマンドを指定します。</param>
		/// <param name="decimalPlaces">小数点位置を指定します。</param>
		/// <param name="min">取設定可能な最小値を指定します。</param>
		/// <param name="max">取設定可能な最大値を指定します。</param>
		public NumericTestViewLogicImpl(string cmdKey, int decimalPlaces, int min, int max)
			: base(cmdKey, decimalPlaces, min, max)
		{
		}

		#endregion 初期化

		#region エラー番号

		private int GetLastError(int errorCode)
		{
			return errorCode + 0x18000000 + 0x01050000;
		}
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}

		#endregion エラー番号
	}
}
