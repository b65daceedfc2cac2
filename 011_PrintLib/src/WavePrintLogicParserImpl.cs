/*
 * Creates a WavePrintLogicImpl bound to the parser's document, then passes the element to
 * BasicPrintLogicParserImpl.Parse; the document must already be set, because the logic keeps that
 * reference.
 */
using System.Xml;

namespace PrintLib
{
	public class WavePrintLogicParserImpl : BasicPrintLogicParserImpl
	{
		public WavePrintLogicParserImpl():base()
		{
		}

		public override bool Parse(XmlElement element)
		{
			this.lgc = new WavePrintLogicImpl(this.doc);
			return base.Parse(element);
		}

		private int GetLastError(int errorCode)
		{
			return (errorCode + (int)LibraryCode.PRINTLIB_DLL + (int)ClassCode.WAVEPRINTLOGICPARSERIMPL);
		}

		private void SetLastError(int errorCode)
		{
			this.lastError = this.GetLastError(errorCode);
		}
	}
}
