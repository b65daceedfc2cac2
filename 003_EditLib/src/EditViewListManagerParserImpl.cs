/*
 * Parses an element that carries a keyname attribute: it creates an EditViewListManager, registers
 * it in the document under that name, and then hands the element to the base ParserImpl parse.
 * SetDocument must run first, because Parse uses doc and xmlRootPath is taken from it.
 */
using System.Xml;

using MEXE02CommonLib;


namespace EditLib
{
	/// <summary>
	/// 編集ビューマネージャ一覧(EditViewListManager)を作成し、keyname でドキュメントに登録する。
	/// The view manager parsers add themselves to it through their viewlistman attribute.
	/// </summary>
	public class EditViewListManagerParserImpl : ParserImpl, IDocumentSetter
	{
		protected IDocument doc;
		protected EditViewListManager editViewListMan;

		public EditViewListManagerParserImpl()
		{
		}

		public void SetDocument(IDocument doc)
		{
			this.doc = doc;
			xmlRootPath = doc.XmlRootPath;
		}

		public override object GetParseSynsesisObject()
		{
			return editViewListMan;
		}

		public override bool Parse(XmlElement element)
		{
			string keyname = element.GetAttribute("keyname");
			if (keyname.Equals(""))
			{
				// A missing or empty keyname is FUNC_XML_ERROR_NODEVALUE, stored as 290 plus the
				// library code.
				SetLastError(290);
				return false;
			}
			editViewListMan = new EditViewListManager();
			if (!doc.SetProperty(keyname, editViewListMan))
			{
				// The document's own error code is kept as it is, with no library code added.
				lastError = doc.LastError;
				return false;
			}
			// The ParserUtil is created only after registration succeeds, and before base.Parse
			// reads the child elements.
			util = new ParserUtil(doc);
			return base.Parse(element);
		}

		private int GetLastError(int errorCode)
		{
			return errorCode + (int)LibraryCode.EDITLIB_DLL;
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
