/*
 * Reads three manager-name attributes and builds an UpdateViewSubFunctionImpl from them before
 * parsing continues in the base. SetDocument must be called first, because both the constructor
 * and ParserUtil use the stored document.
 */
using System;
using System.Xml;
using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
    public class UpdateViewSubFunctionParserImpl : Parser2Impl, IDocumentSetter
    {
        protected IDocument doc;

        #region IDocumentSetter メンバ

        public void SetDocument(IDocument doc)
        {
            this.doc = doc;
            this.xmlRootPath = doc.XmlRootPath;
        }

        #endregion

        #region Parse メンバ

        public override bool Parse(XmlElement element)
        {
            lastError = 0;

            // GetAttribute returns an empty string when an attribute is absent, and the defaults
            // below handle that case.
            string axisbankman = element.GetAttribute("axisbankman");
            string colshowman = element.GetAttribute("colshowman");
            string colshowDispman = element.GetAttribute("colshowdispman");

            // A missing or empty attribute falls back to a default name; for example, with no
            // colshowman the lookup uses "ColumnsShowManager".
            string axisBankName = (axisbankman.Equals("") ? "AxisBankInfoManager" : axisbankman);
            string colShowName = (colshowman.Equals("") ? "ColumnsShowManager" : colshowman);
            string colShowDispName = (colshowDispman.Equals("") ? "ColumnsShowDisplayInfoManager" : colshowDispman);

            try
            {
                this.synthesisObject = new UpdateViewSubFunctionImpl(doc, axisBankName, colShowName, colShowDispName);
            }
            catch (NullReferenceException)
            {
                // The constructor's exception means at least one manager name was not found in the
                // document, so error 256 is recorded and base parsing is skipped.
                SetLastError(256);
                return false;
            }

            util = new ParserUtil(doc);
            return base.Parse(element);
        }

        #endregion

        #region 共通メソッド
        public override object GetParseSynsesisObject()
        {
            return synthesisObject;
        }
        #endregion

        #region LastError関連

        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }

        private int GetLastError(int errorCode)
        {
            // For example, 256 becomes 256 + 402653184 + 64618496 = 467271936.
            return (errorCode + 402653184 + 64618496);
        }

        #endregion
    }
}
