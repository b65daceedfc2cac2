using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// Grid monitor whose number of shown digits is read from a second command (gridmondigits):
    /// the format is baseformat followed by that count, e.g. "X" and 4 give "X4". What a count
    /// of 0 shows is chosen by zerodigits.
    /// </summary>
    public class GridMonitorDigitsViewLogicImpl : GridMonitorViewLogicImpl
    {
        /// <summary>
        /// Text for a digit count of 0: the value in baseformat alone, an empty cell, or "-".
        /// </summary>
        public enum ZeroDigitsStr
        {
            Value,
            Blank,
            Hyphen,
        }

        protected string digitsCmdKey;
        protected string baseFormat;
        protected ZeroDigitsStr zeroDigitsStr = ZeroDigitsStr.Value;

        public GridMonitorDigitsViewLogicImpl(string cmdKey, string digitsCmdKey, string baseFormat,
            CmdDataManagerImpl dataMan, int row, int col)
            : base(cmdKey, dataMan, row, col)
        {
            this.digitsCmdKey = digitsCmdKey;
            this.baseFormat = baseFormat;
        }

        public void SetZeroDigitsStr(ZeroDigitsStr zeroDigitsStr)
        {
            this.zeroDigitsStr = zeroDigitsStr;
        }

        public override bool Update(object ctrl)
        {
            lastError = 0;
            int digits = dataMan.GetValue(digitsCmdKey);
            if (dataMan.LastError != 0)
            {
                lastError = dataMan.LastError;
                return false;
            }
            if (digits <= 0 && zeroDigitsStr != ZeroDigitsStr.Value)
            {
                if (ctrl is IGridView)
                {
                    return ((IGridView)ctrl).SetTextMatrix(row, col, zeroDigitsStr == ZeroDigitsStr.Hyphen ? "-" : "");
                }
                return true;
            }
            format = digits > 0 ? baseFormat + digits.ToString() : baseFormat;
            return base.Update(ctrl);
        }
    }
}
