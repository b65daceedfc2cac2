/*
 * Turns a command value into display text. It returns the masked base class's replacement string
 * when there is one, and otherwise a number scaled by units / range and cut toward zero at
 * decimalPlaces digits. The scaled value is truncated and then divided by 10 to the power
 * decimalPlaces. It is formatted either with format or with the F specifier.
 */
using System;
using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
	/// <summary>
	///	可変倍率付きに関するオーナードローモニタ画面制御クラスです。
	///
	///	マスク付きなのでコマンド送信時のマスク処理と、データマネジャの設定値と表示するときとは
	///	様々なロジックがあるのでConvertToViewData()メソッドをオーバライドし対応しています。
	///
	/// </summary>
	public class VariableMaskedMonitorViewLogic : MaskedMonitorViewLogic
	{
		protected int range;
		protected int units;

		/// <summary>
		/// units and range form the scale factor units / range used in ConvertToViewData.
		/// </summary>
		public VariableMaskedMonitorViewLogic(int units, int range, string cmdKey, CmdDataManagerImpl dataMan) : base(cmdKey, dataMan) 
		{ 
			this.units = units;
			this.range = range;
		}

		/// <summary>
		/// 数値を桁数だけ小数点を取った可変倍率の数値に変換します。
		/// </summary>
		/// <param name="val">コマンドデータ</param>
		/// <returns>最終的な表示する文字</returns>
		protected override string ConvertToViewData(int val)
		{
			string result = "";
			try
			{
				// A non-empty result from CheckMasked is shown as it is and skips the scaling.
				result = CheckMasked(val);
				if (result != "")
				{
					return result;
				}

				// Take units 10, range 4, decimalPlaces 1 and val 7: the factor is 2.5, and 17.5
				// floors to 17, giving 1.7, shown as "1.7". A val of -7 gives -17.5, which is
				// raised to -17, giving -1.7.
				double baiRitu = (double)units / (double)range;

				double dataSuu = (double)(val * baiRitu);

				// 表示桁数分を端して少数点を付けて表示する。
				double suu = Math.Pow(10, decimalPlaces);
				if (val > 0)
				{
					dataSuu = Math.Floor(dataSuu) / suu;
				}
				else
				{
					dataSuu = Math.Ceiling(dataSuu) / suu;
				}

				// 小数点の桁あわせ
				if (format.Equals(""))
				{
					// With no format, the F specifier with decimalPlaces is used, so 2 gives "F2".
					result = dataSuu.ToString("F"+ this.decimalPlaces.ToString());
				}
				else
				{
					result = dataSuu.ToString(format);
				}

			}
			catch
			{
				// After an exception the error is recorded and the empty result is returned.
				SetLastError(EC_NUMFORMAT);
			}
			return result;
		}



        /// <summary>
        /// 最後のエラーコードの生成
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        /// <returns>最後のエラーコード</returns>
        private int GetLastError(int errorCode)
        {
            // Adds LOADLOGIC_ERRORCODE and a fixed offset to the code.
            return (errorCode + LOADLOGIC_ERRORCODE) + 13041664;
        }

        /// <summary>
        /// エラーコードを設定します。
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
	}
}
