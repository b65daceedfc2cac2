/*
 * Checks that the element is named system and hands its children to the base parser. It uses a
 * ParserUtil bound to the document from SetDocument, so SetDocument must be called first.
 */
using System.Xml;
using MEXE02CommonLib;

namespace MEXE02
{
	public class SystemParserImpl : ParserImpl, IDocumentSetter
	{
		// 依存するドキュメント
		protected IDocument doc;

		public SystemParserImpl()
		{
		}

		#region IDocumentSetter のメンバ
		public void SetDocument(IDocument doc)
		{
			this.doc = doc;
			base.xmlRootPath = doc.XmlRootPath;
		}

		#endregion

		public override bool Parse(XmlElement element)
		{
			if(element.Name != "system")
			{
				SetLastError(289);
				return false;
			}
			this.util = new ParserUtil(doc);
			return base.Parse(element);
		}

		private int GetLastError(int errorCode)
		{
			return errorCode + 0x4000000 + 0x240000;
		}


		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
