/*
 * Parses a "windowmenupopupfunc" XML element. It checks the tag, reads a required keyname, creates
 * a WindowMenuPopupFunctionImpl, registers it with the application under that key, and then hands
 * the element to the base parser. SetApplication must be called first, since Parse reads app. The
 * constructor adds no child-element handlers.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace MEXE02
{
	public class WindowMenuPopupFunctionParserImpl
        : ParserImpl, IApplicationSetter
    {
        protected IApplication app = null;
        protected WindowMenuPopupFunctionImpl func = null;

        public WindowMenuPopupFunctionParserImpl()
        {
        }

        //  IApplicationSetter
        public void SetApplication(IApplication appMan)
        {
            this.app = appMan;
            this.xmlRootPath = app.XmlRootPath;
        }

        //  ParserImpl
        public override bool Parse(XmlElement element)
        {
            // outermost tag name
            if (element.Name != "windowmenupopupfunc")
            {
                this.SetLastError(
                   (int)MEXE02CommonLib.ErrorCode.ROOT_XML_ILLEGAL_TAG);
                return (false);
            }

            // KeyName
            string Keyname = element.GetAttribute(
                "keyname");
            // A missing keyname and an empty one both read as an empty string and are rejected
            // before any function is created.
            if (Keyname.Equals(""))
            {
                this.SetLastError(
                   (int)MEXE02CommonLib.ErrorCode.ROOT_XML_ILLEGAL_DEFINITION);
                return (false);
            }
            // The constructor already sets MdiList on the menu item, so that change happens even
            // when registration below fails as a duplicate.
            this.func = new WindowMenuPopupFunctionImpl(app);
            bool ret = app.AddFunction(Keyname, (IFunction)this.func);
            if (ret == false)
            {
                this.SetLastError(
                    (int)MEXE02CommonLib.ErrorCode.ROOT_XML_DEPLICATE_SECTION);
                return (ret);
            }
            util = new ParserUtil(this.app);
            // United parse
            ret = base.Parse(element);
            return (ret);
        }

		private int GetLastError(int errorCode)
        {
            return (errorCode +
                (int)LibraryCode.MEXE02_EXE +
                (int)ClassCode.WINDOWMENUPOPUPFUNCTIONPARSERIMPL);
        }

        private void SetLastError(int errorCode)
        {
            this.lastError = this.GetLastError(errorCode);
        }
	}
}
