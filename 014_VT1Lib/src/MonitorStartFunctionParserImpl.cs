/*
 * Parses the monitor-start element into a MonitorStartFunctionImpl. SetDocument must be called
 * before Parse, because Parse uses the stored document to look up the data manager and build the
 * ParserUtil. Parse reads the "dataman" attribute, fetches that property from the document,
 * creates the function object, and runs the base parse. It then checks that a monitor logic was
 * attached, taking the function object's error if none was.
 */
using System;
using MEXE02CommonLib;
using System.Xml;


namespace VT1Lib
{
    /// <summary>
    /// 監視開始処理系解析実装
    /// </summary>
    public class MonitorStartFunctionParserImpl : Parser2Impl , IDocumentSetter
    {
        #region < 内部変数 >
        // ドキュメント
        protected IDocument doc;
        #endregion

        #region < 公開メソッド >

        /// <summary>
        /// 構築
        /// </summary>
        public MonitorStartFunctionParserImpl()
        {
        }

        /// <summary>
        /// ドキュメント設定
        /// </summary>
        /// <param name="doc">ドキュメント</param>
        public void SetDocument(IDocument doc)
        {
            this.doc = doc;
            // The document's XML root path is copied into the base parser's field, so it must be
            // set before any Parse call.
            xmlRootPath = doc.XmlRootPath;
        }

        /// <summary>
        ///  解析実行
        /// </summary>
        /// <param name="element">XmlElementデータ</param>
        /// <returns>正常の場合はtrue, 異常の場合は、falseを返します</returns>
        public override bool Parse(XmlElement element)
        {
            // エラー初期化
            lastError = 0;

            // 属性の取得
            string datamanAttr = element.GetAttribute("dataman");
            // A missing attribute also reaches here, since GetAttribute returns an empty string
            // for it; both cases fail with 290.
            if (datamanAttr.Equals(""))
            {
                SetLastError(290);
                return false;
            }
            // データマネージャの取得
            BasicDataManager dataMan = (BasicDataManager)doc.GetProperty(datamanAttr);

            // パース結果取得
            synthesisObject = new MonitorStartFunctionImpl(dataMan);

            // パーサユーティリティ生成
            util = new ParserUtil(doc);

            // 解析実行
            bool result = base.Parse(element);
            // The logic check runs only after a successful base parse. CheckSetLogic fails with
            // 800 when no MonitorLogic was attached.
            if (result)
            {
                // 処理系の設定確認
                result = ((IAddLogic)synthesisObject).CheckSetLogic();
                if (!result)
                {
                    // The function object's code already carries its own offsets, so it is copied
                    // without passing through this class's GetLastError.
                    lastError = ((ILastError)synthesisObject).LastError;
                }
            }

            return result;
        }

        /// <summary>
        /// パース結果取得
        /// </summary>
        /// <returns></returns>
        public override object GetParseSynsesisObject()
        {
            // Returns the MonitorStartFunctionImpl from the most recent Parse call.
            return synthesisObject;
        }
        #endregion

        #region < 内部メソッド >

        /// <summary>
        /// エラーコード取得
        /// </summary>
        /// <param name="errorCode">元エラーコード</param>
        /// <returns>整形後エラーコード</returns>
        private int GetLastError(int errorCode)
        {
            // The raw code plus two fixed offsets specific to this parser.
            return errorCode + 402653184 + 6553600;
        }

        /// <summary>
        /// 最終エラーを設定
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }

        #endregion
    }
}
