/*
 * Turns an XML element into a BackGroundDrawViewLogicImpl. SetDocument must be called first,
 * because Parse looks up the view data manager in the stored document by the element's viewdata
 * attribute and builds the logic with ColorManager2 colors. GetParseSynsesisObject hands that
 * object back; it stays null until a Parse gets past the attribute check.
 */
using System;
using System.Xml;

using MEXE02CommonLib;

namespace WaveLib {
	public class BackGroundDrawViewLogic2ParserImpl : ParserImpl, IDocumentSetter {
		protected IDocument doc = null;
		protected BackGroundDrawViewLogicImpl backGroundDrawViewLgc = null;

		public BackGroundDrawViewLogic2ParserImpl() {
		}

		#region IDocumentSetter メンバ
		public void SetDocument(IDocument doc) {
			this.doc = doc;
			xmlRootPath = doc.XmlRootPath;
		}
		#endregion

		/// <summary>
		/// Both attributes must be non-empty; the keyname value is only checked, not used. The
		/// result of base.Parse becomes the result here.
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
			IColorManager colorManager = ColorManager2.GetInstance();
			backGroundDrawViewLgc = new BackGroundDrawViewLogicImpl(vdataMan, colorManager);

			util = new ParserUtil(doc);
			return base.Parse(element);
		}

		public override Object GetParseSynsesisObject() {
			return backGroundDrawViewLgc;
		}

		private int GetLastError(int errorCode) {
			// Adds fixed high-order fields to the code, so 290 becomes 0x10550122 (274006306).
			return errorCode + (1 << 28) + (5 << 20) + (5 << 16);
		}
		private void SetLastError(int errorCode) {
			lastError = GetLastError(errorCode);
		}
	}
}
