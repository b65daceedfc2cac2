/*
 * Parses the XML element that sets up a history start function. The required dataman attribute
 * names a CmdDataManagerImpl in the document, and a HistoryStartFunctionImpl is built on it before
 * the base parser runs. CheckSetLogic then rejects a setup that gave the function no code logic.
 * SetDocument must be called before Parse.
 */
namespace VT1Lib
{
    using MEXE02CommonLib;
    using System;
    using System.Xml;

    public class HistoryStartFunctionParserImpl : Parser2Impl, IDocumentSetter
    {
        protected IDocument doc;

        public HistoryStartFunctionParserImpl()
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
            string attribute = element.GetAttribute("dataman");
            if (attribute.Equals(""))
            {
                SetLastError(290);
                return false;
            }
            CmdDataManagerImpl man = (CmdDataManagerImpl)this.doc.GetProperty(attribute);
            this.synthesisObject = new HistoryStartFunctionImpl(man);
            util = new ParserUtil(doc);
            bool res = base.Parse(element);
            if (res)
            {
                // On failure the function's error is copied, which is its local code 800 offset by
                // its own GetLastError.
                res = ((IFunction)this.synthesisObject).CheckSetLogic();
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
            return (errorCode + 402653184 + 48496640);
        }
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
