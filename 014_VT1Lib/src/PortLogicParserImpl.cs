/*
 * Parser that creates a fresh PortLogic on each Parse call and returns it as the synthesised
 * object. SetDocument must run before Parse, because both the PortLogic and the ParserUtil are
 * built from the stored document.
 */
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// Builds a PortLogic on the document for loadlogic.
    /// </summary>
    public class PortLogicParserImpl : ParserImpl, IDocumentSetter
    {
        protected IDocument doc;
        protected PortLogic portLogic;

        public void SetDocument(IDocument doc)
        {
            this.doc = doc;
            xmlRootPath = doc.XmlRootPath;
        }

        public override bool Parse(XmlElement element)
        {
            lastError = 0;
            portLogic = new PortLogic(doc);
            util = new ParserUtil(doc);
            return base.Parse(element);
        }

        /// <summary>
        /// Returns the PortLogic of the latest Parse call, or null before any call.
        /// </summary>
        public override object GetParseSynsesisObject()
        {
            return portLogic;
        }
    }
}
