/*
 * Reads a WaveLib layout element into a DrawDefaultInfo built from its five required integer
 * attributes and optional name, recording any failure in lastError with this class's code offset.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace WaveLib
{
	/// <summary>
	/// ParserUtil with the WaveLib layout element: row, col, strcount, rowpos, catchmargin (all
	/// required integers) and an optional name.
	/// </summary>
	public class WaveParserUtil : ParserUtil
	{
		public WaveParserUtil(IDocument doc) : base(doc)
		{
		}

		public virtual bool ParseDrawDefaultInfo(XmlElement element, out object drawInfo)
		{
			lastError = 0;
			drawInfo = null;
			string szRow = element.GetAttribute("row");
			string szCol = element.GetAttribute("col");
			string szStrCount = element.GetAttribute("strcount");
			string szRowPos = element.GetAttribute("rowpos");
			string szCatchMargin = element.GetAttribute("catchmargin");
			// GetAttribute returns "" for an absent attribute, so a missing attribute fails here
			// with 290 before any conversion.
			if (szRow.Equals("") || szCol.Equals("") || szStrCount.Equals("")
				|| szRowPos.Equals("") || szCatchMargin.Equals(""))
			{
				SetLastError(290);
				return false;
			}
			try
			{
				drawInfo = new DrawDefaultInfo(Convert.ToInt32(szRow), Convert.ToInt32(szCol),
					Convert.ToInt32(szStrCount), Convert.ToInt32(szRowPos),
					Convert.ToInt32(szCatchMargin), element.GetAttribute("name"));
			}
			catch
			{
				// Convert.ToInt32 throws on non-integer or out-of-range text; this reports 864 and
				// leaves drawInfo null.
				SetLastError(864);
				return false;
			}
			return true;
		}

		private int GetLastError(int errorCode)
		{
			// For example, 290 gives 290 + 268435456 + 4915200 = 273350946.
			return errorCode + 268435456 + 4915200;
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
