/*
 * Parses an element into a new ComparesLogic2Impl. Parse clears lastError and creates a ParserUtil
 * over the document before the base parser reads the element, so SetDocument must be called first.
 */
using System.Xml;

using MEXE02CommonLib;

namespace VT1Lib
{
	public class ComparesLogic2ParserImpl : Parser2Impl, IDocumentSetter
	{
		protected IDocument doc;

		public ComparesLogic2ParserImpl()
		{
		}

		public void SetDocument(IDocument doc)
		{
			this.doc = doc;
			xmlRootPath = doc.XmlRootPath;
		}

		public override bool Parse(XmlElement element)
		{
			lastError = 0;

			synthesisObject = new ComparesLogic2Impl();
			util = new ParserUtil(doc);

			return base.Parse(element);
		}

		public override object GetParseSynsesisObject()
		{
			return synthesisObject;
		}

		private int GetLastError(int errorCode)
		{
			return errorCode + 402653184 + 39976960;
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
