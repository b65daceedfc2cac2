/*
 * Lets the monitor view reread its units, range and decimal places from the command data manager
 * before each base update. Each of the three keys is optional: an empty key keeps the value from
 * construction or from an earlier update. A failed read stops the update with the data manager's
 * error, and the base update is then skipped.
 */
using System;
using System.Windows.Forms;
using MEXE02CommonLib;

namespace VT1Lib //標準の単位を変更したバージョン
{
    /// <summary>
    /// 単位、レンジ、小数点を可変にした監視画面・ロジック
    /// </summary>
    public class ExVariableMonitorViewLogicImpl : VariableMonitorViewLogic
    {
        /// <summary>単位を管理するCommandDataManager名</summary>
        protected readonly string unitsCmdKey;
        /// <summary>レンジを管理するCommandDataManager名</summary>
        protected readonly string rangeCmdKey;
        /// <summary>小数点を管理するCommandDataManager名</summary>
        protected readonly string decimalCmdKey;

        public ExVariableMonitorViewLogicImpl(string unitsCmdKey, string rangeCmdKey, string decimalCmdKey, int units,
                                              int range, string commandky, CmdDataManagerImpl dataMan)
            : base(units, range, commandky, dataMan)
        {
            this.unitsCmdKey = unitsCmdKey;
            this.rangeCmdKey = rangeCmdKey;
            this.decimalCmdKey = decimalCmdKey;
        }

        public override bool Update(object ctrl)
        {
            lastError = 0;
            //単位の取得
            if (!unitsCmdKey.Equals(""))
            {
                int ut = dataMan.GetValue(unitsCmdKey);
                // GetValue reports failure only through LastError, so the check follows every
                // read. Values read before a failing key keep their new values. For example, units
                // is already updated when the range read fails.
                if (dataMan.LastError != 0)
                {
                    lastError = dataMan.LastError;
                    return false;
                }
                this.units = ut;
            }
            if (!rangeCmdKey.Equals(""))
            {
                //レンジの取得
                int reange = dataMan.GetValue(rangeCmdKey);
                if (dataMan.LastError != 0)
                {
                    lastError = dataMan.LastError;
                    return false;
                }
                this.range = reange;
            }
            //小数点の取得
            if (!decimalCmdKey.Equals(""))
            {
                int deci = dataMan.GetValue(decimalCmdKey);
                if (dataMan.LastError != 0)
                {
                    lastError = dataMan.LastError;
                    return false;
                }

                // The format is emptied only when the count really changes, so rereading the same
                // value (2, then 2 again) keeps the current format string.
                if (this.decimalPlaces != deci)
                {
                    this.decimalPlaces = deci;
                    this.format = "";
                }
            }

            // This runs only after every configured key was read without error, and its result
            // becomes the method's result.
            return base.Update(ctrl);
        }

        /// <summary>
        /// This shifts a local code into this class's range: 0x18000000 + 0x510000 + 0x120 gives
        /// 0x18510120.
        /// </summary>
        private int GetLastError(int errorCode)
        {
            return errorCode + 0x18000000 + 0x510000;
        }

        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }
    }
}
