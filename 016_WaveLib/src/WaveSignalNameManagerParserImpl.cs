/*
 * Builds a WaveSignalNameManagerImpl from XML. The constructor maps "analogsignal" and
 * "digitalsignal" elements to handlers that tag each signal as "Param" or "IoParam". Parse
 * requires a non-empty "keyname" attribute, creates a fresh manager and ParserUtil, and then
 * defers to base.Parse. GetParseSynsesisObject returns the manager from the latest Parse, or null
 * if Parse has not yet reached that step. SetDocument must be called first, since Parse passes doc
 * to ParserUtil.
 */
using System;
using System.Xml;

using MEXE02CommonLib;

namespace WaveLib
{
	public class WaveSignalNameManagerParserImpl : Parser2Impl, IDocumentSetter
	{
		protected IDocument doc;
		protected WaveSignalNameManagerImpl signalNameMan;

		public WaveSignalNameManagerParserImpl()
		{
			parseElementTable.Add("analogsignal", new ParseElement(ParseAnalogSignal));
			parseElementTable.Add("digitalsignal", new ParseElement(ParseDigitalSignal));
		}

		#region IDocumentSetter ƒƒ“ƒo

		public void SetDocument(IDocument doc)
		{
			this.doc = doc;
			xmlRootPath = doc.XmlRootPath;
		}

		#endregion

		public override bool Parse(XmlElement element)
		{
			// Clears any error left from a previous run, so LastError reflects only this run.
			lastError = 0;

			if (element.GetAttribute("keyname").Equals("")) {
				SetLastError((int)WAVE_ERROR.MEXEERR_PARSEL_MALFORMAT);
				return false;
			}

			// A new manager on each call, so names from an earlier Parse are not carried over.
			signalNameMan = new WaveSignalNameManagerImpl();
			util = new ParserUtil(doc);
			return base.Parse(element);
		}

		public override object GetParseSynsesisObject()
		{
			return signalNameMan;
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

		/// <summary>
		/// Needs non-empty "id" and "name" attributes. A non-numeric id such as "A1" makes
		/// Convert.ToInt32 throw, and that is reported as MEXEERR_PARSING.
		/// </summary>
		protected virtual bool ParseSignal(XmlElement element, string signaType)
		{
			bool ret = false;

			try {
				string strNo = element.GetAttribute("id");
				string strText = element.GetAttribute("name");
				if (signaType.Equals("") || strNo.Equals("") || strText.Equals("")) {
					SetLastError((int)WAVE_ERROR.MEXEERR_EXST_INVALIDDATA);
					return false;
				}
				int id = Convert.ToInt32(strNo);
				WaveSignalNameItem signal = new WaveSignalNameItem(signaType, id, strText);
				ret = signalNameMan.AddSignalNameItem(signal);
				if (!ret) {
					// A refused item keeps the manager's own error code, which is not moved into
					// this parser's range.
					lastError = signalNameMan.LastError;
				}
			}
			catch	{
				SetLastError((int)WAVE_ERROR.MEXEERR_PARSING);
				return false;
			}
			return ret;

		}
		#endregion

		#region Œã•Ğ— p

		private int GetLastError(int errorCode)
		{
			return errorCode + 0x10000000 + 0x00F10000;
		}

		private void SetLastError(int errorCode)
		{
			this.lastError = GetLastError(errorCode);
		}
		#endregion
	}
}
