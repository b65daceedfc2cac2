/*
 * Builds a CmdWriteLogicV2 for an element that has a keyname attribute, takes the protocol manager
 * from gm's ProtocolManager property, and then passes the element to base.Parse.
 */
using System;
using System.Xml;
using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
    public class CmdWriteLogicV2ParserImpl : VT1ParserImpl
    {
        public CmdWriteLogicV2ParserImpl()
        {
        }
        public override bool Parse(XmlElement element)
        {
            lastError = 0;
            if (element.GetAttribute("keyname").Equals(""))
            {
                SetLastError(290);
                return false;
            }
            IProtocolManager protMan = (IProtocolManager)gm.GetProperty("ProtocolManager");
            // Assigned before base.Parse, so the new write logic is already what
            // GetParseSynsesisObject returns.
            synthesisObject = new CmdWriteLogicV2(protMan);
            util = new VT1ParserUtil(gm);

            return base.Parse(element);
        }
        public override object GetParseSynsesisObject()
        {
            return synthesisObject;
        }
        private int GetLastError(int errorCode) { return errorCode + 0x19980000; }
        private void SetLastError(int errorCode) { lastError = GetLastError(errorCode); }
    }
}
