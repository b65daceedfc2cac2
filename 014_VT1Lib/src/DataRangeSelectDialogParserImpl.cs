/*
 * Builds a DataRangeSelectDialog from its XML element. SetDocument must be called before Parse,
 * because Parse looks up a ClientWindowManager and the "AxisManager" in the stored document to
 * construct the dialog. base.Parse then walks the child elements and routes each "rangedata" child
 * to ParseRangeData, which hands one key/range pair to the dialog. Failures are reported through
 * lastError as offset codes or as the dialog's own code.
 */
using System;
using MEXE02CommonLib;
using System.Xml;
using VTCommonLib;

namespace VT1Lib {
    public class DataRangeSelectDialogParserImpl:Parser2Impl,IDocumentSetter {
        /// <summary>ドキュメント保持変数</summary>
        protected IDocument doc;

        /// <summary>Parseメソッドのパース処理に関する拡張を行います</summary>
        public DataRangeSelectDialogParserImpl() {
            // Dispatch entry so that base.Parse sends each "rangedata" child element to
            // ParseRangeData.
            parseElementTable.Add("rangedata", new ParseElement(ParseRangeData));
        }

        /// <summary>ドキュメントを設定します</summary>
        /// <param name="doc">ドキュメンと</param>
        public void SetDocument(IDocument doc) {
            this.doc = doc;
            // Keeps xmlRootPath in step with the document, so the base parser and the document
            // share one root path.
            xmlRootPath = doc.XmlRootPath;
        }

        /// <summary>記憶しているドキュメントからxml内の各要素を実体化するためのパラメータを抽出し１つの合成データを作成する</summary>
        /// <param name="element">DataRangeSelectDialog要素</param>
        /// <returns>成功した場合、true</returns>
        public override bool Parse(XmlElement element) {
            // Cleared so that a failure from an earlier Parse call is not reported for this one.
            lastError = 0;

            // ClientWindowManagerを取得する
            string key = element.GetAttribute("clientwinmanname");
            // An absent clientwinmanname attribute reads as "", so the document's default
            // "ClientWindowManager" entry is used.
            if (key.Equals("")) {
                key = "ClientWindowManager";
            }
            // The casts throw InvalidCastException if the document holds a different type under
            // the key, and doc is null if SetDocument was never called.
            ClientWindowManager cltWinMan = (ClientWindowManager)doc.GetProperty(key);
            AxisManager axMan = (AxisManager)doc.GetProperty("AxisManager");
            // The dialog must exist before base.Parse runs, because ParseRangeData casts
            // synthesisObject to DataRangeSelectDialog.
            synthesisObject = new DataRangeSelectDialog(axMan,cltWinMan);
            util = new ParserUtil(doc);
            return base.Parse(element);
        }

        /// <summary>合成されたデータ確保先を返します</summary>
        /// <returns>合成データ確保先を返します</returns>
        public override object GetParseSynsesisObject() {
            return this.synthesisObject;
        }

        //************* 内部メソッド

        /// <summary>rangedata要素をパースする</summary>
        /// <param name="element">rangedata要素</param>
        /// <returns>成功した場合、true</returns>
        protected virtual bool ParseRangeData(XmlElement element) {

            string key = element.GetAttribute("key");
            string range = element.GetAttribute("range");
            // Both attributes are required; for example, a missing range gives 290 + 402653184 +
            // 2883584 = 405537058.
            if (key.Equals("") || range.Equals("")) {
                SetLastError(290);
                return false;
            }
            bool res = ((DataRangeSelectDialog)this.synthesisObject).AddRangeData(key, range);
            if (res == false) {
                // The dialog's own error code is passed through unchanged, without this class's
                // offset.
                this.lastError = ((DataRangeSelectDialog)this.synthesisObject).LastError;
            }
            return res;
        }

        private int GetLastError(int errorCode) {
            return errorCode + 402653184 + 2883584;
        }

        private void SetLastError(int errorCode) {
            this.lastError = GetLastError(errorCode);
        }
    }
}
