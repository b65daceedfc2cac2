/*
 * Parses the XML element that sets up a history clear function. It reads the data manager named by
 * the element, builds a HistoryClearFunction2Impl on it, lets the base parser work on it and then
 * asks the function to check its own logic setup. SetDocument must run first, since Parse reads
 * from the stored document.
 */
namespace VT1Lib
{
    using MEXE02CommonLib;
    using System;
    using System.Xml;

    public class HistoryClearFunction2ParserImpl : Parser2Impl, IDocumentSetter
    {
        protected IDocument doc;

        public HistoryClearFunction2ParserImpl()
        {
        }
        public void SetDocument(IDocument doc)
        {
            this.doc = doc;
            xmlRootPath = doc.XmlRootPath;
        }

        public override bool Parse(XmlElement element)
        {
            lastError = 0;
            string manName = element.GetAttribute("keyname");
            string attribute = element.GetAttribute("dataman");
            // GetAttribute returns an empty string for a missing attribute, so an absent or empty
            // keyname or dataman both fail with local code 290.
            if (manName.Equals("") || attribute.Equals(""))
            {
                SetLastError(290);
                return false;
            }
            CmdDataManagerImpl man = (CmdDataManagerImpl)doc.GetProperty(attribute);
            synthesisObject = new HistoryClearFunction2Impl(man);
            util = new ParserUtil(doc);
            bool res = base.Parse(element);
            if (res)
            {
                res = ((IFunction)synthesisObject).CheckSetLogic();
                if (!res)
                {
                    lastError = ((IFunction)synthesisObject).LastError;
                }
            }
            return res;
        }
        public override object GetParseSynsesisObject()
        {
            return synthesisObject;
        }
        private int GetLastError(int errorCode)
        {
            return (errorCode + 402653184 + 49217536);
        }
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
