/*
 * Builds a HistoryUpdateFunction2Impl from an XML element and returns it from
 * GetParseSynsesisObject. SetDocument must run first, because Parse looks up the data manager in
 * the stored document and gives that document to a new ParserUtil.
 */
using System;

using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib {
	/// <summary>
	/// HistoryUpdateFunction2ç\ï∂âêÕÉNÉâÉX
	/// </summary>
	public class HistoryUpdateFunction2ParserImpl : Parser2Impl, IDocumentSetter {

		protected IDocument doc;

		#region IDocumentSetter Members

		public void SetDocument(IDocument doc) {
			this.doc = doc;
			this.xmlRootPath = doc.XmlRootPath;
		}

		#endregion

		#region Parser2Impl Members

		public override bool Parse(XmlElement element) {
			lastError = 0;
			string keyname = element.GetAttribute("keyname");
			string dataManName = element.GetAttribute("dataman");
			// GetAttribute returns an empty string when the attribute is missing. So a missing or
			// an empty attribute both fail here, with 290 + 0x18000000 + 0x02F10000 = 0x1AF10122.
			if (keyname.Equals("") || dataManName.Equals("")) {
				SetLastError(290);
				return false;
			}
			
			CmdDataManagerImpl dataMan = (CmdDataManagerImpl)doc.GetProperty(dataManName);

			this.synthesisObject = new HistoryUpdateFunction2Impl(dataMan);
			this.util = new ParserUtil(doc);

			bool ret = base.Parse(element);
			if (ret) {
				// Parsing succeeds only if the function has a code logic. When it has none, the
				// function's error is copied so that this parser's LastError reports it.
				ret = ((IAddLogic)(IFunction)synthesisObject).CheckSetLogic();
				if (!ret) {
					this.lastError = ((ILastError)(IFunction)synthesisObject).LastError;
				}
			}
			return ret;
		}

		public override object GetParseSynsesisObject() {
			return synthesisObject;
		}

		#endregion

		private int GetLastError(int errorCode) {
			return errorCode + 0x18000000 + 0x02F10000;
		}
		private void SetLastError(int errorCode) {
			this.lastError = GetLastError(errorCode);
		}
	}
}
