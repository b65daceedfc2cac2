using System;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// Builds the upload/download choice that the synchro logics show when drive and PC differ
    /// (loadlogic keyname "SynchroSelectDialog").
    /// </summary>
    public class SynchroSelectDialogParserImpl : Parser2Impl, IDocumentSetter
    {
        protected IDocument doc;

        public void SetDocument(IDocument doc)
        {
            this.doc = doc;
            xmlRootPath = doc.XmlRootPath;
        }

        public override bool Parse(XmlElement element)
        {
            lastError = 0;
            synthesisObject = new SynchroSelectDialog();
            util = new ParserUtil(doc);
            return base.Parse(element);
        }

        public override object GetParseSynsesisObject()
        {
            return synthesisObject;
        }
    }
}
