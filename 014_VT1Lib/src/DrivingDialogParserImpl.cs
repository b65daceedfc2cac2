/*
 * Builds a DrivingDialog from an XML element and stores it in the document under the element's
 * keyname, then passes the element to the base parser, where a viewwaitparam child supplies four
 * integers to the dialog. SetDocument must run before Parse, because Parse uses doc both to
 * register the object and to build its ParserUtil. Error codes from this class are offset into its
 * own range, so 0x122 is stored as 0x18450122.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
    public class DrivingDialogParserImpl : Parser2Impl, IDocumentSetter
    {
        protected IDocument doc;

        public DrivingDialogParserImpl()
        {
            // view wait param
            this.parseElementTable.Add("viewwaitparam", new ParseElement(ParseViewWaitParam));
        }

        public void SetDocument(IDocument doc)
        {
            this.doc = doc;
            base.xmlRootPath = doc.XmlRootPath;
        }

        public override bool Parse(XmlElement element)
        {
            lastError = 0;

            string keyname = element.GetAttribute("keyname");
            if (keyname.Equals(""))
            {
                SetLastError(0x122);
                return false;
            }
            // The dialog is created before the base parser runs, so ParseViewWaitParam can cast
            // synthesisObject to DrivingDialog.
            this.synthesisObject = new DrivingDialog();
            // IDocumentにAdd
            if (!doc.SetProperty(keyname, synthesisObject))
            {
                // A failed SetProperty passes the document's own error code up unchanged rather
                // than offsetting it.
                lastError = ((ILastError)doc).LastError;
                return false;
            }

            this.util = new ParserUtil(doc);

            return base.Parse(element);
        }

        
        public override object GetParseSynsesisObject()
        {
            return this.synthesisObject;
        }

        /// <summary>
        /// All four attributes are required and must parse as int. An empty, non-numeric or
        /// out-of-range value such as cycle="abc" gives 0x18450122 and false. Otherwise the result
        /// of SetViewWaitParameter is returned as is.
        /// </summary>
        protected virtual bool ParseViewWaitParam(XmlElement element)
        {
            string cycle = element.GetAttribute("cycle");
            string cnt = element.GetAttribute("cnt");
            string margin = element.GetAttribute("margin");
            string maxcnt = element.GetAttribute("maxcnt");

            if (cycle.Equals("") || cnt.Equals("") || maxcnt.Equals("") || margin.Equals(""))
            {
                SetLastError(0x122);
                return false;
            }
            else
            {
                try
                {
                    int cycleInt = int.Parse(cycle);
                    int cntInt = int.Parse(cnt);
                    int marginInt = int.Parse(margin);
                    int maxcntInt = int.Parse(maxcnt);

                    return ((DrivingDialog)this.synthesisObject).SetViewWaitParameter(cycleInt, cntInt, marginInt, maxcntInt);
                }
                catch
                {
                    SetLastError(0x122);
                    return false;
                }
            }
        }


        private int GetLastError(int errorCode)
        {
            return errorCode + (int)0x18000000 + 0x450000;
        }


        #region エラー管理
        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }

        #endregion
    }
}
