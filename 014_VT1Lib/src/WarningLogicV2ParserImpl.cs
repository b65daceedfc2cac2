/*
 * Builds a WarningLogicV2Impl around the protocol manager held in gm. It then sets up a
 * VT1ParserUtil and passes the element to VT1ParserImpl. No handlers are added beyond the
 * inherited ones.
 */
using System.Xml;
using VTCommonLib;
using MEXE02CommonLib;
using System.Reflection;

namespace VT1Lib
{
    public class WarningLogicV2ParserImpl : VT1ParserImpl
    {
        public WarningLogicV2ParserImpl()
        {

        }

        public override bool Parse(XmlElement element)
        {
            lastError = 0;

            // lastError is cleared first, so only errors from this parse remain.
            IProtocolManager protMan = (IProtocolManager)gm.GetProperty("ProtocolManager");
            synthesisObject = new WarningLogicV2Impl(protMan);

            util = new VT1ParserUtil(gm);

            return base.Parse(element);
        }

        public override object GetParseSynsesisObject()
        {
            return synthesisObject;
        }

        private int GetLastError(int errorCode)
        {
            // Local code 1 becomes 0x1A140001.
            int fixErrorCode = errorCode + (6 << 26)
                                        + (532 << 16);
            return fixErrorCode;
        }

        // ローカルエラーコード取得メソッド
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
