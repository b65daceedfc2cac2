/*
 * Parses a textautowrapper element. Both attributes must be present, and the named font must exist
 * in DrawingManager. The wrapper is stored as a document property before the base parser handles
 * any child elements. SetDocument must be called first, because Parse uses the document both for
 * registration and for its ParserUtil.
 */
using System.Drawing;
using System.Xml;

namespace MEXE02CommonLib
{
	/// <summary>
	/// &lt;textautowrapper keyname="DefaultToolTipAutoWrapper" font="DefaultFont"/&gt; のパーサ。
	/// DrawingManager のフォントで TextAutoWrapper を作り、ドキュメントに keyname で登録する。
	/// </summary>
	public class TextAutoWrapperParserImpl : Parser2Impl, IDocumentSetter
	{
		protected IDocument doc = null;

		public void SetDocument(IDocument doc)
		{
			this.doc = doc;
			xmlRootPath = doc.XmlRootPath;
		}

		public override bool Parse(XmlElement element)
		{
			lastError = 0;
			if(element.Name != "textautowrapper")
			{
				SetLastError(289);
				return false;
			}
			string keyName = element.GetAttribute("keyname");
			string fontName = element.GetAttribute("font");
			if(keyName.Equals("") || fontName.Equals(""))
			{
				SetLastError(290);
				return false;
			}
			Font font = DrawingManager.GetInstance().GetFont(fontName);
			if(font == null)
			{
				// An unknown font name fails before anything is registered, and code 393 is
				// reported as 0xE10189.
				SetLastError(393);
				return false;
			}
			synthesisObject = new TextAutoWrapper(font);
			if(!doc.SetProperty(keyName, synthesisObject))
			{
				lastError = doc.LastError;
				return false;
			}
			util = new ParserUtil(doc);
			return base.Parse(element);
		}

		public override object GetParseSynsesisObject()
		{
			return synthesisObject;
		}

		private int GetLastError(int errorCode)
		{
			return errorCode + 0xE10000;
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
