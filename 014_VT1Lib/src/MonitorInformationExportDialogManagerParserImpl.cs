/*
 * Builds the export dialog's view manager from one XML element. ParseCreateViewMan asks ParserUtil
 * for the resource manager and the two data managers named by the element, then constructs the
 * dialog manager under keyname. It gives that manager the document and registers it in the
 * document as a property. GetParseSynsesisObject hands the same object back.
 */
using System;
using MEXE02CommonLib;
using System.Xml;
using System.Windows.Forms;

namespace VT1Lib
{
    public class MonitorInformationExportDialogManagerParserImpl : ViewManagerParserImpl
    {
        protected MonitorInformationExportDialogManagerImpl viewMan;
        protected string viewManName = "";

        public MonitorInformationExportDialogManagerParserImpl()
            : base()
        {
        }

        public override object GetParseSynsesisObject()
        {
            // Holds null until ParseCreateViewMan has succeeded.
            return viewMan;
        }

        protected override bool ParseCreateViewMan(XmlElement element)
        {
            IViewManager outMan = null;
            Object outResMan = null;
            Object outData = null;
            Object outDataUpdate = null;

            // Any failure copies the helper's LastError. Each out object must have the type it is
            // cast to below, or the constructor call throws InvalidCastException.
            if (!util.GetViewObj(element,out outMan, out outResMan, out outData, out outDataUpdate))
            {
                lastError = util.LastError;
                return false;
            }
            viewMan = new MonitorInformationExportDialogManagerImpl(keyname, (ResourceManager)outResMan, (MonitorInformationExportDialogDataManager)outData,
                                                                    (MonitorInformationExportDataManager)outDataUpdate);
            viewMan.SetDocument(doc);

            // Registration makes the dialog manager reachable by keyname. A refusal from the
            // document returns false with the document's LastError.
            if (!doc.SetProperty(keyname, viewMan))
            {
                lastError = doc.LastError;
                return false;
            }
            return true;
        }

        int GetLastError(int errorCode)
        {
            // Moves a local code into this parser's code space, e.g. 1 becomes 0x58000000 +
            // 0xA0000 + 1 = 0x580A0001.
            return errorCode + 0x58000000 + 0xA0000;
        }

        void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
