/*
 * Creates a ColumnsShowFunctionImpl from an element's keyname and columnsshow attributes and
 * registers it as a document function under keyname. It then lets the base parser handle the
 * element and finally asks the function to check its logic. SetDocument must be called before
 * Parse.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib {
    public class ColumnsShowFunctionParserImpl : Parser2Impl, IDocumentSetter {
        protected IDocument doc;
        public ColumnsShowFunctionParserImpl() { }
        public void SetDocument(IDocument doc) {
            this.doc = doc;
            xmlRootPath = doc.XmlRootPath;
        }
        public override object GetParseSynsesisObject() {
            return synthesisObject;
        }
        public override bool Parse(XmlElement element) {
            lastError = 0;
            string keyName = element.GetAttribute("keyname");
            string columnsShow = element.GetAttribute("columnsshow");
            
            // Both attributes are required. An empty one gives error 290.
            if(keyName.Equals("") || columnsShow.Equals("")) {
                SetLastError(290);
                return false;
            }
            // Int32.Parse turns columnsshow="2" into 2, and it throws FormatException on
            // non-numeric text.
            synthesisObject = new ColumnsShowFunctionImpl(doc, Int32.Parse(columnsShow));
            // Registration happens before the nested parse, so a later failure leaves the function
            // registered.
            bool ret = doc.AddFunction(keyName, (IFunction)synthesisObject);
            if(!ret) {
                lastError = ((ILastError)doc).LastError;
                return ret;
            }
            util = new ParserUtil(doc);
            ret = base.Parse(element);
            if(ret) {
                // CheckSetLogic runs only when the base parse succeeded. A false result passes on
                // the function's own error.
                ret = ((IAddLogic)(IFunction)synthesisObject).CheckSetLogic();
                if(!ret) {
                    lastError = ((ILastError)(IFunction)synthesisObject).LastError;
                }
            }
            return ret;
        }
        private int GetLastError(int errorCode) {
            return errorCode + 402653184 + 56950784;
        }
        private void SetLastError(int errorCode) {
            lastError = GetLastError(errorCode);
        }
    }
}
