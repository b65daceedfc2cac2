/*
 * Builds a NumericExternalDownButtonFunctionImpl from an XML element. Parse clears lastError,
 * creates a new function object and a ParserUtil over the document, and lets the base parser run;
 * the "controls" handler stores the target and step numeric names on that object. After a
 * successful base parse, the object's CheckControls decides the result, and on failure its
 * LastError is copied. Parse hands the doc stored by SetDocument to ParserUtil, so SetDocument
 * comes first.
 */
using System;
using System.Xml;

using MEXE02CommonLib;

namespace VT1Lib {
	public class NumericExternalDownButtonFunctionParserImpl : Parser2Impl, IDocumentSetter {
		protected IDocument doc;
		
		public NumericExternalDownButtonFunctionParserImpl() {
			// Registers ParseControls as the handler for a "controls" child element.
			this.parseElementTable.Add("controls", new ParseElement(this.ParseControls));
		}
		
		public void SetDocument(IDocument doc) {
			this.doc = doc;
			this.xmlRootPath = this.doc.XmlRootPath;
		}
		
		public override bool Parse(XmlElement element) {
			lastError = 0;
			// A new object per call keeps control names from an earlier parse out of this one.
			this.synthesisObject = new NumericExternalDownButtonFunctionImpl();
			this.util = new ParserUtil(doc);
			
			bool result = base.Parse(element);
			
			if(result) {
				// Runs only after the base parse succeeded, so missing or incomplete controls are
				// reported through the object's own error code.
				result = ((NumericExternalDownButtonFunctionImpl)synthesisObject).CheckControls();
				if(!result) {
					this.lastError = ((IFunction)synthesisObject).LastError;
				}
			}
			
			return result;
		}

		public override object GetParseSynsesisObject() {
			return this.synthesisObject;
		}
		
		public bool ParseControls(XmlElement element) {
			string targetControlName = element.GetAttribute("targetnumeric");
			string stepControlName = element.GetAttribute("stepnumeric");
			
			// GetAttribute returns an empty string when the attribute is absent, so a missing name
			// and an empty one are both rejected here, without setting lastError.
			if(targetControlName.Equals("") || stepControlName.Equals("")) {
				return false;
			}
			
			return ((NumericExternalDownButtonFunctionImpl)synthesisObject).SetControlsName(targetControlName,stepControlName);
		}
		
		# region Error操作
		private int GetLastError(int errorCode) {
			// Adds this class's fixed offset to a local error code to form the value kept in
			// lastError.
			return errorCode + 402653184 + 52625408;
		}
		private void SetLastError(int errorCode) {
			lastError = this.GetLastError(errorCode);
		}
		#endregion
	}
}
