/*
 * Builds a document's client window from a clientwindowman element. Parse checks the element and
 * its attributes, registers the view data and tool bar button managers, and creates the
 * ClientWindow, tree manager and shortcut tool strip manager. It then creates the
 * ClientWindowManager through an overridable factory and registers it under keyname. Only after
 * that does base.Parse dispatch child elements to the handlers registered in the constructor.
 * ParseFuncEnable needs synthesisObject to be set already, and ParseMenu and ParseContextMenu need
 * the window to have registered ClientMenuManager.
 */
using System.Windows.Forms;
using System.Xml;
using BitmapResourceLib;

namespace MEXE02CommonLib
{
	/// <summary>
	/// &lt;clientwindowman keyname="ClientWindowManager" resman="" treeimagelist=""&gt; のパーサ。
	/// ドキュメントのクライアントウィンドウを作り、ClientWindowManager を keyname で登録する。
	/// ドキュメントには "ClientWindowViewDataManager"、"ToolBarButtonManager" も登録する
	/// （"ClientMenuManager"、"ShortcutButtonToolStripManager" はウィンドウ自身が登録する）。
	/// 子要素: &lt;menu&gt;/&lt;contextmenu&gt; (menuitem)、&lt;tree&gt; (node)、&lt;toolstrip&gt; (button, separator)、
	/// &lt;eventtofunctionkey eventname functionkey/&gt;、&lt;funcenable mode keyname enable/&gt;
	/// </summary>
	public class ClientWindowManagerParserImpl : Parser2Impl, IDocumentSetter
	{
		protected IDocument doc = null;
		protected ClientWindow clientWin = null;
		protected ClientWindowViewDataManager vdataMan = null;
		protected TreeViewManager treeViewMan = null;
		protected ToolStripDataManager toolStripDataMan = null;

		public ClientWindowManagerParserImpl()
		{
			// Each child element name maps to the handler that base.Parse calls for that element.
			parseElementTable.Add("menu", new ParseElement(this.ParseMenu));
			parseElementTable.Add("contextmenu", new ParseElement(this.ParseContextMenu));
			parseElementTable.Add("tree", new ParseElement(this.ParseTree));
			parseElementTable.Add("toolstrip", new ParseElement(this.ParseToolStrip));
			parseElementTable.Add("eventtofunctionkey", new ParseElement(this.ParseEventToFunctionKey));
			parseElementTable.Add("funcenable", new ParseElement(this.ParseFuncEnable));
		}

		public void SetDocument(IDocument doc)
		{
			this.doc = doc;
			// xmlRootPath is taken from the document, so SetDocument must run before Parse.
			xmlRootPath = doc.XmlRootPath;
		}

		public override bool Parse(XmlElement element)
		{
			lastError = 0;
			if(element.Name != "clientwindowman")
			{
				SetLastError(289);
				return false;
			}
			string keyName = element.GetAttribute("keyname");
			if(keyName.Equals(""))
			{
				SetLastError(290);
				return false;
			}
			// The tool bar manager comes from the application, not from the document.
			ToolBarManager toolBarMan = doc.Series.Application.GetProperty("ToolBarManager") as ToolBarManager;
			ResourceManager resMan = null;
			if(!element.GetAttribute("resman").Equals(""))
			{
				resMan = doc.GetProperty(element.GetAttribute("resman")) as ResourceManager;
			}
			// Error 393 covers both a missing application tool bar manager and a resman attribute
			// that names no ResourceManager. An empty resman is allowed and means none.
			if(toolBarMan == null || (resMan == null && !element.GetAttribute("resman").Equals("")))
			{
				SetLastError(393);
				return false;
			}

			// The window's constructor reads the view data manager, so it is registered first.
			vdataMan = new ClientWindowViewDataManager();
			ToolBarButtonManager toolBarButtonMan = new ToolBarButtonManager(doc, toolBarMan);
			// If the first registration fails, the second is not attempted and the document's
			// error code is returned.
			if(!doc.SetProperty("ClientWindowViewDataManager", vdataMan)
				|| !doc.SetProperty("ToolBarButtonManager", toolBarButtonMan))
			{
				lastError = doc.LastError;
				return false;
			}

			clientWin = new ClientWindow(doc);
			TreeView treeView = clientWin.GetTreeView();
			string treeImageList = element.GetAttribute("treeimagelist");
			if(!treeImageList.Equals(""))
			{
				// An empty treeimagelist leaves the tree view's image list unchanged.
				treeView.ImageList = BitmapManager.GetBitmapManager().GetImageList(treeImageList);
			}
			treeViewMan = new TreeViewManager(treeView);
			toolStripDataMan = new ToolStripDataManager((ToolStripManager)doc.GetProperty("ShortcutButtonToolStripManager"));
			clientWin.SetShortcutButtonToolStripDataManager(toolStripDataMan);
			if(resMan != null)
			{
				clientWin.SetViewResourceManager(resMan);
			}

			// Stored in synthesisObject before any children are parsed, because ParseFuncEnable
			// reads it.
			synthesisObject = CreateClientWindowManager(clientWin, treeViewMan, toolBarButtonMan);
			if(!doc.SetProperty(keyName, synthesisObject))
			{
				lastError = doc.LastError;
				return false;
			}
			util = new ParserUtil(doc);
			return base.Parse(element);
		}

		protected virtual ClientWindowManager CreateClientWindowManager(ClientWindow clientWin,
			TreeViewManager treeViewMan, ToolBarButtonManager toolBarButtonMan)
		{
			return new ClientWindowManager(doc, clientWin, treeViewMan, toolBarButtonMan);
		}

		public override object GetParseSynsesisObject()
		{
			return synthesisObject;
		}

		protected virtual bool ParseMenu(XmlElement element)
		{
			// Read from the document, where the client window registers it.
			ClientMenuManager menuMan = (ClientMenuManager)doc.GetProperty("ClientMenuManager");
			if(!menuMan.LoadMenuItems(element))
			{
				lastError = menuMan.LastError;
				return false;
			}
			return true;
		}

		protected virtual bool ParseContextMenu(XmlElement element)
		{
			ClientMenuManager menuMan = (ClientMenuManager)doc.GetProperty("ClientMenuManager");
			if(!menuMan.LoadContextMenuItems(element))
			{
				lastError = menuMan.LastError;
				return false;
			}
			return true;
		}

		protected virtual bool ParseTree(XmlElement element)
		{
			if(!treeViewMan.LoadNodes(element))
			{
				lastError = treeViewMan.LastError;
				return false;
			}
			return true;
		}

		protected virtual bool ParseToolStrip(XmlElement element)
		{
			if(!toolStripDataMan.LoadItems(element))
			{
				lastError = toolStripDataMan.LastError;
				return false;
			}
			return true;
		}

		protected virtual bool ParseEventToFunctionKey(XmlElement element)
		{
			if(!vdataMan.AddFunctionName(element.GetAttribute("eventname"), element.GetAttribute("functionkey")))
			{
				lastError = vdataMan.LastError;
				return false;
			}
			return true;
		}

		protected virtual bool ParseFuncEnable(XmlElement element)
		{
			bool isEnabled;
			// TryParse accepts only true or false, ignoring case and surrounding white space.
			// Anything else, including a missing attribute, fails with 291.
			if(!bool.TryParse(element.GetAttribute("enable"), out isEnabled))
			{
				SetLastError(291);
				return false;
			}
			ClientWindowManager clientWinMan = (ClientWindowManager)synthesisObject;
			// An empty mode or keyname is rejected by the manager, and its error is passed on.
			if(!clientWinMan.AddModeFunctionEnable(element.GetAttribute("mode"), element.GetAttribute("keyname"), isEnabled))
			{
				lastError = clientWinMan.LastError;
				return false;
			}
			return true;
		}

		private int GetLastError(int errorCode)
		{
			// For example, 290 becomes 0xE60122.
			return errorCode + 0xE60000;
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
