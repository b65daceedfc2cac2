/*
 * Builds a plain LoginLogoutLogic from XML with no extra element handlers: Parse creates the logic
 * with the ProtocolManager from gm and a VT1ParserUtil, then hands the element to base.Parse.
 */
using System.Xml;

using MEXE02CommonLib;

namespace VT1Lib
{
    public class LoginLogoutLogicParserImpl : VT1ParserImpl
    {
        public LoginLogoutLogicParserImpl()
        {
        }
        public override bool Parse(XmlElement element)
        {
            lastError = 0;
            IProtocolManager protMan = (IProtocolManager)gm.GetProperty("ProtocolManager");
            synthesisObject = new LoginLogoutLogic(protMan);
            util = new VT1ParserUtil(gm);
            return base.Parse(element);
        }
        public override object GetParseSynsesisObject()
        {
            return synthesisObject;
        }
        private int GetLastError(int errorCode)
        {
            int LastError = errorCode;

            // Prefix 0x18600000, so code 290 becomes 0x18600122.
            LastError += (((6) << 26) | ((6) << 20));
            return LastError;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
            return;
        }

    }
}
