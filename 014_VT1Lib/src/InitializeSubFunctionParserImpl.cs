/*
 * Builds an InitializeSubFunctionImpl around a protocol manager fetched from the shared IDocument,
 * then hands the element to the base parser and returns its result unchanged. SetDocument must be
 * called before Parse.
 */
using MEXE02CommonLib;
using System;
using System.Xml;

namespace VT1Lib {
    public class InitializeSubFunctionParserImpl : Parser2Impl, IDocumentSetter {

        protected IDocument doc;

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

            string protocol = element.GetAttribute("protocol");
            // The protocol attribute names the document property to use; when it is empty or
            // absent the key ProtocolManager is used, so a plain element resolves the default
            // manager.
            string protocolmanName = protocol.Equals("") ? "ProtocolManager" : protocol;
            IProtocolManager protocolMna = doc.GetProperty(protocolmanName) as IProtocolManager;

            // A missing property, or one that is not an IProtocolManager, fails with 0x189 before
            // any subfunction is created.
            if (protocolMna == null) {
                SetLastError(0x189);
                return false;
            }

            synthesisObject = new InitializeSubFunctionImpl(protocolMna);

            util = new ParserUtil(doc);
            return base.Parse(element);
        }

        private int GetLastError(int errorCode) {
            return errorCode + 402653184 + 60096512;
        }

        private void SetLastError(int errorCode) {
            lastError = GetLastError(errorCode);
        }
    }
}
