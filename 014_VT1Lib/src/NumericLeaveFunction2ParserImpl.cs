/*
 * Builds a NumericLeaveFunction2Impl from an XML element. Parse passes the document set by
 * SetDocument into the new function, which later reads "MechaSpecViewManager" from it. Parse also
 * builds a ParserUtil and runs the base parser. That parser hands a "limit" element to ParseLimit
 * to set the maximum text length.
 */
using System;
using System.Xml;

using MEXE02CommonLib;

namespace VT1Lib {
	public class NumericLeaveFunction2ParserImpl : ParserImpl, IDocumentSetter {
		protected IDocument doc;
		protected NumericLeaveFunction2Impl numericLeaveFunc;
		
		public NumericLeaveFunction2ParserImpl() {
			// Registers ParseLimit as the handler for a "limit" child element.
			this.parseElementTable.Add("limit", new ParseElement(ParseLimit));
		}

		public void SetDocument(IDocument doc) {
			this.doc = doc;
			this.xmlRootPath = this.doc.XmlRootPath;
		}
		
		public override bool Parse(XmlElement element) {
			lastError = 0;
			// The doc stored here by SetDocument is the one the function queries on Leave.
			numericLeaveFunc = new NumericLeaveFunction2Impl(doc);
			util = new ParserUtil(doc); 
			return (base.Parse(element));
		}
		
		public override object GetParseSynsesisObject() {
			return this.numericLeaveFunc;
		}
		
		#region XmlParser
		protected virtual bool ParseLimit(XmlElement element) {
			string s = element.GetAttribute("length");
			if (s.Equals("")) {
				// A missing or empty length attribute fails with code 290.
				SetLastError(290); // 必須属性文字列が入っていない
				return false;
			}
			// Non-numeric or out-of-range text makes int.Parse throw, which the catch reports as
			// code 2562.
			try {
				this.numericLeaveFunc.SetLimitLength((int.Parse(s)));
				return true;
			} catch {
				SetLastError(2562); // 属性が(int)に変換できない
				return false;
			}
		}
		#endregion
		
		#region Error操作
		int GetLastError(int errorCode) {
			// Adds this parser's fixed offset to a local error code to form lastError.
			return errorCode + 402653184 + 38928384;
		}
		private void SetLastError(int errorCode) {
			this.lastError = this.GetLastError(errorCode);
		}
		#endregion
	}
}
