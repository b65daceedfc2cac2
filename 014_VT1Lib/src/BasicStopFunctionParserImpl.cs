/*
 * Parses a stop-function XML element. It checks the keyname and dataman attributes and builds a
 * BasicStopFunctionImpl on the named data manager from the document. It then lets Parser2Impl
 * handle the element and finally runs CheckSetLogic, so a missing communication logic fails the
 * parse. SetDocument must be called before Parse, because Parse reads doc.
 */
using System;
using System.Xml;

using MEXE02CommonLib;

namespace VT1Lib
{
    #region class BasicStopFunctionParserImpl
    public class BasicStopFunctionParserImpl : Parser2Impl, IDocumentSetter
    {
        #region member variable
        protected IDocument		doc;
        #endregion

        #region Constructor
        public BasicStopFunctionParserImpl()
        {
        }
        #endregion

        #region IDocumentSetter メンバ
        /// <summary>
        /// ドキュメントを設定する
        /// </summary>
        public void SetDocument(IDocument doc)
        {
            // Also copies the document's XML root path into the inherited xmlRootPath.
            this.doc = doc;
            this.xmlRootPath = doc.XmlRootPath;
        }
        #endregion


        public override bool Parse(XmlElement element)
        {
            string objName = element.GetAttribute("keyname");        // オブジェクトの名前
            string dataManName = element.GetAttribute("dataman");

            // 必須項目のチェック
            if (objName.Equals("") || dataManName.Equals(""))
            {
                // GetAttribute returns an empty string for a missing attribute, so either one
                // being absent fails with local error 290 before anything is built.
                SetLastError(290);
                return false;
            }
            lastError = 0;

            // Looked up by name and cast directly; a missing property gives the function a null
            // data manager.
            BasicDataManager buf_dataMan = (BasicDataManager)doc.GetProperty(dataManName);
            this.synthesisObject = new BasicStopFunctionImpl(buf_dataMan);

            // Both the utility and the synthesis object are set before base.Parse runs.
            util = new ParserUtil(doc);

            bool bRet = base.Parse(element);
            if (bRet)
            {
                // The logic check runs only after the base parse succeeds, and its error then
                // becomes this parser's error.
                bRet = ((IFunction)synthesisObject).CheckSetLogic();
                if (!bRet)
                {
                    lastError = ((IFunction)synthesisObject).LastError;
                }

            }
            return bRet;
        }


        #region IParser メンバ
        public override object GetParseSynsesisObject()
        {
            return synthesisObject;
        }

        #endregion

        #region エラーコードの取得、設定
        /// <summary>
        /// エラーコードの取得
        /// </summary>
        /// <param name="errorCode"></param>
        /// <returns></returns>
        private int GetLastError(int errorCode)
        {
            // Moves a local code into this class's range; for example, 290 becomes 290 + 402653184
            // + 589824.
            return (errorCode + 402653184 + 589824);
        }
        /// <summary>
        /// エラーコード設定
        /// </summary>
        /// <param name="errorCode"></param>
        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }
        #endregion
    }
    #endregion
}
