/*
 * Builds an HmiStatusConfirmingSubFunctionImpl bound to the document property stored under
 * AxisBankInfoManager. It then lets the base parser handle the element and requires the
 * subfunction's logic to be set. SetDocument must be called before Parse.
 */
using MEXE02CommonLib;
using System.Xml;

namespace VT1Lib {
    public class HmiStatusConfirmingSubFunctionParserImpl : Parser2Impl, IDocumentSetter {
        private IDocument doc;

        /// <summary>
        /// IDocumentを設定する
        /// </summary>
        /// <param name="doc"></param>
        public virtual void SetDocument(IDocument doc) {
            this.doc = doc;
            xmlRootPath = doc.XmlRootPath;
        }

        /// <summary>
        /// 変換オブジェクトを返す。
        /// </summary>
        /// <returns></returns>
        public override object GetParseSynsesisObject() {
            return synthesisObject;
        }

        /// <summary>
        /// XmlElementからパースして、ISubFunctionを生成して返す。
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public override bool Parse(XmlElement element) {

            // The key is fixed: unlike the cancel subfunction parser, no attribute selects another
            // manager. A property of another type becomes null through the as cast.
            AxisBankInfoManagerImpl axisBankManager = doc.GetProperty("AxisBankInfoManager") as AxisBankInfoManagerImpl;

            synthesisObject = new HmiStatusConfirmingSubFunctionImpl(axisBankManager);

            util = new ParserUtil(doc);
            if (!base.Parse(element)) {
                return false;
            }

            // A failed logic check copies the subfunction's own error code rather than one from
            // this class.
            if (!(synthesisObject as IAddLogic).CheckSetLogic()) {
                lastError = (synthesisObject as ILastError).LastError;
                return false;
            }

            return true;
        }

        private void SetLastError(int errorCode) {
            lastError = GetLastError(errorCode);
        }

        private int GetLastError(int errorCode) {
            return errorCode + 402653184 + 65536000;
        }

    }
}
