/*
 * Formats a raw integer monitor value as display text: it scales the value by units / range,
 * truncates it toward zero, and shifts the decimal point left by decimalPlaces, which comes from
 * the base MonitorViewLogic.
 */
using MEXE02CommonLib;

namespace VT1Lib
{
    public class VariableMonitorViewLogic : MonitorViewLogic
    {
        protected int range;
        protected int units;

        public VariableMonitorViewLogic(int units, int range, string cmdKey, CmdDataManagerImpl dataMan)
            : base(cmdKey, dataMan)
        {
            this.units = units;
            this.range = range;
        }

        //変数表示値変換
        protected override string ConvertToViewData(int val)
        {
            string outString = "";
            try
            {
                // Example: units 100, range 50, val 7 and decimalPlaces 1 give res 2, dval 14,
                // then 14 / 10 = 1.4, shown as "1.4".
                double res = (double)units / (double)range;
                double dval = val * res;

                double n = System.Math.Pow(10, decimalPlaces);
                // Floor for positive values and Ceiling otherwise truncates toward zero, so 1.67
                // becomes 1 and -1.67 becomes -1.
                if (val > 0)
                {
                    dval = System.Math.Floor(dval) / n;
                }
                else
                {
                    dval = System.Math.Ceiling(dval) / n;
                }

                if (format.Equals(""))
                {
                    outString = dval.ToString("F" + decimalPlaces.ToString());
                }
                else
                {
                    outString = dval.ToString(format);
                }
            }
            catch
            {
                //エラー
                SetLastError(2562);
            }
            return outString;
        }

        //エラーコード
        private int GetLastError(int errorCode)
        {
            return errorCode + 402653184 + 9633792;
        }
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
