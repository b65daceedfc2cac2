/*
 * Builds a UlongIntConverterImpl from a loadlogic element. Parse creates a fresh converter and
 * ParserUtil, the base parser hands each pairitem child to ParsePairItem, and
 * GetParseSynsesisObject returns the filled converter. SetDocument must come first because Parse
 * builds the utility from the document.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// &lt;loadlogic ...&gt; with children &lt;pairitem ulong="0x1" value="1"/&gt;: one pair of the converter each.
	/// </summary>
	public class UlongIntConverterParserImpl : ParserImpl, IDocumentSetter
	{
		protected IDocument doc;
		protected UlongIntConverterImpl converter;

		public UlongIntConverterParserImpl()
		{
			parseElementTable.Add("pairitem", new ParseElement(this.ParsePairItem));
		}

		public void SetDocument(IDocument doc)
		{
			this.doc = doc;
			this.xmlRootPath = doc.XmlRootPath;
		}

		public override bool Parse(XmlElement element)
		{
			this.lastError = 0;
			// A new converter on every Parse, so pairs from an earlier parse never carry over.
			this.converter = new UlongIntConverterImpl();
			base.util = new ParserUtil(doc);
			return base.Parse(element);
		}

		public override object GetParseSynsesisObject()
		{
			return this.converter;
		}

		protected virtual bool ParsePairItem(XmlElement element)
		{
			ulong item1;
			int item2;
			try
			{
				string s = element.GetAttribute("ulong").Trim();
				// The text is read as hex when it starts with 0x in any letter case, and as
				// decimal otherwise: both "0x1F" and "31" give 31. Empty, malformed or
				// out-of-range text throws and is reported as 290.
				item1 = s.StartsWith("0x", StringComparison.OrdinalIgnoreCase) ? Convert.ToUInt64(s.Substring(2), 16) : Convert.ToUInt64(s);
				item2 = util.Int32ParseHex(element.GetAttribute("value"));
			}
			catch
			{
				SetLastError(290);
				return false;
			}
			// A pair the converter rejects keeps the converter's own error code instead of 290.
			if (!converter.AddPairItem(item1, item2))
			{
				this.lastError = converter.LastError;
				return false;
			}
			return true;
		}

		private void SetLastError(int errorCode)
		{
			this.lastError = errorCode + 0x18000000 + 0x04090000;
		}
	}
}
