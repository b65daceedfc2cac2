/*
 * Builds an ExDownloadSuperLogicImpl from its XML element. Parse creates a fresh object on the
 * document set earlier, lets the base parser walk the element with rangeinfo and range children
 * routed to the handlers below, and then requires CheckSetLogic to pass. Each range element adds
 * its number and editmans list to the object. If the logic check fails, the object's error becomes
 * the parser's.
 */
using System;
using System.Xml;
using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
    public class ExDownloadSuperLogicParserImpl : Parser2Impl, IDocumentSetter
    {
        protected IDocument doc;

        /// <summary>
        /// コストラクタ
        /// </summary>
        public ExDownloadSuperLogicParserImpl()
        {
            parseElementTable.Add("rangeinfo", new ParseElement(ParseRangeInfo));
            parseElementTable.Add("range", new ParseElement(ParseRangeInfoParts));    
        }

        /// <summary>
        /// IDocumentの設定
        /// </summary>
        /// <param name="doc">適用先Document</param>
        public void SetDocument(IDocument doc)
        {
            // Must be called before Parse, which passes doc to the new logic object and to
            // ParserUtil.
            this.doc = doc;
            this.xmlRootPath = doc.XmlRootPath;
        }

        /// <summary>
        /// 解析メソッド
        /// </summary>
        /// <param name="element">ExDownloadSuperLogicの始まりのElement</param>
        /// <returns>解析結果</returns>
        public override bool Parse(XmlElement element)
        {
            this.lastError = 0;

            // A new object replaces any one from an earlier Parse, so GetParseSynsesisObject
            // returns the latest.
            this.synthesisObject = new ExDownloadSuperLogicImpl(doc);

            util = new ParserUtil(doc);
        
            bool ret = base.Parse(element);

            if (ret)
            {
                // Checked only after a successful walk, so a walk error is not replaced by 836.
                ret = ((IAddLogic)this.synthesisObject).CheckSetLogic();
                if (!ret)
                {
                    this.lastError = ((IAddLogic)this.synthesisObject).LastError;
                }
            }

            return ret;
        }

        /// <summary>
        /// 合成対象のオブジェクトの取得
        /// </summary>
        /// <returns>合成対象のオブジェクト</returns>
        public override object GetParseSynsesisObject()
        {
            return synthesisObject;
        }

        /// <summary>
        /// RangeInfo解析
        /// </summary>
        /// <param name="element">解析対象のエレメント</param>
        /// <returns>解析結果</returns>
        protected virtual bool ParseRangeInfo(XmlElement element)
        {
            // Sends the rangeinfo element back through the base walk so that its range children
            // reach ParseRangeInfoParts.
            return base.Parse(element);         // 無駄に子エレメントを拾いに行くよ
        }

        /// <summary>
        /// RangeInfoParts解析
        /// </summary>
        /// <param name="element">解析対象のエレメント</param>
        /// <returns>解析結果</returns>
        protected virtual bool ParseRangeInfoParts(XmlElement element)
        {
            // Cleared so that an error left in util by an earlier element is not taken as this
            // element's failure.
            util.LastError = 0;

            string no = element.GetAttribute("no");
            // A missing or empty no attribute both read as an empty string and fail with 290,
            // stored as 0x19F30122.
            if (no.Equals(""))
            {
                SetLastError(290);
                return false;
            }

            // editmans goes through util; any error it records ends this element with util's code.
            string[] editMans = util.MakeSeparatorArryAsString(element, "editmans");
            if (util.LastError != 0)
            {
                this.lastError = util.LastError;
                return false;
            }

            // When the logic object rejects the entry, its own error is copied to the parser.
            bool ret = ((ExDownloadSuperLogicImpl)this.synthesisObject).AddEditManTable(no, editMans);
            if (!ret)
            {
                this.lastError = ((ExDownloadSuperLogicImpl)this.synthesisObject).LastError;
            }

            return ret;
        }

        /// <summary>
        /// エラーコードをlastErrorに設定できる形に変換
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        /// <returns>lastErrorに設定できる形に変換</returns>
        private int GetLastError(int errorCode)
        {
            return errorCode + 0x18000000 + 0x01F30000;
        }

        /// <summary>
        /// エラー設定
        /// </summary>
        /// <param name="errorCode">lastErrorにエラーコードを設定</param>
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
