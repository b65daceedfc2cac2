/*
 * Builds a GetIdDataFunctionImpl, parses its children through the base parser, and then runs the
 * function's CheckSetLogic. The function therefore must have received a logic during child
 * parsing, or the check fails. The built function is handed out through GetParseSynsesisObject.
 */
using System;
using System.Xml;
using System.Windows.Forms;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>数値入力からその画面のＩＤデータに必要な情報を取得するパーサー</summary>
    public class GetIdDataFunctionParserImpl : Parser2Impl, IDocumentSetter
    {
        // 変数宣言
        protected IDocument doc;

        /// <summary>コンストラクタ</summary>
        public GetIdDataFunctionParserImpl() { }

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
            // viewman の読み込み
            string viewman = element.GetAttribute("viewman");
            // A missing or blank viewman fails with 290: 0x18000000 + 0xF40000 + 0x122 =
            // 0x18F40122.
            if (viewman.Equals("")) { SetLastError(290); return false; }

            // オブジェクト生成
            IViewManager viewMan = (IViewManager)doc.GetProperty(viewman);
            synthesisObject = new GetIdDataFunctionImpl(viewMan);

            util = new ParserUtil(doc);

            // element（親）を引数に インターフェイス経由でクラスに子供の処理はさせる
            bool flag = base.Parse(element);
            if (flag)
            {
                // Both casts yield the same object. If the function holds no logic, the check
                // fails, and the function's own code (0x18E80320) is copied.
                flag = ((IAddLogic)(synthesisObject as IFunction)).CheckSetLogic();
                if (!flag)
                {
                    lastError = ((IFunction)(synthesisObject as IFunction)).LastError;
                }
            }
            return flag;
        }

        /// <summary>パースしたオブジェクトの受け渡し</summary>
        public override Object GetParseSynsesisObject()
        {
            return synthesisObject;
        }

        #endregion

        private int GetLastError(int errorCode)
        {
            return errorCode + 0x18000000 + 0xF40000;
        }

        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }
    }
}
