/*
 * Reads the keyname, dataman and listchecked attributes, looks up the export data manager in the
 * document and creates an ExportListViewLogicImpl for it before base.Parse runs. SetDocument must
 * be called first, since both the lookup and the root path come from the document.
 */
using System;
using System.Xml;
using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
    public class ExportListViewLogicParserImpl : Parser2Impl, IDocumentSetter
    {
        protected IDocument doc;

        protected MonitorInformationExportDataManager dataMan;
        protected string registryKey = "";

        public ExportListViewLogicParserImpl()
        {
        }

        public void SetDocument(IDocument doc)
        {
            this.doc = doc;
            this.xmlRootPath = doc.XmlRootPath;
        }

        public override bool Parse(XmlElement element)
        {
            this.lastError = 0;
            string keyname = element.GetAttribute("keyname");
            string dataman = element.GetAttribute("dataman");
            string checkFlg = element.GetAttribute("listchecked");
            bool list = false;

            // keyname and dataman are required; listchecked is optional.
            if (keyname.Equals("") || dataman.Equals(""))
            {
                SetLastError(ErrorLevel.ERROR_LV_16);
                return false;
            }

            // Only the exact lowercase string "true" turns checking on; "True", "1" or an empty
            // value leave it off.
            if (checkFlg == "true")
            {
                list = true;
            }

            this.dataMan = (MonitorInformationExportDataManager)doc.GetProperty(dataman);

            this.synthesisObject = new ExportListViewLogicImpl(dataMan, list);

            this.util = new ParserUtil(doc);
            return base.Parse(element);
        }

        public override object GetParseSynsesisObject()
        {
            return this.synthesisObject;
        }

        #region "Error管理"
        private int GetLastError(int errorCode)
        {
            // e.g. code 1 gives 0x58120001.
            int level = 0x58000000;

            return (errorCode + level + 0x120000);
        }

        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }
        #endregion
    }
}
