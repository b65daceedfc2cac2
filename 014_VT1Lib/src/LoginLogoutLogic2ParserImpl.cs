/*
 * Builds a LoginLogoutLogic2 from XML. Parse creates the logic object with the shared
 * ProtocolManager before base.Parse runs. The handler registered for "logincommandlist" passes
 * that element's pipe-separated commandkylist attribute to the logic object. Errors raised by this
 * parser carry the prefix 0x19650000 added to the code.
 */
using System;

using System.Xml;

using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// LoginLogoutLogic2ParserImplの概要の説明です。
    /// </summary>
    public class LoginLogoutLogic2ParserImpl : VT1ParserImpl
    {
        public LoginLogoutLogic2ParserImpl()
        {
            parseElementTable.Add("logincommandlist", new ParseElement(ParseLoginCommandList));
        }
        public override bool Parse(XmlElement element)
        {
            lastError = 0;
            IProtocolManager protMan = (IProtocolManager)gm.GetProperty("ProtocolManager");
            // The object is created before base.Parse because the element handler casts
            // synthesisObject to LoginLogoutLogic2.
            synthesisObject = new LoginLogoutLogic2(protMan);
            util = new VT1ParserUtil(gm);
            return base.Parse(element);
        }
        public override object GetParseSynsesisObject()
        {
            return synthesisObject;
        }
        protected virtual bool ParseLoginCommandList(XmlElement element)
        {
            try
            {
                string lcl = element.GetAttribute("commandkylist");
                // A missing attribute reads as empty and fails with 290; any exception during the
                // cast or assignment is turned into the same code.
                if (lcl.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }
                ((LoginLogoutLogic2)synthesisObject).LoginCommandList = lcl;
                return true;
            }
            catch
            {
                SetLastError(290);
                return false;
            }
        }
        private int GetLastError(int errorCode)
        {
            int LastError = errorCode;

            LastError += (((6) << 26) | ((22) << 20) | (5 << 16));
            return LastError;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
            return;
        }

    }
}
