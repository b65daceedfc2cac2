/*
 * Parses the XML element for the V2 I/O update logic into an UpdateIoResourceLogicV2Impl, which
 * GetParseSynsesisObject hands out. The keyname, resman and diffresman attributes must all be
 * given. base.Parse reads the child content into the logic's resource entries, and Initialize
 * turns them into settings. SetDocument must come first so the logic and the ParserUtil get the
 * document.
 */
using System;
using MEXE02CommonLib;
using System.Xml;

namespace VT1Lib
{
    /// <summary>
    /// IO情報更新ロジック（単軸対応）(V2)パーサ実装クラス
    /// </summary>
    public class UpdateIoResourceLogicV2ParserImpl : Parser2Impl, IDocumentSetter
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
        /// XML要素を解析し、物理パラメータを機能クラスに登録を行います。
        /// </summary>
        /// <param name="element">XML要素</param>
        /// <returns>true：成功　　false：失敗</returns>
        public override bool Parse(XmlElement element)
        {
            // Reset so that success reports 0 and not a code left from an earlier call.
            lastError = 0;

            // キーネーム取得
            string keyName = element.GetAttribute("keyname");
            string resManName = element.GetAttribute("resman");
            string diffResManName = element.GetAttribute("diffresman");

            // An absent attribute reads as an empty string, so any of the three missing fails with
            // code 290 before anything is created.
            if (keyName.Equals("") || resManName.Equals("") || diffResManName.Equals(""))
            {
                SetLastError(290);	// ERR_XML_ELEMENT_NOT_SPECIFIED
                return false;
            }
            // The logic and util must exist before base.Parse, which fills the logic through them.
            synthesisObject = new UpdateIoResourceLogicV2Impl(doc, resManName, diffResManName);
            util = new ParserUtil(doc);

            // Initialize depends on resource entries parsed from the child elements. It runs only
            // on success, and its result becomes the parse result.
            bool parseResult = base.Parse(element);
            if (parseResult == true)
            {
                parseResult = ((UpdateIoResourceLogicV2Impl)synthesisObject).Initialize();
                if (parseResult == false)
                {
                    // For example, an empty Id entry fails Initialize with the logic's own code,
                    // and that code is reported here.
                    lastError = ((ILastError)synthesisObject).LastError;
                }
            }
            return parseResult;
        }

        /// <summary>
        /// 解析して取得されたオブジェクトを取得します。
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
            // 47185920 = 449839104.
            return (errorCode + 402653184 + 47185920);
        }
        
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
        #endregion // メソッド
    }
}
