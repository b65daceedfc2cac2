using System;
using System.Collections;
using System.Windows.Forms;
using System.Xml;

namespace MEXE02CommonLib
{
	/// <summary>
	/// メニュー管理クラス。メニューアイテムとファンクションのキー名を対応付ける。
	/// フレームウィンドウのメニューでは、クリックされたアイテムのアプリケーションファンクションを実行する。
	/// </summary>
	public class MenuManager : ILastError
	{
		protected Menu menu = null;
		protected EventHandler clickEvt = null;
		protected EventHandler popupEvt = null;
		protected IApplication app = null;

		// ファンクションキー名 → MenuItem
		protected Hashtable funcKeyTable = new Hashtable();
		// MenuItem → ファンクションキー名
		protected Hashtable menuItemTable = new Hashtable();

		protected int lastError = 0;

		/// <summary>
		/// クリック・ポップアップを呼び出し側が処理するメニュー
		/// </summary>
		public MenuManager(Menu menu, EventHandler clickEvt, EventHandler popupEvt)
		{
			this.menu = menu;
			this.clickEvt = clickEvt;
			this.popupEvt = popupEvt;
		}

		/// <summary>
		/// アプリケーションファンクションを実行するフレームウィンドウのメニュー
		/// </summary>
		public MenuManager(IApplication app, Menu menu)
		{
			this.app = app;
			this.menu = menu;
			this.clickEvt = new EventHandler(OnMenuItemClick);
			this.popupEvt = new EventHandler(OnMenuItemPopup);
		}

		public virtual int LastError
		{
			get { return lastError; }
		}

		/// <summary>
		/// 要素の子 &lt;menuitem text keyname shortcut mergetype mergeorder&gt; を入れ子のまま
		/// メニューに追加する。text="-" は区切り線。
		/// </summary>
		public virtual bool LoadMenuItems(XmlElement element)
		{
			return LoadMenuItems(menu, element);
		}

		protected virtual bool LoadMenuItems(Menu parent, XmlElement element)
		{
			lastError = 0;
			foreach(XmlNode node in element.ChildNodes)
			{
				XmlElement item = node as XmlElement;
				if(item == null || item.Name != "menuitem")
					continue;
				string text = item.GetAttribute("text");
				if(text.Equals(""))
				{
					SetLastError(290);
					return false;
				}
				Shortcut shortcut = Shortcut.None;
				MenuMerge mergeType = MenuMerge.Add;
				int mergeOrder = 0;
				try
				{
					if(!item.GetAttribute("shortcut").Equals(""))
						shortcut = (Shortcut)Enum.Parse(typeof(Shortcut), item.GetAttribute("shortcut"));
					if(!item.GetAttribute("mergetype").Equals(""))
						mergeType = (MenuMerge)Enum.Parse(typeof(MenuMerge), item.GetAttribute("mergetype"));
					if(!item.GetAttribute("mergeorder").Equals(""))
						mergeOrder = int.Parse(item.GetAttribute("mergeorder"));
				}
				catch(Exception)
				{
					SetLastError(291);
					return false;
				}
				MenuItem menuItem = AddMenuItem(parent, text, item.GetAttribute("keyname"), shortcut);
				if(menuItem == null)
					return false;
				menuItem.MergeType = mergeType;
				menuItem.MergeOrder = mergeOrder;
				// The first check mark, e.g. of a bar shown from the start.
				menuItem.Checked = item.GetAttribute("checked") == "true";
				if(!LoadMenuItems(menuItem, item))
					return false;
			}
			return true;
		}

		/// <summary>
		/// メニューアイテムを追加する。funcKey が空のアイテムはファンクションを持たない。
		/// </summary>
		public virtual MenuItem AddMenuItem(Menu parent, string text, string funcKey, Shortcut shortcut)
		{
			lastError = 0;
			if(!funcKey.Equals("") && funcKeyTable.ContainsKey(funcKey))
			{
				SetLastError(480);
				return null;
			}
			MenuItem menuItem = new MenuItem(text);
			menuItem.Shortcut = shortcut;
			// Mono's MDI menu merge raises the events on copies of the item; the handlers still get the
			// item itself as sender, as under .NET, and the copy shown takes the state of the items.
			if(clickEvt != null)
				menuItem.Click += (sender, e) => clickEvt(menuItem, e);
			if(popupEvt != null)
				menuItem.Popup += (sender, e) => { popupEvt(menuItem, e); UpdateShownItems(menuItem, (MenuItem)sender); };
			parent.MenuItems.Add(menuItem);
			if(!funcKey.Equals(""))
			{
				funcKeyTable.Add(funcKey, menuItem);
				menuItemTable.Add(menuItem, funcKey);
			}
			return menuItem;
		}

		/// <summary>
		/// ファンクションキー名からメニューアイテムを取得する（無ければ null）
		/// </summary>
		public virtual MenuItem GetMenuItem(string funcKey)
		{
			return (MenuItem)funcKeyTable[funcKey];
		}

		/// <summary>
		/// メニューアイテムのファンクションキー名を取得する（無ければ ""）
		/// </summary>
		public virtual string GetFunctionName(MenuItem menuItem)
		{
			lastError = 0;
			string name = (menuItem == null) ? null : (string)menuItemTable[menuItem];
			if(name == null)
			{
				SetLastError(613);
				return "";
			}
			return name;
		}

		public virtual bool SetMenuItemChecked(string funcKey, bool isChecked)
		{
			lastError = 0;
			MenuItem menuItem = GetMenuItem(funcKey);
			if(menuItem == null)
			{
				SetLastError(613);
				return false;
			}
			menuItem.Checked = isChecked;
			return true;
		}

		/// <summary>
		/// ファンクションの有効・無効をメニューに反映する。メニューに無いキーは何もしない。
		/// </summary>
		public virtual void SetMenuItemEnabled(string funcKey, bool isEnabled)
		{
			MenuItem menuItem = GetMenuItem(funcKey);
			if(menuItem != null)
				menuItem.Enabled = isEnabled;
		}

		// Under .NET a merged MDI menu shares its items' state with the frame's and the document window's
		// own items; Mono copies them once per window, so as a copy opens its items take their state.
		protected virtual void UpdateShownItems(MenuItem original, MenuItem shown)
		{
			MainMenu mainMenu = original.GetMainMenu();
			Form form = (mainMenu == null || shown == original) ? null : mainMenu.GetForm();
			if(form == null)
				return;
			Form frame = form.IsMdiChild ? form.MdiParent : form;
			ArrayList path = new ArrayList();
			for(Menu item = original; item is MenuItem; item = ((MenuItem)item).Parent)
				path.Insert(0, ((MenuItem)item).Text);
			foreach(Form owner in new Form[] { frame, frame.ActiveMdiChild })
			{
				Menu own = (owner == null) ? null : owner.Menu;
				for(int i = 0; i < path.Count && own != null; i++)
				{
					Menu parent = own;
					own = null;
					foreach(MenuItem item in parent.MenuItems)
						if(item.Text == (string)path[i])
							own = item;
				}
				if(own == null)
					continue;
				foreach(MenuItem item in own.MenuItems)
					foreach(MenuItem copy in shown.MenuItems)
						if(copy.Text == item.Text && item.Text != "-")
						{
							copy.Enabled = item.Enabled;
							copy.Checked = item.Checked;
						}
			}
		}

		// Frame menu: a leaf item runs its application function on click.
		protected virtual void OnMenuItemClick(object sender, EventArgs e)
		{
			MenuItem menuItem = (MenuItem)sender;
			if(menuItem.MenuItems.Count == 0)
				DoFunction(menuItem);
		}

		// Frame menu: a sub menu runs its function (for example WindowMenuPopupFunction) as it opens.
		protected virtual void OnMenuItemPopup(object sender, EventArgs e)
		{
			DoFunction((MenuItem)sender);
		}

		protected virtual void DoFunction(MenuItem menuItem)
		{
			string name = (string)menuItemTable[menuItem];
			if(name == null || app == null)
				return;
			IFunction function = app.GetFunction(name);
			if(function != null)
				function.DoFunction();
		}

		private int GetLastError(int errorCode)
		{
			return errorCode + 0xD10000;
		}

		protected void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
