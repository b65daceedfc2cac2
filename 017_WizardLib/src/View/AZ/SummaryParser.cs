/*
 * Creates a Summary scene on the document held by the WizardBaseParser base, then passes the
 * element on to the base parse. Unlike the function parser, it reads no keyname and registers
 * nothing itself.
 */
using System.Xml;
using MEXE02CommonLib;
using MEXE02CommonLib.STD;

namespace WizardLib.View.AZ
{
    public class SummaryParser : WizardBaseParser
    {
        public SummaryParser()
        {
        }

        public override bool Parse(XmlElement element)
        {
            this.synthesisObject = new Summary(this.doc);
            this.util = new ParserUtil(this.doc);
            return base.Parse(element);
        }

        public override object GetParseSynsesisObject()
        {
            return this.synthesisObject;
        }

        private static int GetLastError(int errorCode)
        {
            // For example, code 1 gives 0x48180001.
            return errorCode + (int)LibraryCode.WIZARDLIB_DLL + (int)ClassCode.SUMMARYPARSER;
        }

        private void SetLastError(int errorCode)
        {
            this.lastError = WizardLib.View.AZ.SummaryParser.GetLastError(errorCode);
        }
    }
}
