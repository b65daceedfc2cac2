/*
 * Builds a NumericHexViewLeaveFunctionImpl from an XML element. Parse clears lastError, creates a
 * new function object and a ParserUtil over the document, and runs the base parser, which hands a
 * "limit" element to ParseLimit to set the maximum text length. Without a "limit" element the
 * function keeps its own default.
 */
using System;
using System.Xml;

using MEXE02CommonLib;

namespace VT1Lib {
	public class NumericHexViewLeaveFunctionParserImpl : ParserImpl, IDocumentSetter {
		protected IDocument doc;
		protected NumericHexViewLeaveFunctionImpl numericLeaveFunc;
		
		public NumericHexViewLeaveFunctionParserImpl() {
			// Registers ParseLimit as the handler for a "limit" child element.
			this.parseElementTable.Add("limit", new ParseElement(ParseLimit));
		}

		public void SetDocument(IDocument doc) {
			this.doc = doc;
			this.xmlRootPath = this.doc.XmlRootPath;
		}
		
		public override bool Parse(XmlElement element) {
			lastError = 0;
			numericLeaveFunc = new NumericHexViewLeaveFunctionImpl();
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
				// An absent or empty length attribute fails the parse with code 290.
				SetLastError(290); // 必須属性文字列が入っていない
				return false;
			}
			// int.Parse throws on text such as "abc" or on values outside the int range; the catch
			// turns either case into code 2562.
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
			return errorCode + 402653184 + 52101120;
		}
		private void SetLastError(int errorCode) {
			this.lastError = this.GetLastError(errorCode);
		}
		#endregion
	}
}
