/*
 * Builds a NumericExternalUpButtonFunctionImpl from an XML element. Parse clears lastError,
 * creates a new function object and a ParserUtil over the document, and runs the base parser,
 * which hands a "controls" element to ParseControls to store the target and step numeric names.
 * When the base parse succeeds, the object's CheckControls gives the final result, and its
 * LastError is copied if that check fails. SetDocument supplies the doc that Parse passes to
 * ParserUtil.
 */
using System;
using System.Xml;

using MEXE02CommonLib;

namespace VT1Lib {
	public class NumericExternalUpButtonFunctionParserImpl : Parser2Impl, IDocumentSetter {
		protected IDocument doc;
		
		public NumericExternalUpButtonFunctionParserImpl() {
			// Registers ParseControls as the handler for a "controls" child element.
			this.parseElementTable.Add("controls", new ParseElement(this.ParseControls));
		}
		
		public void SetDocument(IDocument doc) {
			this.doc = doc;
			this.xmlRootPath = this.doc.XmlRootPath;
		}
		
		public override bool Parse(XmlElement element) {
			lastError = 0;
			// Each Parse starts from a fresh object, so names from a previous parse are not
			// carried over.
			this.synthesisObject = new NumericExternalUpButtonFunctionImpl();
			this.util = new ParserUtil(doc);

			bool result = base.Parse(element);			
			if(result) {
				// The object's own check turns a structurally valid parse into a failure when its
				// controls are not complete.
				result = ((NumericExternalUpButtonFunctionImpl)synthesisObject).CheckControls();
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
			string column = element.GetAttribute("col");
			// An absent attribute reads as an empty string, so both names are required, and a
			// failure here leaves lastError at 0.
			if(targetControlName.Equals("") || stepControlName.Equals("")) {
				return false;
			}
			
			return ((NumericExternalUpButtonFunctionImpl)synthesisObject).SetControlsName(targetControlName,stepControlName);
		}
								
		# region Error操作
		private int GetLastError(int errorCode) {
			// Adds this class's fixed offset to a local error code to form the stored lastError
			// value.
			return errorCode + 402653184 + 52494336;
		}
		private void SetLastError(int errorCode) {
			lastError = this.GetLastError(errorCode);
		}
		#endregion
	}
}
