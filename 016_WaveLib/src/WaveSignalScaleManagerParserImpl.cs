/*
 * Builds a WaveSignalScaleManagerImpl from XML. "analogsignal" and "digitalsignal" elements become
 * per-signal scale items, and "digitalsignalcommon" becomes the shared "IoParam" scale. Each
 * handler reads the element's children through ReadScale into an ordered scale list, plus an
 * optional swap table. Parse requires a non-empty "keyname" attribute and creates a fresh manager
 * and ParserUtil each time, so SetDocument must come first. Any exception inside a handler is
 * turned into an error code and a false result.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using MEXE02CommonLib;

namespace WaveLib
{
	public class WaveSignalScaleManagerParserImpl : Parser2Impl, IDocumentSetter
	{
		protected IDocument doc;
		protected WaveSignalScaleManagerImpl signalScaleMan;

		public WaveSignalScaleManagerParserImpl()
		{
			parseElementTable.Add("analogsignal", new ParseElement(ParseAnalogSignal));
			parseElementTable.Add("digitalsignal", new ParseElement(ParseDigitalSignal));
			parseElementTable.Add("digitalsignalcommon", new ParseElement(ParseDigitalSignalCommon));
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

			signalScaleMan = new WaveSignalScaleManagerImpl();
			util = new ParserUtil(doc);
			return base.Parse(element);
		}

		public override object GetParseSynsesisObject()
		{
			return signalScaleMan;
		}

		#region private メンバ
		protected virtual bool ParseAnalogSignal(XmlElement element)
		{
			return ParseSignal(element, "Param");
		}

		protected virtual bool ParseDigitalSignal(XmlElement element)
		{
			return ParseSignal(element, "IoParam");
		}

		/// <summary>
		/// Needs a numeric "id" attribute. When ReadScale fails, its more specific error is
		/// replaced here by MEXEERR_EXST_INVALIDDATA.
		/// </summary>
		protected virtual bool ParseSignal(XmlElement element, string signalType)
		{
			bool ret = false;
			try {
				string strNo = element.GetAttribute("id");

				if (signalType.Equals("") || strNo.Equals("")) {
					SetLastError((int)WAVE_ERROR.MEXEERR_EXST_INVALIDDATA);
					return false;
				}
				int id = Convert.ToInt32(strNo);

				ScaleItems scaleItems = ReadScale(element);
				if (scaleItems == null) {
					SetLastError((int)WAVE_ERROR.MEXEERR_EXST_INVALIDDATA);
					return false;
				}

				WaveSignalScaleItem signal = new WaveSignalScaleItem(signalType, id, scaleItems);
				ret = signalScaleMan.AddSignalScaleItem(signal);
			}
			catch	{
				SetLastError((int)WAVE_ERROR.MEXEERR_PARSING);
				return false;
			}
			return ret;
		}

		/// <summary>
		/// Reads no id. It stores the scale under "IoParam" with id -1, and a second common element
		/// is refused as a duplicate.
		/// </summary>
		protected virtual bool ParseDigitalSignalCommon(XmlElement element)
		{
			bool ret = false;
			try {
				ScaleItems scaleItems = ReadScale(element);
				if (scaleItems == null) {
					SetLastError((int)WAVE_ERROR.MEXEERR_EXST_INVALIDDATA);
					return false;
				}

				int id = -1;
				WaveSignalScaleItem signal = new WaveSignalScaleItem("IoParam", id, scaleItems);
				ret = signalScaleMan.AddCommonScaleItem(signal);
			}
			catch	{
				SetLastError((int)WAVE_ERROR.MEXEERR_PARSING);
				return false;
			}
			return ret;
		}

		/// <summary>
		/// Each child element needs "no" and "text"; "swapdata" is optional. Comments are skipped.
		/// Any other non-element child fails the XmlElement cast, and a repeated "no" makes
		/// Dictionary.Add throw. Both are reported as MEXEERR_PARSEL_MALFORMAT.
		/// </summary>
		public ScaleItems ReadScale(XmlElement element)
		{
			ScaleItems act = null;

			try {
				Dictionary<int, string> scaleTbl = new Dictionary<int, string>();
				Dictionary<string, string> swapTbl = new Dictionary<string, string>();
				foreach (XmlNode node in element.ChildNodes) {
					if (node is XmlComment) continue;

					XmlElement itemEle = (XmlElement)node;

					string strNo = itemEle.GetAttribute("no");
					string strText = itemEle.GetAttribute("text");
					string strSwapData = itemEle.GetAttribute("swapdata");

					if (strNo.Equals("") || strText.Equals("")) {
						SetLastError((int)WAVE_ERROR.MEXEERR_EXST_INVALIDDATA);
						return null;
					}
					int no = Convert.ToInt32(strNo);
					// The list stores the text after ConvertDecimalPoint, while swap entries below
					// are keyed by the text as written in the XML.
					string text = util.ConvertDecimalPoint(strText);
					scaleTbl.Add(no, text);

					if (!strSwapData.Equals("")) {
						swapTbl.Add(strText, strSwapData);
					}
				}

				List<string> scaleList = GetSortedList(scaleTbl);
				if (scaleList == null) {
					SetLastError((int)WAVE_ERROR.MEXEERR_PARSEL_MALFORMAT);
					return null;
				}

				// A scale without any swapdata is stored as plain ScaleItems, so GetSwapScaleList
				// returns null for it.
				if (swapTbl.Count == 0) {
					act = new ScaleItems(scaleList);
				}
				else {
					act = new ScaleItemsWithSwapData(scaleList, swapTbl);
				}
			}
			catch	{
				SetLastError((int)WAVE_ERROR.MEXEERR_PARSEL_MALFORMAT);
				return null;
			}
			return act;
		}

		/// <summary>
		/// Puts values in order by their integer keys. The keys must be exactly 0 to Count-1. Keys
		/// {0,1,2} give a list of three in key order. Keys {0,2} give Count 2, so key 2 returns
		/// null. A negative key throws, and ReadScale catches that. Because the keys are unique and
		/// in range, every slot gets filled.
		/// </summary>
		protected List<string> GetSortedList(Dictionary<int, string> input)
		{
			List<string> ret = new List<string>(new string[input.Count]);

			foreach (var keyValue in input) {
				if (ret.Count <= keyValue.Key) {
					return null;
				}
				ret[keyValue.Key] = keyValue.Value;
			}

			return ret;
		}
		#endregion

		#region 後片付け

		private int GetLastError(int errorCode)
		{
			return errorCode + 0x10000000 + 0x00EF0000;
		}

		private void SetLastError(int errorCode)
		{
			this.lastError = GetLastError(errorCode);
		}
		#endregion
	}
}
