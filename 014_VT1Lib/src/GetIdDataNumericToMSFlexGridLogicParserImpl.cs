/*
 * Reads the XML setup for GetIdDataNumericToMSFlexGridLogicImpl. Parse requires keyname and
 * viewman attributes, looks up the view manager on the document by the viewman value, and creates
 * the logic; the base walk then routes inoutctl and setparam2 children to the handlers here.
 * inoutctl stores the input and output control names, which UpdateControl resolves later, and each
 * setparam2 builds one cell's value-to-ID table. SetDocument has to run before Parse.
 */
using System;
using System.Xml;
using System.Collections;
using VTCommonLib;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// 数値型現在テーブルのデータを、数値変換を行ってFlexGridのみ格納する
    /// </summary>
    public class GetIdDataNumericToMSFlexGridLogicParserImpl : Parser2Impl, IDocumentSetter
    {
        protected IDocument doc;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public GetIdDataNumericToMSFlexGridLogicParserImpl()
        {
            parseElementTable.Add("inoutctl", new ParseElement(ParseInOutCtrl));
            parseElementTable.Add("setparam2", new ParseElement(ParseSetParam2));
        }

        /// <summary>
        /// ドキュメント設定
        /// </summary>
        /// <param name="doc">ドキュメント</param>
        public void SetDocument(IDocument doc)
        {
            this.doc = doc;
            this.xmlRootPath = doc.XmlRootPath;
        }

        /// <summary>
        /// 解析処理
        /// </summary>
        /// <param name="element">解析対象のエレメント</param>
        /// <returns>true= 成功, false= 失敗</returns>
        public override bool Parse(XmlElement element)
        {
            this.lastError = 0;

            string keyName = element.GetAttribute("keyname");
            string viewMan = element.GetAttribute("viewman");

            // keyname only has to be present; its value is not used here. Either attribute missing
            // or empty gives 290, stored as 0x1A270122.
            if (keyName.Equals("") || viewMan.Equals(""))
            {
                SetLastError(290);
                return false;
            }

            // The viewman value names a document property, which is cast to IViewManager and given
            // to the new logic.
            IViewManager vMan = (IViewManager)doc.GetProperty(viewMan);
            this.synthesisObject = new GetIdDataNumericToMSFlexGridLogicImpl(vMan);

            // Created before the base walk because ParseSetParam2 converts its attributes through
            // util.
            util = new ParserUtil(doc);

            return base.Parse(element);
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
        /// inoutcontrlのチェック
        /// </summary>
        /// <param name="element">解析対象のエレメント</param>
        /// <returns>true= 成功, false= 失敗</returns>
        protected virtual bool ParseInOutCtrl(XmlElement element)
        {
            string inctl = element.GetAttribute("inctl");
            string outctl = element.GetAttribute("outctl");

            // Both names are required but only stored here, so a name that matches no control
            // surfaces as 5677 on the first update.
            if (inctl.Equals("") || outctl.Equals(""))
            {
                SetLastError(290);
                return false;
            }

            ((GetIdDataNumericToMSFlexGridLogicImpl)this.synthesisObject).SetInOutControlName(inctl, outctl);

            return true;
        }

        /// <summary>
        /// XMLから値を得て、変換テーブルを作成する
        /// </summary>
        /// <param name="element">解析対象のエレメント</param>
        /// <returns>true= 成功, false= 失敗</returns>
        protected virtual bool ParseSetParam2(XmlElement element)
        {
            string row = element.GetAttribute("row");
            string col = element.GetAttribute("col");
            string topid = element.GetAttribute("topid");
            string step = element.GetAttribute("step");
            string amount = element.GetAttribute("amount");
            string topno = element.GetAttribute("topno");

            // All six attributes are required; any one empty fails the whole element with 290.
            if (row.Equals("") || col.Equals("") || topid.Equals("") || step.Equals("") || amount.Equals("") || topno.Equals(""))
            {
                SetLastError(290);
                return false;
            }

            int rowV = util.Int32ParseHex(row);
            int colV = util.Int32ParseHex(col);
            int topidV = util.Int32ParseHex(topid);
            int stepV = util.Int32ParseHex(step);
            int amountV = util.Int32ParseHex(amount);
            int topnoV = util.Int32ParseHex(topno);

            // No index is passed to SetConvertTbl, so only the cell table changes. A later
            // setparam2 for the same row and col replaces this one.
            Hashtable irlTable = new Hashtable();
            int initialValue = topidV;
            // amount is a count of entries from topno: with topno 2, amount 3, topid 0x100,
            // step 4 this gives 2→0x100, 3→0x104, 4→0x108. When amount is 0 or less the table is empty.
            for (int i = topnoV; i < topnoV + amountV; i++)
            {
                // Hashtable.Add would throw on a repeated key, but every key produced by the loop
                // is distinct.
                irlTable.Add(i, initialValue);
                initialValue += stepV;
            }

            ((GetIdDataNumericToMSFlexGridLogicImpl)this.synthesisObject).SetConvertTbl(rowV, colV, irlTable);

            return true;
        }

        /// <summary>
        /// エラーコードをlastErrorの適切な出力に変更
        /// </summary>
        /// <param name="errorCode">出力値</param>
        /// <returns>lastErrorの適切な出力</returns>
        private int GetLastError(int errorCode)
        {
            return errorCode + 0x18000000 + 0x02270000;
        }

        /// <summary>
        /// エラー処理
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }
    }
}
