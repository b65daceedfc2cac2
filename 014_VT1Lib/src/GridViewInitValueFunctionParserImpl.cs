/*
 * Reads an XML element that names a key and a view manager, and builds a
 * GridViewInitValueFunctionImpl bound to that view manager. It registers the function on the
 * document under the key, then hands the element to the base parser. SetDocument must run first,
 * because Parse uses both doc and the root path.
 */
using System;
using System.Xml;

using MEXE02CommonLib;

namespace VT1Lib {
    public class GridViewInitValueFunctionParserImpl : ParserImpl, IDocumentSetter {
        protected IDocument                     doc;
        protected GridViewInitValueFunctionImpl  synthesisObject;
        public GridViewInitValueFunctionParserImpl()
        {
        }

        public void SetDocument(IDocument doc)
        {
            this.doc = doc;
            xmlRootPath = doc.XmlRootPath;
        }

        public override object GetParseSynsesisObject()
        {
            return synthesisObject;
        }

        public override bool Parse(XmlElement element) {
            string keyname = element.GetAttribute("keyname");
            string viewman = element.GetAttribute("viewman");

			// Both attributes are required, and a missing attribute reads as an empty string.
			if (keyname.Equals("") || viewman.Equals("")) {
				SetLastError(290/*系統有問題*/);
				return false;
			}

			synthesisObject = new GridViewInitValueFunctionImpl(doc, viewman);
            // When registration fails, the document's own error code is reported instead of a
            // local one.
            if (!doc.AddFunction(keyname, synthesisObject)) {
                lastError = ((ILastError)doc).LastError;
                return false;
            }
			// util must be set before base.Parse, since the base parsing may use it.
			util = new ParserUtil(doc);
			return base.Parse(element);
        }
        
		/// <summary>
		/// Returns the local code plus two fixed constants, so 290 becomes 290 + 402653184 +
		/// 44302336 = 446955810.
		/// </summary>
		private int GetLastError(int errorCode) {
			return errorCode + 402653184 + 44302336;
		}

		private void SetLastError(int errorCode) {
			lastError = GetLastError(errorCode);
		}
    }
}
