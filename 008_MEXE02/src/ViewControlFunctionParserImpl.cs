/*
 * Parses a "viewcontrolfunc" XML element into a ViewControlFunctionImpl, registers it with the
 * document under its keyname, and ties that keyname to a view manager named by a "ctrldata" child.
 * SetDocument must run before Parse, since Parse reads doc. Parse sets func and keyname before
 * handing off to base.Parse, and ParseCtrlData depends on both. Failures return false and leave a
 * code in lastError.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace MEXE02
{
    public class ViewControlFunctionParserImpl
    : ParserImpl, IDocumentSetter
    {
        protected IDocument doc = null;
        protected ViewControlFunctionImpl func = null;
        protected string keyname = null;

        public ViewControlFunctionParserImpl()
        {
            // Maps the "ctrldata" tag to ParseCtrlData in the inherited parseElementTable.
            parseElementTable.Add(
                "ctrldata",
                new ParseElement(
                    this.ParseCtrlData));
        }

		// IDocumentSetter
        public void SetDocument(IDocument doc)
        {
            this.doc = doc;
            this.xmlRootPath = doc.XmlRootPath;
        }

		// ParserImpl
        public override bool Parse(XmlElement element)
        {
            // outermost tag name
            if (element.Name != "viewcontrolfunc")
            {
                this.SetLastError(
                   (int)MEXE02CommonLib.ErrorCode.ROOT_XML_ILLEGAL_TAG);
                return (false);
            }
            // KeyName
            this.keyname = element.GetAttribute(
                "keyname");
            // GetAttribute yields an empty string for a missing attribute, so an absent keyname
            // and an empty one are both rejected.
            if (this.keyname.Equals(""))
            {
                this.SetLastError(
                    (int)MEXE02CommonLib.ErrorCode.ROOT_XML_ILLEGAL_DEFINITION);
                return (false);
            }
            this.func = new ViewControlFunctionImpl(this.doc);
            // A false result from AddFunction is reported as a duplicate section.
            bool ret = this.doc.AddFunction(this.keyname,
                (IFunction)this.func);
            if (ret == false)
            {
                this.SetLastError(
                    (int)MEXE02CommonLib.ErrorCode.ROOT_XML_DEPLICATE_SECTION);
                return (ret);
            }
            this.util = new ParserUtil(this.doc);
            // United parse
            ret = base.Parse(element);
            return (ret);
        }

		/// <summary>
        /// ParseCtrlData element
        /// </summary>
        /// <param name="element">object element</param>
        /// <returns>analytic result</returns>
        protected virtual bool ParseCtrlData(XmlElement element)
        {
            // ClientWindowManagerName
            string viewmanname = element.GetAttribute(
                "viewmanname");
            if (viewmanname.Equals(""))
            {
                this.SetLastError(
                    (int)MEXE02CommonLib.ErrorCode.ROOT_XML_ILLEGAL_DEFINITION);
                return (false);
            }
            this.func.ViewManagerName = viewmanname;
            // Expects the document to expose a ClientWindowManager property; the view manager name
            // and this function's keyname are registered there as a pair.
            ClientWindowManager vman = (ClientWindowManager)doc.GetProperty(
                "ClientWindowManager");
            bool ret = vman.AddViewFuncKeyName(
                viewmanname, keyname);
            if (ret == false)
            {
                // The manager's code is copied as-is, without this class's library and class
                // offsets.
                this.lastError = vman.LastError;
                return (ret);
            }
			return (true);
        }

		/// <summary>
		/// The final code is errorCode plus the MEXE02_EXE library code plus this class's code, so
		/// one ErrorCode value yields a different lastError in each class.
		/// </summary>
		private int GetLastError(int errorCode)
        {
            return (errorCode +
                (int)LibraryCode.MEXE02_EXE +
                (int)ClassCode.VIEWCONTROLFUNCTIONPARSERIMPL);
        }

        private void SetLastError(int errorCode)
        {
            this.lastError = this.GetLastError(errorCode);
        }
    }
}
