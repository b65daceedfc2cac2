/*
 * Builds a SelectAxisDialogDoc from configuration. Parse creates a new document object and lets
 * the base parser run, and each listcol element adds one column name to it. SetDocument must come
 * first, because Parse hands doc to ParserUtil.
 */
using System;
using MEXE02CommonLib;
using System.Xml;

namespace VT1Lib
{
    public class SelectAxisDialogDocParserImpl : Parser2Impl, IDocumentSetter
    {
        /// <summary>
        /// ドキュメント定義
        /// </summary>
        protected IDocument doc;
        public SelectAxisDialogDocParserImpl()
        {
            parseElementTable.Add("listcol", new ParseElement(ParseListCol));
        }
        public void SetDocument(IDocument doc)
        {
            this.doc = doc;
            xmlRootPath = doc.XmlRootPath;
        }
        public override bool Parse(XmlElement element)
        {
            lastError = 0;
            // Each Parse creates a fresh object, so columns from an earlier parse are not carried
            // over.
            synthesisObject = new SelectAxisDialogDoc();
            util = new ParserUtil(doc);
            return base.Parse(element);
        }

        protected virtual bool ParseListCol(XmlElement element)
        { 
            string colName = element.GetAttribute("name");
            // A listcol element without a name fails with local code 290, which becomes 290 +
            // 402653184 + 51183616 = 453837090.
            if (colName.Equals(""))
            {
                SetLastError(290);
                return false; 
            }
            ((SelectAxisDialogDoc)synthesisObject).AddCol(colName);
            return true;
        }

        /// <summary>
        /// 解析対象オブジェクトを作成する
        /// </summary>
        /// <returns>ダイアログドキュメント</returns>
        public override object GetParseSynsesisObject()
        {
            return synthesisObject;
        }
        /// <summary>
        /// 最終エラー取得
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        /// <returns>最終エラー</returns>
        private int GetLastError(int errorCode)
        {
            return errorCode + 402653184 + 51183616;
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
