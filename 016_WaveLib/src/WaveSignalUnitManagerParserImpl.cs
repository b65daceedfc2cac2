/*
 * Builds a WaveSignalUnitManagerImpl from XML. "analogsignal" and "digitalsignal" elements become
 * unit items typed "Param" and "IoParam". Each element must carry non-empty "id", "unit" and
 * "levelunit" attributes, and the id must be numeric. Parse requires a non-empty "keyname"
 * attribute, then creates a new manager and ParserUtil before deferring to base.Parse. SetDocument
 * must be called first. GetParseSynsesisObject hands back the manager from the latest Parse.
 */
using System;
using System.Xml;

using MEXE02CommonLib;

namespace WaveLib
{
	public class WaveSignalUnitManagerParserImpl : Parser2Impl , IDocumentSetter
	{
		protected IDocument doc;
		protected WaveSignalUnitManagerImpl signalUnitMan;

		public WaveSignalUnitManagerParserImpl()
		{
			parseElementTable.Add("analogsignal", new ParseElement(ParseAnalogSignal));
			parseElementTable.Add("digitalsignal", new ParseElement(ParseDigitalSignal));
		}

		#region IDocumentSetter メンバ

		public void SetDocument(IDocument doc)
		{
			this.doc = doc;
			xmlRootPath = doc.XmlRootPath;
		}

		#endregion

		public override bool Parse(XmlElement element)
		{
			lastError = 0;

			if (element.GetAttribute("keyname").Equals("")) {
				SetLastError((int)WAVE_ERROR.MEXEERR_PARSEL_MALFORMAT);
				return false;
			}

			// Replacing the manager on each call keeps units from earlier runs out of the result.
			signalUnitMan = new WaveSignalUnitManagerImpl();
			util = new ParserUtil(doc);
			return base.Parse(element);
		}

		public override object GetParseSynsesisObject()
		{
			return signalUnitMan;
		}

		#region private ƒƒ“ƒo
		protected virtual bool ParseAnalogSignal(XmlElement element)
		{
			return ParseSignal(element, "Param");
		}

		protected virtual bool ParseDigitalSignal(XmlElement element)
		{
			return ParseSignal(element, "IoParam");
		}

		protected virtual bool ParseSignal(XmlElement element, string signalType)
		{
			bool ret = false;
			try {
				string strNo = element.GetAttribute("id");
				string strUnit = element.GetAttribute("unit");
				string strLevelUnit = element.GetAttribute("levelunit");

				// A missing attribute stops this element with MEXEERR_EXST_INVALIDDATA before
				// anything is added.
				if (signalType.Equals("") || strNo.Equals("") || strUnit.Equals("") || strLevelUnit.Equals("")) {
					SetLastError((int)WAVE_ERROR.MEXEERR_EXST_INVALIDDATA);
					return false;
				}
				int id = Convert.ToInt32(strNo);
				WaveSignalUnitItem signalUnit = new WaveSignalUnitItem(signalType, id, strUnit, strLevelUnit);

				// A duplicate type and id makes the manager refuse the item, and the handler then
				// returns false.
				ret = signalUnitMan.AddSignalUnitItem(signalUnit);
			}
			catch	{
				SetLastError((int)WAVE_ERROR.MEXEERR_PARSING);
				return false;
			}
			return ret;
		}
		#endregion

		#region 後片付け

		private int GetLastError(int errorCode)
		{
			return errorCode + 0x10000000 + 0x00F30000;
		}

		private void SetLastError(int errorCode)
		{
			this.lastError = GetLastError(errorCode);
		}
		#endregion
	}
}
