/*
 * Rejects an element without a keyname attribute with 290, then clears lastError, installs a new
 * Mx2aFileLogicImpl and a ParserUtil bound to the application, and lets the base parser read the
 * element. SetApplication must be called first, since both it and Parse read app.
 */
using MEXE02CommonLib;
using System;
using System.Xml;

namespace VT1Lib
{
    public class AppMx2aFileLogicParserImpl : Mx2FileLogicParserImpl, IApplicationSetter
    {
        protected IApplication app;

        public void SetApplication(IApplication appMan)
        {
            this.app = appMan;
            this.xmlRootPath = app.XmlRootPath;
        }

        public override bool Parse(XmlElement element)
        {
            if (element.GetAttribute("keyname").Equals(""))
            {
                SetLastError(290);
                return false;
            }

            this.lastError = 0;
            this.mx2FileLgc = new Mx2aFileLogicImpl();
            this.util = new ParserUtil(this.app);
            return base.Parse(element);
        }

        private int GetLastError(int errorCode)
        {
            return errorCode + 0x18000000 + 0x026F0000;
        }
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
