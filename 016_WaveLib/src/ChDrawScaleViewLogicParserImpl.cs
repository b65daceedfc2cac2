/*
 * Builds a ChDrawScaleViewLogicImpl from an XML element. The keyname, viewdata, ch, x, width and
 * div attributes must all be present; x, div and width must parse as integers; and the named view
 * data must exist in the document set by SetDocument. The built object is stored in
 * synthesisObject before base.Parse runs and is returned by GetParseSynsesisObject.
 */
using System;
using System.Xml;

using MEXE02CommonLib;

namespace WaveLib {
	public class ChDrawScaleViewLogicParserImpl : Parser2Impl, IDocumentSetter {
		protected IDocument doc = null;

		public ChDrawScaleViewLogicParserImpl() {
		}

		#region IDocumentSetter メンバ
		public void SetDocument(IDocument doc) {
			this.doc = doc;
			xmlRootPath = doc.XmlRootPath;
		}
		#endregion

		public override bool Parse(XmlElement element) {
			lastError = 0;

			string keyName = element.GetAttribute("keyname");
			string viewDataName = element.GetAttribute("viewdata");
			string chName = element.GetAttribute("ch");
			string xStr = element.GetAttribute("x");
			string widthStr = element.GetAttribute("width");
			string divStr = element.GetAttribute("div");

			// メンバのチェック
			if (keyName.Equals("") || viewDataName.Equals("")
				|| chName.Equals("") || xStr.Equals("") || widthStr.Equals("") || divStr.Equals("")) {
				SetLastError(290);
				return false;
			}

			int x = 0;
			int div = 0;
			int width = 0;
			// int.TryParse rejects values such as "12.5" or "abc" with the same code 290 used for
			// a missing attribute.
			if (!int.TryParse(xStr, out x)
				|| !int.TryParse(divStr, out div)
				|| !int.TryParse(widthStr, out width)) {
				SetLastError(290);
				return false;
			}

			WaveViewDataManager vdataMan = (WaveViewDataManager)doc.GetProperty(viewDataName);
			// A viewdata name unknown to the document fails with 393 instead of building a logic
			// object around a null manager.
			if (vdataMan == null) {
				SetLastError(393);
				return false;
			}
			IColorManager colorManager = ColorManager2.GetInstance();
			// Argument order differs from attribute order: x, then div, then width as
			// measureWidth.
			synthesisObject = new ChDrawScaleViewLogicImpl(chName, vdataMan, colorManager, x, div,width);

			util = new ParserUtil(doc);
			return base.Parse(element);
		}

		public override Object GetParseSynsesisObject() {
			return synthesisObject;
		}

		private int GetLastError(int errorCode) {
			// For example, 290 becomes 0x106C0122.
			return errorCode + (1 << 28) + (6 << 20) + (12 << 16);
		}
		private void SetLastError(int errorCode) {
			lastError = GetLastError(errorCode);
		}
	}
}
