/*
 * Keeps shortcut button definitions read from XML and replays them into a ToolStripManager.
 * LoadItems turns each child element into an object[] definition, or a null for a separator, and
 * appends it to itemDefs in document order. SetToolStripItem clears the strip and rebuilds it from
 * that list, so it can be called again whenever the strip must be rebuilt from the same
 * definitions. Because LoadItems appends, calling it twice duplicates the entries.
 */
using System.Collections;
using System.Xml;

namespace MEXE02CommonLib
{
	/// <summary>
	/// ショートカットボタンの定義を保持し、ToolStripManager にボタンを作らせるクラス
	/// </summary>
	public class ToolStripDataManager : ILastError
	{
		protected ToolStripManager toolStripMan = null;
		// 定義: object[]{name, text, imageIndex, string[][] menuItems, bool radio}、区切り線は null
		protected ArrayList itemDefs = new ArrayList();
		protected int lastError = 0;

		public ToolStripDataManager(ToolStripManager toolStripMan)
		{
			this.toolStripMan = toolStripMan;
		}

		public int LastError
		{
			get { return lastError; }
		}

		/// <summary>
		/// 要素の子 &lt;button name text imageindex&gt;（子に &lt;menuitem name text/&gt; でドロップダウン）
		/// 、&lt;radiobutton name text imageindex&gt;（ToolStripRadioBotton）と &lt;separator/&gt; を定義として登録する。
		/// </summary>
		public virtual bool LoadItems(XmlElement element)
		{
			lastError = 0;
			foreach(XmlNode node in element.ChildNodes)
			{
				XmlElement item = node as XmlElement;
				if(item == null)
					continue;
				if(item.Name == "separator")
				{
					itemDefs.Add(null);
					continue;
				}
				if(item.Name != "button" && item.Name != "radiobutton")
					continue;
				string name = item.GetAttribute("name");
				// A missing imageindex leaves -1; an empty name or an unparsable imageindex fails
				// with 290.
				int imageIndex = -1;
				if(name.Equals("") || (!item.GetAttribute("imageindex").Equals("")
					&& !int.TryParse(item.GetAttribute("imageindex"), out imageIndex)))
				{
					SetLastError(290);
					return false;
				}
				// Only direct menuitem children count. An empty list becomes a zero-length array,
				// which AddButton treats as a plain or radio button.
				ArrayList menuItems = new ArrayList();
				foreach(XmlNode child in item.ChildNodes)
				{
					XmlElement menuItem = child as XmlElement;
					if(menuItem != null && menuItem.Name == "menuitem")
						menuItems.Add(new string[] { menuItem.GetAttribute("name"), menuItem.GetAttribute("text") });
				}
				// Slot order matters: SetToolStripItem casts slots 0 to 4 back as name, text,
				// imageIndex, menu items and the radio flag.
				itemDefs.Add(new object[] { name, item.GetAttribute("text"), imageIndex,
					(string[][])menuItems.ToArray(typeof(string[])), item.Name == "radiobutton" });
			}
			return true;
		}

		/// <summary>
		/// 定義どおりにボタンを作り直す。
		/// </summary>
		public virtual void SetToolStripItem()
		{
			// Clearing first keeps repeated calls from stacking duplicate items.
			toolStripMan.ResetButton();
			foreach(object[] def in itemDefs)
			{
				if(def == null)
					toolStripMan.AddSeparator();
				else
					toolStripMan.AddButton((string)def[0], (string)def[1], (int)def[2], (string[][])def[3], (bool)def[4]);
			}
		}

		private int GetLastError(int errorCode)
		{
			return errorCode + 0xE40000;
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
