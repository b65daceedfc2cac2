/*
 * Creates an AxisBankCmdWriteLogicImpl from an XML element by fetching the ProtocolManager and the
 * axis bank manager named in the axisbankman attribute from gm, then attaching a VT1ParserUtil and
 * handing the element to the base parser.
 */
using MEXE02CommonLib;
using System;
using System.Xml;

namespace VT1Lib
{
    public class AxisBankCmdWriteLogicParserImpl : VT1ParserImpl
    {
        public override bool Parse(XmlElement element)
        {
            lastError = 0;
            string axisBankAttr = element.GetAttribute("axisbankman");

            if (axisBankAttr.Equals(""))
            {
                SetLastError(290);
                return false;
            }

            IProtocolManager prot = gm.GetProperty("ProtocolManager") as IProtocolManager;
            AxisBankInfoManagerImpl axisBankInfo = gm.GetProperty(axisBankAttr) as AxisBankInfoManagerImpl;
            // The as casts turn a missing or wrongly typed property into null, and both cases
            // report the same 290 code as a missing attribute.
            if (prot == null || axisBankInfo == null)
            {
                SetLastError(290);
                return false;
            }

            synthesisObject = new AxisBankCmdWriteLogicImpl(prot, axisBankInfo);
            util = new VT1ParserUtil(gm);
            return base.Parse(element);
        }

        public override Object GetParseSynsesisObject()
        {
            return synthesisObject;
        }

        private int GetLastError(int errorCode)
        {
            return errorCode + 0x18000000 + 0x03630000;
        }

        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }
    }
}
