/*
 * Turns a MonitorStart element into a DecimalMonitorStartFunctionImpl. The required "dataman"
 * attribute names a BasicDataManager in the document set by SetDocument. The function is created
 * before base.Parse processes the element, and CheckSetLogic then confirms that the required
 * logics were attached, so an incomplete setup fails at parse time rather than when the function
 * runs.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib {
    public class DecimalMonitorStartFunctionParserImpl : Parser2Impl,IDocumentSetter {

        protected IDocument doc;

        /// <summary>デフォルトコンストラクタ</summary>
        public DecimalMonitorStartFunctionParserImpl() {
        }

        /// <summary>ドキュメントを設定します</summary>
        /// <param name="doc">ドキュメント</param>
        public void SetDocument(IDocument doc) {
            this.doc = doc;
            xmlRootPath = doc.XmlRootPath;
        }


        /// <summary>記憶しているドキュメントからxml内の各要素を実体化するためのパラメータを抽出し１つの合成データを作成する
        ///</summary>
        /// <param name="element">MonitorStart要素</param>
        /// <returns>処理に成功するとtrueが返ります</returns>
        public override bool Parse(XmlElement element) {
            lastError = 0;

            string key = element.GetAttribute("dataman");
            // A missing dataman gives 290 + 402653184 + 3014656 = 405668130.
            if (key.Equals("")) {
                SetLastError(290);
                return false;
            }
            BasicDataManager dataMan = (BasicDataManager)doc.GetProperty(key);
            this.synthesisObject = new DecimalMonitorStartFunctionImpl(dataMan);

            util = new ParserUtil(doc);

            bool b = base.Parse(element);

            // The logic check runs only after a successful base parse, so a parse error is never
            // overwritten by a check error.
            if (b) {
                b = ((IAddLogic)this.synthesisObject).CheckSetLogic();
                if (!b) {
                    // Takes the function's code; for example, with no DecimalPlacesLogic it is
                    // 405603104, set by the function's CheckSetLogic.
                    lastError = ((IFunction)this.synthesisObject).LastError;
                }
            }

            return b;
        }

        /// <summary>合成されたデータ確保先を返します</summary>
        /// <returns>合成データ確保先を返します</returns>
        public override object GetParseSynsesisObject() {
            return this.synthesisObject;
        }

        private int GetLastError(int errorCode) {
            return errorCode + 402653184 + 3014656;
        }

        private void SetLastError(int errorCode) {
            this.lastError = GetLastError(errorCode);
        }

    }
}
