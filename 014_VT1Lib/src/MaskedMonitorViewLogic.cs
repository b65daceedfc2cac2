using System;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// A monitor that shows a fixed text (the mask, e.g. "----") instead of the value when the
    /// value is above the upper limit (maxlimit/maxmask) or below the lower limit
    /// (minlimit/minmask). Limits are set by VT1ParserMaskedUtil.
    /// </summary>
    public class MaskedMonitorViewLogic : MonitorViewLogic
    {
        /// <summary>
        /// Error-code parts: library-DLL type and the number-format error.
        /// </summary>
        protected const int LOADLOGIC_ERRORCODE = 0x18000000;
        protected const int EC_NUMFORMAT = 2562;

        protected bool isMaxMask = false;
        protected int maxLimit;
        protected string maxMask = "";
        protected bool isMinMask = false;
        protected int minLimit;
        protected string minMask = "";

        public MaskedMonitorViewLogic(string cmdKey, CmdDataManagerImpl dataMan)
            : base(cmdKey, dataMan)
        {
        }

        public void SetMaxMask(int limit, string mask)
        {
            isMaxMask = true;
            maxLimit = limit;
            maxMask = mask;
        }

        public void SetMinMask(int limit, string mask)
        {
            isMinMask = true;
            minLimit = limit;
            minMask = mask;
        }

        /// <summary>
        /// The mask text for a value beyond a limit, or "" when the value is to be shown.
        /// </summary>
        protected string CheckMasked(int val)
        {
            if (isMaxMask && val > maxLimit)
            {
                return maxMask;
            }
            if (isMinMask && val < minLimit)
            {
                return minMask;
            }
            return "";
        }

        protected override string ConvertToViewData(int val)
        {
            string masked = CheckMasked(val);
            if (masked != "")
            {
                return masked;
            }
            return base.ConvertToViewData(val);
        }
    }
}
