/*
 * Turns an XML element into a ChDrawViewLogic2Impl for the channel named by its ch attribute,
 * using ColorManager2 colors and the view data manager found in the document set by SetDocument.
 * GetParseSynsesisObject returns the built object, which is null until a Parse gets past the
 * attribute check.
 */
using System;
using System.Xml;

using MEXE02CommonLib;

namespace WaveLib {
	public class ChDrawViewLogic2ParserImpl : ParserImpl, IDocumentSetter {
		protected IDocument doc = null;
		protected ChDrawViewLogic2Impl chDrawViewLgc = null;

		public ChDrawViewLogic2ParserImpl() {
		}

		#region IDocumentSetter メンバ
		public void SetDocument(IDocument doc) {
			this.doc = doc;
			xmlRootPath = doc.XmlRootPath;
		}
		#endregion

		/// <summary>
		/// keyname, viewdata and ch must all be non-empty, or Parse fails with 290 before any
		/// object is built.
		/// </summary>
		public override bool Parse(XmlElement element) {
			lastError = 0;

			string keyName = element.GetAttribute("keyname");
			string viewDataName = element.GetAttribute("viewdata");
			string chName = element.GetAttribute("ch");

			// メンバのチェック
			if (keyName.Equals("") || viewDataName.Equals("") || chName.Equals("")) {
				SetLastError(290);
				return false;
			}

			WaveViewDataManager vdataMan = (WaveViewDataManager)doc.GetProperty(viewDataName);
			IColorManager colorManager = ColorManager2.GetInstance();
			chDrawViewLgc = new ChDrawViewLogic2Impl(chName, vdataMan, colorManager);

			util = new ParserUtil(doc);
			return base.Parse(element);
		}

		public override Object GetParseSynsesisObject() {
			return chDrawViewLgc;
		}

		private int GetLastError(int errorCode) {
			// For example, 290 becomes 0x10570122.
			return errorCode + (1 << 28) + (5 << 20) + (7 << 16);
		}
		private void SetLastError(int errorCode) {
			lastError = GetLastError(errorCode);
		}
	}
}
