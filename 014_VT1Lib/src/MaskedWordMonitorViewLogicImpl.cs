/*
 * Word monitor view logic that applies a bit mask to each value before the base class formats it.
 */
using System;

namespace VT1Lib
{
    /// <summary>
    /// MaskedWordMonitorViewLogicImplの概要の説明です。
    /// </summary>
    class MaskedWordMonitorViewLogicImpl : WordMonitorViewLogic2Impl
    {
        private int maskData;

        public MaskedWordMonitorViewLogicImpl(string cmdKey, int wordNo, int maskData, CmdDataManagerImpl dataMan)
            : base(cmdKey, wordNo, dataMan)
        {
            this.maskData = maskData;
        }

        protected override string ConvertToViewData(int val)
        {
            // Masking happens first: val 0x1234 with mask 0x00FF becomes 0x0034.
            val &= maskData;
            if (format.Equals(""))
            {
                // An empty format is replaced in the shared field, so every later call also uses
                // "X4"; 0x0034 then shows as "0034".
                format = "X4";
            }

            return base.ConvertToViewData(val);
        }

        private int GetLastError(int errorCode)
        {
            int LastError = errorCode;

            LastError += (((6) << 26) | ((18) << 20) | (2 << 16));
            return LastError;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
            return;
        }

    }
}
