/*
 * Keeps the client window's context menu in step with its main menu. LoadContextMenuItems stores
 * (text, key name) pairs read from XML. CreateContextMenu later rebuilds the ContextMenu from
 * those pairs. It registers each keyed item in the base class's menuItemTable so its clicks go to
 * the shared click handler, and it copies the enabled state of the main-menu item with the same
 * key. SetDocument only stores the document.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Xml;

namespace MEXE02CommonLib
{
	/// <summary>
	/// クライアントウィンドウのメニュー管理クラス（メインメニューとコンテキストメニュー）。
	/// クリックとポップアップはクライアントウィンドウが処理する。
	/// </summary>
	public class ClientMenuManager : MenuManager, IDocumentSetter
	{
		protected IDocument doc = null;
		protected ContextMenu contextMenu = null;
		// コンテキストメニューの定義（表示テキスト, ファンクションキー名）
		protected ArrayList contextMenuDefs = new ArrayList();

		public ClientMenuManager(ContextMenu contextMenu, MainMenu mainMenu, EventHandler clickEvt, EventHandler popupEvt)
			: base(mainMenu, clickEvt, popupEvt)
		{
			this.contextMenu = contextMenu;
		}

		public void SetDocument(IDocument doc)
		{
			this.doc = doc;
		}

		public virtual ContextMenu GetContextMenu()
		{
			return contextMenu;
		}

		/// <summary>
		/// 要素の子 &lt;menuitem text keyname&gt; をコンテキストメニューの定義として登録する。
		/// </summary>
		public virtual bool LoadContextMenuItems(XmlElement element)
		{
			lastError = 0;
			foreach(XmlNode node in element.ChildNodes)
			{
				XmlElement item = node as XmlElement;
				if(item == null || item.Name != "menuitem")
					continue;
				// GetAttribute gives "" for a missing attribute, so a menuitem without text fails
				// with error 290. Pairs already added before it remain in contextMenuDefs.
				if(item.GetAttribute("text").Equals(""))
				{
					SetLastError(290);
					return false;
				}
				contextMenuDefs.Add(new string[] { item.GetAttribute("text"), item.GetAttribute("keyname") });
			}
			return true;
		}

		/// <summary>
		/// コンテキストメニューを作り直す。有効・無効はメインメニューの同じファンクションに合わせる。
		/// </summary>
		public virtual void CreateContextMenu()
		{
			// Old items are dropped from menuItemTable before the menu is cleared, so a rebuild
			// leaves no table entries for items that are no longer shown.
			foreach(MenuItem old in contextMenu.MenuItems)
			{
				menuItemTable.Remove(old);
			}
			contextMenu.MenuItems.Clear();
			foreach(string[] def in contextMenuDefs)
			{
				MenuItem menuItem = new MenuItem(def[0]);
				// An entry with an empty key name becomes a plain item with no click handler, no
				// table entry and the default enabled state.
				if(!def[1].Equals(""))
				{
					if(clickEvt != null)
						menuItem.Click += clickEvt;
					menuItemTable.Add(menuItem, def[1]);
					// The enabled state is copied once, at build time. If no main-menu item has
					// this key, the context item keeps the MenuItem default and stays enabled.
					MenuItem mainItem = GetMenuItem(def[1]);
					if(mainItem != null)
						menuItem.Enabled = mainItem.Enabled;
				}
				contextMenu.MenuItems.Add(menuItem);
			}
		}
	}
}
