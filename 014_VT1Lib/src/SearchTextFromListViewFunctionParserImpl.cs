/*
 * Parses the configuration of a list view search function. Parse reads the view manager named by
 * the viewman attribute from the document and creates a SearchTextFromListViewFunctionImpl with
 * it. The outctl handler then passes the target list view name on to that function.
 * GetParseSynsesisObject returns the function built by the last Parse.
 */
using System;
using MEXE02CommonLib;
using System.Xml;

namespace VT1Lib
{
    /// <summary>
    /// リストビュー検索ファンクションの解析クラス
    /// </summary>
    public class SearchTextFromListViewFunctionParserImpl : ParserImpl, IDocumentSetter
    {
        /// <summary>
        /// ドキュメント定義
        /// </summary>
        protected IDocument doc;
        /// <summary>
        /// Created in Parse before base.Parse runs, so ParseOutCtrl can set the list view name on
        /// it.
        /// </summary>
        protected SearchTextFromListViewFunctionImpl searchFunc;
        /// <summary>
        /// デフォルトコンストラクタ
        /// </summary>
        public SearchTextFromListViewFunctionParserImpl()
        {
            parseElementTable.Add("outctl", new ParseElement(ParseOutCtrl));
        }
        /// <summary>
        /// ドキュメントを登録する
        /// </summary>
        /// <param name="doc">ドキュメント</param>
        public void SetDocument(IDocument doc)
        {
            this.doc = doc;
            xmlRootPath = doc.XmlRootPath; 
        }
        /// <summary>
        /// 解析処理
        /// </summary>
        /// <param name="element">エレメント</param>
        /// <returns>bol値</returns>
        public override bool Parse(XmlElement element)
        {
            lastError = 0;
            string viewmanName = element.GetAttribute("viewman");
            // viewman is required: an empty value fails with local code 290, which becomes
            // 453050658, and leaves any searchFunc from an earlier call unchanged.
            if (viewmanName.Equals(""))
            {
                SetLastError(290);
                return false; 
            }
            // This is a direct cast, so a property of another type throws, while a missing
            // property passes null on to the function.
            IEditViewManager viewMan = (IEditViewManager)doc.GetProperty(viewmanName);
            searchFunc = new SearchTextFromListViewFunctionImpl(doc, viewMan);
            util = new ParserUtil(doc);
            return base.Parse(element);
        }
        /// <summary>
        /// 解析対象オブジェクトを作成する
        /// </summary>
        /// <returns>リストビュー検索ファンクション</returns>
        public override object GetParseSynsesisObject()
        {
            return searchFunc;
        }
        /// <summary>
        /// 出力コントロールの解析を行う
        /// </summary>
        /// <param name="element">エレメント</param>
        /// <returns>bol値</returns>
        protected virtual bool ParseOutCtrl(XmlElement element)
        {
            string outputName = element.GetAttribute("ctl");
            // An outctl element without a ctl name fails with the same code 290.
            if (outputName.Equals(""))
            {
                SetLastError(290);
                return false; 
            }
            // A later outctl element replaces the name set by an earlier one.
            searchFunc.SetOutputListViewName(outputName);
            return true;
        }
        /// <summary>
        /// 最終エラー取得
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        /// <returns>最終エラー</returns>
        private int GetLastError(int errorCode)
        {
            return errorCode + 402653184 + 50397184;
        }
        /// <summary>
        /// 最終エラー設定
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
