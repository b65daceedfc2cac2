/*
 * Turns an XML element into a BackGroundDrawViewLogicImpl that uses ColorManager colors. Parse
 * requires the keyname and viewdata attributes and looks up the view data manager in the document
 * given to SetDocument, which must be called first. GetParseSynsesisObject returns the built
 * object, which is null until a Parse passes the attribute check.
 */
using System;
using System.Xml;

using MEXE02CommonLib;

namespace WaveLib {
	public class BackGroundDrawViewLogicParserImpl : ParserImpl, IDocumentSetter {
		protected IDocument doc = null;
		protected BackGroundDrawViewLogicImpl backGroundDrawViewLgc = null;

		public BackGroundDrawViewLogicParserImpl() {
		}

		#region IDocumentSetter メンバ
		public void SetDocument(IDocument doc) {
			this.doc = doc;
			xmlRootPath = doc.XmlRootPath;
		}
		#endregion

		/// <summary>
		/// An empty keyname or viewdata attribute fails with code 290 before any object is built;
		/// otherwise the result is that of base.Parse.
		/// </summary>
		public override bool Parse(XmlElement element) {
			lastError = 0;

			string keyName = element.GetAttribute("keyname");
			string viewDataName = element.GetAttribute("viewdata");

			// メンバのチェック
			if (keyName.Equals("") || viewDataName.Equals("")) {
				SetLastError(290);
				return false;
			}

			WaveViewDataManager vdataMan = (WaveViewDataManager)doc.GetProperty(viewDataName);
			IColorManager colorManager = ColorManager.GetInstance();
			backGroundDrawViewLgc = new BackGroundDrawViewLogicImpl(vdataMan, colorManager);

			util = new ParserUtil(doc);
			return base.Parse(element);
		}

		public override Object GetParseSynsesisObject() {
			return backGroundDrawViewLgc;
		}

		private int GetLastError(int errorCode) {
			// For example, 290 becomes 0x10010122; this differs from the ColorManager2 parser's
			// offsets.
			return errorCode + (1 << 28) + (1 << 16);
		}
		private void SetLastError(int errorCode) {
			lastError = GetLastError(errorCode);
		}
	}
}
