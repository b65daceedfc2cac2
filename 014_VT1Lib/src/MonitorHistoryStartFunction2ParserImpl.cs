/*
 * Creates a MonitorHistoryStartFunction2Impl from an XML element. SetDocument must be called
 * before Parse, because Parse reads the data manager from doc and passes doc to the new function.
 * Parse requires dataman, defaultpageindex and tabcontrolname, and the page index must be an
 * integer. It then runs the base parse and asks the function to check and set its logic. A failure
 * in that last step takes the function's own error code.
 */
using System;
using System.Xml;

namespace VT1Lib
{
    public class MonitorHistoryStartFunction2ParserImpl : MEXE02CommonLib.Parser2Impl,
                                                          MEXE02CommonLib.IDocumentSetter
    {

        protected MEXE02CommonLib.IDocument doc;

        #region IDocumentSetter メンバ

        public void SetDocument(MEXE02CommonLib.IDocument doc)
        {
            this.doc = doc;
            // The XML root path is taken from the same document.
            this.xmlRootPath = doc.XmlRootPath;
        }

        #endregion

        /// <summary>
        /// 初期化を行います
        /// </summary>
        public MonitorHistoryStartFunction2ParserImpl()
        {
        }

        public override bool Parse(XmlElement element)
        {
            lastError = 0;

            string dataManName = element.GetAttribute("dataman");
            string defaultPageIndex = element.GetAttribute("defaultpageindex");
            string tabControlName = element.GetAttribute("tabcontrolname");
            int pageIndex;

            // Any empty attribute, or a page index that is not an integer, e.g. "first", fails
            // with the missing-parameter code.
            if (dataManName.Equals("")
                || defaultPageIndex.Equals("")
                || tabControlName.Equals("")
                || !int.TryParse(defaultPageIndex, out pageIndex))
            {
                SetLastError((int)EnumMyLastError.ESLAST_ERROR_PARAMETER_NONE);
                return false;
            }

            // The cast throws if the property exists but is not a CmdDataManagerImpl.
            CmdDataManagerImpl dataMan = (CmdDataManagerImpl)doc.GetProperty(dataManName);
            // 機能オブジェクトを生成する
            synthesisObject = new MonitorHistoryStartFunction2Impl(doc, dataMan, tabControlName, pageIndex);
            util = new MEXE02CommonLib.ParserUtil(doc);

            // CheckSetLogic runs only when the base parse succeeded.
            bool r = base.Parse(element);
            if (r)
            {
                // 編集ロジックを追加する
                r = ((MEXE02CommonLib.IAddLogic)(MEXE02CommonLib.IFunction)synthesisObject).CheckSetLogic();
                if (!r)
                {
                    lastError = ((MEXE02CommonLib.IFunction)synthesisObject).LastError;
                }
            }
            return r;
        }

        /// <summary>
        /// パーサが生成したインスタンスを返します。
        /// </summary>
        /// <returns>パーサが生成したインスタンス</returns>
        public override object GetParseSynsesisObject()
        {
            return synthesisObject;
        }

        #region "エラーコード生成関数"

        /// <summary>
        /// 上位4ビットはDLL、下位28ビットはユーザが定義する
        /// </summary>
        private int GetLastError(int errorCode)
        {
            // Adds this parser's two fixed offsets to the local code.
            return errorCode + 402653184 + 65732608;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }

        #endregion
    }
}
