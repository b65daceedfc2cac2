/*
 * Derives from WarningLogicImpl, passing the protocol manager to the base, and adds only private
 * helpers that combine local error codes with this class's own fields.
 */
using VTCommonLib;
using MEXE02CommonLib;

namespace VT1Lib
{
    public class WarningLogicV2Impl : WarningLogicImpl
    {
        public WarningLogicV2Impl(IProtocolManager protMan)
            : base(protMan)
        {

        }

        // ローカルエラーコード取得メソッド
        private int GetLastError(int errorCode)
        {
            // Local code 1 becomes 0x1A130001.
            int fixErrorCode = errorCode + (6 << 26)
                                        + (531 << 16);
            return fixErrorCode;
        }

        // ローカルエラーコード取得メソッド
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
