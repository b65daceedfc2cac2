/*
 * Parses an element holding keyname and viewman attributes into a GridViewPasteFunctionImpl and
 * registers it on the document under keyname. It then continues with the base parsing. SetDocument
 * must be called before Parse so that doc and xmlRootPath are set.
 */
using System;
using System.Xml;

using MEXE02CommonLib;

namespace VT1Lib {
    public class GridViewPasteFunctionParserImpl : ParserImpl, IDocumentSetter {
        protected IDocument                     doc;
        protected GridViewPasteFunctionImpl      synthesisObject;
        public GridViewPasteFunctionParserImpl()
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

			// A missing or empty attribute fails with the offset code for 290, and nothing is
			// registered.
			if (keyname.Equals("") || viewman.Equals("")) {
				SetLastError(290/*系統有問題*/);
				return false;
			}
			synthesisObject = new GridViewPasteFunctionImpl(doc, viewman);
			// A failed AddFunction returns false and copies the document's error code, so the
			// local offset is not applied.
			if (!doc.AddFunction(keyname, synthesisObject)) {
				lastError = ((ILastError)doc).LastError;
				return false;
			}
			util = new ParserUtil(doc);

			return base.Parse(element);
        }
        
		/// <summary>
		/// Local codes are shifted by two constants, so 290 becomes 290 + 402653184 + 44433408.
		/// </summary>
		private int GetLastError(int errorCode) {
			return errorCode + 402653184 + 44433408;
		}

		private void SetLastError(int errorCode) {
			lastError = GetLastError(errorCode);
		}
    }
}
