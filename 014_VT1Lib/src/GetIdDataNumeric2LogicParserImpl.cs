/*
 * Builds a GetIdDataNumeric2LogicImpl for the view manager named by viewman and configures it from
 * child elements. An inoutctl child names the input and output controls, and a setparam child
 * builds the address-to-id table. SetDocument must be called before Parse, and both child handlers
 * write into the logic that Parse just created. The logic is handed out through
 * GetParseSynsesisObject.
 */
using System;
using System.Xml;
using MEXE02CommonLib;
using System.Collections;

namespace VT1Lib
{
    /// <summary>数値から画面情報を取得するロジックパーサー</summary>
    public class GetIdDataNumeric2LogicParserImpl : ParserImpl, IDocumentSetter
    {
        // 変数宣言
        protected IDocument doc;
        /// <summary>
        /// A new logic is created on each Parse, and the child handlers configure it.
        /// </summary>
        protected GetIdDataNumeric2LogicImpl getIdDataLgc;

        /// <summary>コンストラクタ</summary>
        public GetIdDataNumeric2LogicParserImpl()
        {
            parseElementTable.Add("inoutctl", new ParseElement(ParseInOutCtrl));
            parseElementTable.Add("setparam", new ParseElement(ParseSetParam));
        }

        #region IDocumentSetter メンバ

        /// <summary>IDocument のギャランティ</summary>
        public void SetDocument(IDocument doc)
        {
            this.doc = doc;
            xmlRootPath = doc.XmlRootPath;
        }

        #endregion

        #region IParse メンバ

        /// <summary>パース</summary>
        /// <param name="element">値を取り出すための要素</param>
        public override bool Parse(XmlElement element)
        {
            lastError = 0;
            // viewman & keyname の取得
            string keyName = element.GetAttribute("keyname");
            string viewman = element.GetAttribute("viewman");
            // Both attributes are required. Either one missing gives 290: 0x18000000 + 0x12D0000 +
            // 0x122 = 0x192D0122.
            if (keyName.Equals("") || viewman.Equals("")) { SetLastError(290); return false; }

            // オブジェクト生成
            IViewManager viewMan = (IViewManager)doc.GetProperty(viewman);
            getIdDataLgc = new GetIdDataNumeric2LogicImpl(viewMan);

            util = new ParserUtil(doc);

            // element（親）を引数に インターフェイス経由でクラスに子供の処理はさせる
            return base.Parse(element);
        }

        /// <summary>パースしたオブジェクトの受け渡し</summary>
        public override Object GetParseSynsesisObject()
        {
            return getIdDataLgc;
        }

        #endregion


        #region パースevent

        /// <summary>入力、出力のオブジェクト名称をロジックにセットする</summary>
        protected virtual bool ParseInOutCtrl(XmlElement element)
        {
            // 入力メモリオブジェクトキー名の読み込み
            string inctl = element.GetAttribute("inctl");
            string outctl = element.GetAttribute("outctl");
            // Both control names are required, and a missing one gives the same 290 code.
            if (inctl.Equals("") || outctl.Equals(""))
            { SetLastError(290); return false; }

            getIdDataLgc.SetInOutControlName(inctl, outctl);
            return true;
        }

        /// <summary>ドライアドレスとＩＤのコンバート情報を設定する</summary>
        protected virtual bool ParseSetParam(XmlElement element)
        {
            // TopNo = ドライアドレスの最初のアドレス
            // datatbl = 数値リスト
            if (element.GetAttribute("datatbl").Equals("") || element.GetAttribute("topno").Equals(""))
            {
                SetLastError(290); return false;
            }

            int[] dataTbl = util.MakeArray(element, "datatbl");
            // If MakeArray cannot build the list, its own error is passed through instead of this
            // class's code.
            if (dataTbl == null) { lastError = util.LastError; return false; }

            Hashtable table = new Hashtable();
            // topno is read as decimal by Convert.ToInt32, which throws on non-numeric text
            // instead of returning an error code.
            int wkTopNo = System.Convert.ToInt32(element.GetAttribute("topno"));
            // Addresses are numbered one by one from topno. With topno 16 and datatbl ids 5, 9 and
            // 12, the table maps 16 to 5, 17 to 9 and 18 to 12.
            for (int i = 0; i < dataTbl.Length;  i++)
            {
                // Hashtable.Add throws on a duplicate key. The keys here rise by one per entry, so
                // each key is new.
                table.Add(wkTopNo, dataTbl[i]); // テーブルへ登録
                wkTopNo ++;
            }

            // Each setparam builds a fresh table and hands it to the logic.
            getIdDataLgc.SetConvertTbl(table);
            return true;    // 正常処理
        }
        #endregion

        private int GetLastError(int errorCode)
        {
            return errorCode + 0x18000000 + 0x12D0000;
        }

        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }
    }
}
