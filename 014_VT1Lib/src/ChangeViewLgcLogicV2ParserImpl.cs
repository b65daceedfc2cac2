/*
 * Builds a ChangeViewLgcLogicV2Impl from an XML element and fills its swap table from the child
 * swapdata elements. SetDocument has to be called first, because Parse reads the view data manager
 * from the document. ParseSwapData depends on the logic object and the ParserUtil that Parse
 * creates before it hands the children to base.Parse. Attribute and lookup errors go into
 * lastError as offset codes, while a rejection by AddSwapData copies the logic object's own
 * LastError unchanged.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
    // -------------------------------------------------------------
    /// <summary>
    /// 1つのビューの画面更新[V1]のパーサー
    /// </summary>
    // -------------------------------------------------------------
    public class ChangeViewLgcLogicV2ParserImpl : Parser2Impl, IDocumentSetter
    {
        /// <summary>
        /// ドキュメントのインスタンス得るため
        /// </summary>
        protected IDocument doc;

        // -------------------------------------------------------------
        /// <summary>
        /// コンストラクタ
        /// </summary>
        // -------------------------------------------------------------
        public ChangeViewLgcLogicV2ParserImpl()
        {
            // Registers the handler that base.Parse uses for each child element named swapdata.
            parseElementTable.Add("swapdata", new ParseElement(ParseSwapData));

        }

        // -------------------------------------------------------------
        /// <summary>
        /// ドキュメントのインスタンスを貰う
        /// </summary>
        /// <param name="doc">ドキュメント</param>
        // -------------------------------------------------------------
        public void SetDocument(IDocument doc)
        {
            this.doc = doc;
            // The root path is copied into the base parser here, so the document must be set
            // before Parse runs.
            xmlRootPath = doc.XmlRootPath;
        }

        // -------------------------------------------------------------
        /// <summary>
        /// エレメント部の解析を行う。
        /// </summary>
        /// <param name="element">解析対象のエレメント部</param>
        /// <returns>true=解析成功 / false=解析失敗</returns>
        // -------------------------------------------------------------
        public override bool Parse(XmlElement element)
        {

            // Cleared first so that a successful parse reports 0 even after an earlier failure.
            lastError = 0;

            string mName = element.GetAttribute("vdataman");
            string ckey = element.GetAttribute("commandkey");

            // Both attributes are required; an empty or absent attribute gives error 290, which
            // SetLastError stores as 290 + 402653184 + 54067200 = 456720674.
            if (mName.Equals("") || ckey.Equals(""))
            {
                SetLastError(290);
                return false;
            }

            // The property is looked up by the vdataman value; a null result passes the cast and
            // is rejected below, while a value that is not an IViewDataManager makes the cast
            // throw.
            IViewDataManager vDataman = (IViewDataManager) doc.GetProperty(mName);

            // Only an ExCmdViewDataManagerV2 is accepted, since the logic constructor takes that
            // concrete type.
            if (vDataman == null || ! (vDataman is ExCmdViewDataManagerV2))
            {
                SetLastError(290);
                return false;
            }

            // A new logic object is made on every Parse, so swap data from an earlier parse is not
            // carried over.
            synthesisObject = new ChangeViewLgcLogicV2Impl((ExCmdViewDataManagerV2)vDataman, ckey);
            ((ChangeViewLgcLogicV2Impl) synthesisObject).SetDocument(doc);

            util = new ParserUtil(doc);

            return base.Parse(element);

        }

        // -------------------------------------------------------------
        /// <summary>
        /// 生成した合成オブジェクトを返す
        /// </summary>
        /// <returns></returns>
        // -------------------------------------------------------------
        public override object GetParseSynsesisObject()
        {
            return synthesisObject;
        }

        // -------------------------------------------------------------
        /// <summary>
        /// エレメント<swapdata>の解析
        /// </summary>
        /// <param name="element">解析するエレメント部</param>
        /// <returns></returns>
        // -------------------------------------------------------------
        protected virtual bool ParseSwapData(XmlElement element)
        {

            string src = element.GetAttribute("srcvalue");
            string n = element.GetAttribute("newvalue");

            if (src.Equals("") || n.Equals(""))
            {
                SetLastError(290);
                return false;
            }

            // Each srcvalue/newvalue pair is converted with util.Int32ParseHex and appended to the
            // logic object, which can reject the pair.
            bool rc = ((ChangeViewLgcLogicV2Impl)synthesisObject).AddSwapData(util.Int32ParseHex(src), util.Int32ParseHex(n));

            // The logic object's error code is copied as is, without the offset this parser adds.
            if (! rc)
                lastError = ((ChangeViewLgcLogicV2Impl)synthesisObject).LastError;

            return rc;

        }

        /// <summary>
        /// 変換テーブルを検索し、errorCodeをVT1用のエラーコードに変換する。
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        /// <returns>変換されたエラーコード(VT1用エラーコード)</returns>
        private int GetLastError(int errorCode)
        {
            // Adds two fixed offsets to the local code; for example 290 becomes 456720674.
            return (errorCode + 402653184 + 54067200);
        }

        /// <summary>
        /// 変換されたエラーコードをlastErrorに格納する。
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }


    }
}
