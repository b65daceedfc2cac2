/*
 * Creates a CmdWriteLogic2V2 bound to gm's ProtocolManager property for an element that has a
 * keyname attribute, then passes the element to base.Parse.
 */
using System;
using System.Xml;
using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
    public class CmdWriteLogic2V2ParserImpl : VT1ParserImpl
    {
        public CmdWriteLogic2V2ParserImpl()
        {
        }
        public override bool Parse(XmlElement element)
        {
            lastError = 0;
            // Only the presence of keyname is checked here; if it is missing, 290 is recorded with
            // the 0x19960000 offset.
            if (element.GetAttribute("keyname").Equals(""))
            {
                SetLastError(290);
                return false;
            }
            IProtocolManager protMan = (IProtocolManager)gm.GetProperty("ProtocolManager");
            synthesisObject = new CmdWriteLogic2V2(protMan);
            util = new VT1ParserUtil(gm);

            return base.Parse(element);
        }
        public override object GetParseSynsesisObject()
        {
            return synthesisObject;
        }
        private int GetLastError(int errorCode) { return errorCode + 0x19960000; }
        private void SetLastError(int errorCode) { lastError = GetLastError(errorCode); }
    }
}
