/*
 * Clears lastError, installs a new Mx2bFileLogicImpl and a ParserUtil bound to the application,
 * and hands the element to the base parser; unlike the Mx2a parser it does not require a keyname
 * attribute. SetApplication must come first.
 */
using MEXE02CommonLib;
using System.Xml;

namespace VT1Lib
{
    public class AppMx2bFileLogicParserImpl : Mx2FileLogicParserImpl, IApplicationSetter
    {
        protected IApplication app;

        public void SetApplication(IApplication appMan)
        {
            this.app = appMan;
            this.xmlRootPath = app.XmlRootPath;
        }

        public override bool Parse(XmlElement element)
        {
            this.lastError = 0;
            this.mx2FileLgc = new Mx2bFileLogicImpl();
            this.util = new ParserUtil(this.app);
            return base.Parse(element);
        }

        private int GetLastError(int errorCode)
        {
            return errorCode + 0x18000000 + 0x03B70000;
        }
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
