/*
 * Turns a contextmenuman element into a ContextMenuManager and stores it in the document under
 * keyname. SetDocument must run before Parse. The menu gets the document before its items load, so
 * clicks can resolve functions.
 */
using System.Xml;

namespace MEXE02CommonLib
{
	/// <summary>
	/// &lt;contextmenuman keyname&gt; のパーサ。子の &lt;menuitem text keyname&gt; でドキュメントの
	/// ファンクションを実行するコンテキストメニューを作り、ドキュメントに keyname で登録する。
	/// </summary>
	public class ContextMenuManagerParserImpl : Parser2Impl, IDocumentSetter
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
			if(element.Name != "contextmenuman")
			{
				// A wrong element name gives 0xE70121; a missing keyname gives 0xE70122.
				SetLastError(289);
				return false;
			}
			string keyName = element.GetAttribute("keyname");
			if(keyName.Equals(""))
			{
				SetLastError(290);
				return false;
			}
			ContextMenuManager menuMan = new ContextMenuManager();
			menuMan.SetDocument(doc);
			synthesisObject = menuMan;
			// If loading the items fails, nothing is stored in the document, but synthesisObject
			// still points at the partly built menu.
			if(!menuMan.LoadMenuItems(element))
			{
				lastError = menuMan.LastError;
				return false;
			}
			if(!doc.SetProperty(keyName, menuMan))
			{
				lastError = doc.LastError;
				return false;
			}
			return true;
		}

		public override object GetParseSynsesisObject()
		{
			return synthesisObject;
		}

		private int GetLastError(int errorCode)
		{
			return errorCode + 0xE70000;
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
