/*
 * Parses the XML element for the destination-naming I/O update logic into an
 * UpdateIoResourceLogicEx2V2Impl. The keyname, resman and diffresman attributes must be present.
 * Unlike the function parsers, this one registers nothing with the document and leaves the logic
 * in synthesisObject for GetParseSynsesisObject. SetDocument must come first so the logic and the
 * ParserUtil get the document.
 */
using System;
using MEXE02CommonLib;
using System.Xml;

namespace VT1Lib
{
    /// <summary>
    /// IO情報更新ロジック（単軸対応）(V2)(ローカル変数ID2バイト)パーサ実装クラス
    /// </summary>
    public class UpdateIoResourceLogicEx2V2ParserImpl : Parser2Impl, IDocumentSetter
    {
        #region 変数

        /// <summary>
        /// ドキュメント・インスタンス
        /// </summary>
        protected IDocument doc = null;
        #endregion // 変数

        #region インターフェースの実装
        #region IDocumentSetterメンバ

        /// <summary>
        /// ドキュメントのセット
        /// </summary>
        /// <param name="doc">IDocument インターフェース型ドキュメント・インスタンス</param>
        public void SetDocument(IDocument doc)
        {
            this.doc = doc;
            xmlRootPath = doc.XmlRootPath;
        }
        #endregion // IDocumentSetterメンバ

        #region IParserメンバ

        /// <summary>
        /// 解析
        /// </summary>
        /// <param name="element">XML要素</param>
        /// <returns>解析結果 true:成功  false:失敗</returns>
        public override bool Parse(XmlElement element)
        {
            // Reset so that success reports 0 and not an earlier failure.
            lastError = 0;

            // キーネーム取得
            string keyName = element.GetAttribute("keyname");
            string resManName = element.GetAttribute("resman");
            string diffResManName = element.GetAttribute("diffresman");

            // All three attributes are required. GetAttribute yields an empty string when one is
            // missing, so any absent attribute fails with code 290 before anything is created.
            if (keyName.Equals("") || resManName.Equals("") || diffResManName.Equals(""))
            {
                SetLastError(290);	// ERR_XML_ELEMENT_NOT_SPECIFIED
                return false;
            }
            // The logic object and the ParserUtil are both created before base.Parse, which fills
            // the logic's resource entries from the child content.
            synthesisObject = new UpdateIoResourceLogicEx2V2Impl(doc, resManName, diffResManName);util = new ParserUtil(doc);
            // Initialize reads the resource table that the child elements fill in, so it must run
            // after base.Parse. Its result becomes parseResult.
            bool parseResult = base.Parse(element);if (parseResult == true)
            {parseResult = ((UpdateIoResourceLogicEx2V2Impl)synthesisObject).Initialize();
                if (parseResult == false)
                {
                    // On an Initialize failure, the logic's own code (for example 290 for an empty
                    // Id entry) is reported.
                    lastError = ((ILastError)synthesisObject).LastError;
                }
            }
            return parseResult;
        }

        /// <summary>
        /// 解析パラメータ取得
        /// </summary>
        /// <returns>解析結果のオブジェクト</returns>
        public override object GetParseSynsesisObject()
        {
            return synthesisObject;
        }
        #endregion // IParserメンバ
        #endregion // インターフェースの実装

        #region メソッド

        private int GetLastError(int errorCode)
        {
            // Shifts the local code by fixed constants. For example, 290 becomes 290 + 402653184 +
            // 47448064 = 450101248.
            return (errorCode + 402653184 + 47448064);
        }
        
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
        #endregion // メソッド
    }
}
