/*
 * Reads a config element that must carry non-empty keyname and dataman attributes. It looks up the
 * dataman name as an application property, wraps that data manager in an ExportListViewLogicImpl,
 * and then runs the base Parser2Impl parse. SetApplication must come before Parse, which calls
 * app.GetProperty.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using MEXE02CommonLib;

namespace WaveLib
{
    public class ExportListViewLogicParserImpl : Parser2Impl, IApplicationSetter
    {


        protected string registryKey = "";

        protected WaveFavoriteImportExportDataManager dataMan;

        protected IApplication app;

        public ExportListViewLogicParserImpl()
        {
        }

        public void SetApplication(IApplication app)
        {
            this.app = app;
            this.xmlRootPath = app.XmlRootPath;
        }

        public override bool Parse(XmlElement element)
        {
            this.lastError = 0;
            var str1 = element.GetAttribute("keyname");
            var str2 = element.GetAttribute("dataman");
            // GetAttribute returns empty for a missing attribute, so either one being absent stops
            // the parse with 290 + 268435456 + 14155776 = 282591522.
            if (str1.Equals("") || str2.Equals(""))
            {
                this.SetLastError(290);
                return false;
            }
            // The hard cast throws if the named property holds another type. The logic object and
            // util are both set before base.Parse runs.
            this.dataMan = (WaveFavoriteImportExportDataManager)this.app.GetProperty(str2);
            this.synthesisObject = new ExportListViewLogicImpl(this.dataMan);
            this.util = new ParserUtil(this.app);
            return base.Parse(element);
        }

        public override object GetParseSynsesisObject()
        {
            return this.synthesisObject;
        }

        private int GetLastError(int errorCode)
        {
            return errorCode + 268435456 + 14155776;
        }

        private void SetLastError(int errorCode)
        {
            this.lastError = this.GetLastError(errorCode);
        }
    }
}
