/*
 * Fills a client window's ToolStrip with plain, radio or split buttons and separators, and
 * forwards clicks on drop-down menu items through one event. AddButton picks the item type from
 * its arguments, and ResetButton empties the strip so callers can rebuild it. Each menu item keeps
 * its Name, which lets a subscriber tell items apart through the sender.
 */
using System;
using System.Windows.Forms;

namespace MEXE02CommonLib
{
	/// <summary>
	/// クライアントウィンドウのショートカットボタン（ToolStrip）管理クラス。
	/// ドロップダウンのメニュー項目のクリックは ToolStrip_OnMenuItemClick で通知する
	/// （sender はクリックされた項目）。ボタン自体のクリックは ToolStrip の ItemClicked で届く。
	/// </summary>
	public class ToolStripManager
	{
		protected ToolStrip toolStrip = null;

		public event EventHandler ToolStrip_OnMenuItemClick;

		public ToolStripManager(ToolStrip toolStrip)
		{
			this.toolStrip = toolStrip;
		}

		/// <summary>
		/// ボタンを追加する。menuItems（名前, 表示テキスト の組）があればスプリットボタン、radio ならラジオボタンにする。
		/// </summary>
		public virtual ToolStripItem AddButton(string name, string text, int imageIndex, string[][] menuItems, bool radio = false)
		{
			ToolStripItem button;
			// Menu items take precedence over radio, so a definition with both becomes a split
			// button. In each pair, index 0 is the Name and index 1 is the shown text.
			if(menuItems != null && menuItems.Length > 0)
			{
				ToolStripSplitButton splitButton = new ToolStripSplitButton();
				foreach(string[] menuItem in menuItems)
				{
					ToolStripMenuItem item = new ToolStripMenuItem(menuItem[1]);
					item.Name = menuItem[0];
					item.Click += new EventHandler(OnMenuItemClick);
					splitButton.DropDownItems.Add(item);
				}
				button = splitButton;
			}
			else
			{
				button = radio ? new ToolStripRadioBotton() : new ToolStripButton();
			}
			button.Name = name;
			button.Text = text;
			// ImageIndex refers to the ToolStrip's ImageList; -1 leaves the button without an
			// image.
			button.ImageIndex = imageIndex;
			button.TextImageRelation = TextImageRelation.ImageBeforeText;
			button.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			button.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			toolStrip.Items.Add(button);
			return button;
		}

		public virtual void AddSeparator()
		{
			toolStrip.Items.Add(new ToolStripSeparator());
		}

		/// <summary>
		/// すべてのボタンを外す。
		/// </summary>
		public virtual void ResetButton()
		{
			// This also removes separators, leaving the strip empty before definitions are
			// replayed.
			toolStrip.Items.Clear();
		}

		protected virtual void OnMenuItemClick(object sender, EventArgs e)
		{
			// The null check covers the case where no handler is subscribed; the clicked
			// ToolStripMenuItem is passed on as sender.
			if(ToolStrip_OnMenuItemClick != null)
				ToolStrip_OnMenuItemClick(sender, e);
		}
	}
}
