/*
 * Parser that creates a new RestoreDialog on each Parse call and returns it as the synthesised
 * object for the restore dialog function. SetDocument has to come first, because the ParserUtil is
 * built from the stored document.
 */
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// Builds a RestoreDialog for loadlogic (key "RestoreDialog").
    /// </summary>
    public class RestoreDialogParserImpl : Parser2Impl, IDocumentSetter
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
            synthesisObject = new RestoreDialog();
            util = new ParserUtil(doc);
            return base.Parse(element);
        }

        /// <summary>
        /// Returns the dialog of the latest Parse call, which the base class holds in
        /// synthesisObject.
        /// </summary>
        public override object GetParseSynsesisObject()
        {
            return synthesisObject;
        }
    }
}
