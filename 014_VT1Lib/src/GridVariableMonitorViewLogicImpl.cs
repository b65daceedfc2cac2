/*
 * Scales a raw value by units over range and truncates it toward zero before showing it through
 * the inherited grid Update.
 */
using MEXE02CommonLib;
using VTCommonLib;
using System;

namespace VT1Lib
{
	/// <summary>
	/// GridMonitorViewLogicImpl の概要の説明です。
	/// </summary>
	public class GridVariableMonitorViewLogicImpl : GridMonitorViewLogicImpl
	{
		private const int GRIDVARIABLEMONITOR = 0x01FF0000;

		protected int range;
		protected int units;

		/// <param name="cmdKey">コマンドキー</param>
		/// <param name="units">変数の単位 dateSheetに左右される情報5000か500か5</param>
		/// <param name="range">より実機から取得するバイトレンジ</param>
		/// <param name="dataMan">条件オブジェクト</param>
		public GridVariableMonitorViewLogicImpl( string cmdKey, int units, int range, CmdDataManagerImpl dataMan, int row, int col )
            : base(cmdKey, dataMan, row, col)
		{
			this.units = units;
			this.range = range;
		}

		protected override string ConvertToViewData(int val)
		{
			string retVal = "";
			try
			{
				// Example: units 500, range 1000, val 3 and decimalPlaces 1 give a factor of 0.5
				// and a value of 1.5; Floor gives 1, and dividing by 10 gives 0.1. For val -3,
				// Ceiling turns -1.5 into -1 and the result is -0.1; zero also takes the Ceiling
				// path.
				double perMillion = (double)units / (double)range;

                double value = (double)(val * perMillion);

                double shiftValue = Math.Pow(10, decimalPlaces);
                
                if (val > 0)
                {
                    value = Math.Floor(value) / shiftValue;
                }
                else
                {
                    value = Math.Ceiling(value) / shiftValue;
                }
				

				// An empty format gives fixed-point text with decimalPlaces digits; the unit text
				// is appended in both cases.
				if (format.Equals(""))
				{
					retVal = value.ToString("F" + decimalPlaces.ToString()) + unit;
				}
				else
				{
					retVal = value.ToString( format ) + unit;
				}
			}
			catch
			{
				// An exception, such as a format string that ToString rejects, sets the conversion
				// error and leaves an empty string; the inherited Update then sees lastError and
				// returns false.
				SetLastError((int)VT100LIBRARY.グリッドビューのモニター文字変換値異常);
			}

			return retVal;
		}

        private int GetLastError(int errorCode)
        {
            // Uses its own category constant instead of a VT100LIBRARY value.
            return errorCode | (int)VT100LIBRARY.ファンクション | GRIDVARIABLEMONITOR;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
	}
}
