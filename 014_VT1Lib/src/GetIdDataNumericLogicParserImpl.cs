/*
 * Builds a GetIdDataNumericLogicImpl for the view manager named by viewman, and also gives it the
 * document and that name. The base parser then hands inoutctl and setparam children to handlers
 * that set the control names and the id list. SetDocument must be called before Parse, and the
 * handlers write into the logic from the most recent Parse. The finished logic is handed out
 * through GetParseSynsesisObject.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>数値から画面情報を取得するロジックパーサー</summary>
    public class GetIdDataNumericLogicParserImpl : ParserImpl, IDocumentSetter
    {
        // 変数宣言
        protected IDocument doc;
        protected GetIdDataNumericLogicImpl getIdDataLgc;

        /// <summary>コンストラクタ</summary>
        public GetIdDataNumericLogicParserImpl()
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
            // Both attributes are required. Either one missing gives 290: 0x18000000 + 0xD20000 +
            // 0x122 = 0x18D20122.
            if (keyName.Equals("") || viewman.Equals("")) { SetLastError(290); return false; }

            // オブジェクト生成
            IViewManager viewMan = (IViewManager)doc.GetProperty(viewman);
            getIdDataLgc = new GetIdDataNumericLogicImpl(viewMan);
            // A view parsed after this logic's data manager is taken from the document when it runs.
            getIdDataLgc.SetViewManagerName(doc, viewman);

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
            // データテーブル
            if (element.GetAttribute("datatbl").Equals(""))
            { SetLastError(290); return false; }

            int[] dataTbl = util.MakeArray(element, "datatbl");
            // If MakeArray cannot build the list, its error is passed through unchanged. Here
            // datatbl is the id list itself, with no address numbering.
            if (dataTbl == null) { lastError = util.LastError; return false; }

            // GetIdDataNumericLogic2ParserImpl overrides this handler and builds the list from
            // topid, step and amount instead.
            getIdDataLgc.SetIdTbl(dataTbl);

            return true;    // 正常処理
        }
        #endregion

        private int GetLastError(int errorCode)
        {
            return errorCode + 0x18000000 + 0xD20000;
        }

        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }
    }
}
