/*
 * Runs the base history start function, then moves the named tab control off a tab whose axis is
 * not a target. DoFunction clears lastError, calls the base DoFunction and stops on failure.
 * Otherwise UpdateCurrentTab finds the tab control through SearchControlParent, starting from the
 * given control. If the selected tab's index maps to false in the target-axis list, it selects the
 * default tab index given at construction.
 */
using System.Collections.Generic;
using System.Windows.Forms;


namespace VT1Lib
{
    public class MonitorHistoryStartFunction2Impl : MonitorHistoryStartFunctionImpl,
                                                    MEXE02CommonLib.IFunctionPrm
    {
        /// <summary>
        /// Read in the constructor from the document property named "AxisBankInfoManager"; it is
        /// null if that property is not an AxisBankInfoManagerImpl.
        /// </summary>
        AxisBankInfoManagerImpl axisBankMan;

        int defaultIndex = 0;

        private string tabControlName = "";

        public MonitorHistoryStartFunction2Impl(MEXE02CommonLib.IDocument doc, CmdDataManagerImpl dataMan, string tabName, int defTabIndex)
            :base(dataMan)
        {
            defaultIndex = defTabIndex;
            tabControlName = tabName;
            // 軸情報本体を取得
            axisBankMan = doc.GetProperty("AxisBankInfoManager") as AxisBankInfoManagerImpl;
        }

        protected virtual bool UpdateCurrentTab(Control ctrl)
        {
            bool result = true;
            try
            {
                
                List<bool> axArray = axisBankMan.GetTargetAxis();

                MEXE02CommonLib.ControlOperationUtil op_util = new MEXE02CommonLib.ControlOperationUtil();

                TabControl tabCtrl = op_util.SearchControlParent(ctrl, tabControlName) as TabControl;

                int currentTabIndex = tabCtrl.SelectedIndex;
                // The selected tab index is used directly as the axis index, e.g. tab 2 checks
                // axis 2.
                if(axArray[currentTabIndex] == false)
                {
                    tabCtrl.SelectedIndex = defaultIndex;
                }

            }
            catch
            {
                // A tab control that is not found, an index outside the axis list or any other
                // exception is reported as a tab page error and returns false.
                SetLastError((int)EnumMyLastError.ESLAST_ERROR_TABPAGEERROR);
                result = false;
            }

            return result;
        }

        public bool DoFunction(Control ctl)
        {
            lastError = 0;

            if (!base.DoFunction())
            {
                return false;
            }

            // The tab is checked only after the base function succeeds.
            return UpdateCurrentTab(ctl);
        }

        #region "エラーコード"

        /// <summary>
        /// 上位4ビットはDLL、下位28ビットはユーザが定義する
        /// </summary>
        private void SetLastError(int errorCode)
        {
            lastError = 468451328 + errorCode;
        }

        #endregion
    }
}
