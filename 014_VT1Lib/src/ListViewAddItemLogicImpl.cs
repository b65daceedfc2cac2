using System.Collections.Generic;
using System.Windows.Forms;

using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// Fills a list view with the network-address names of a series and group; each item also
	/// shows the name's write and read address (hex) when the list has columns for them.
	/// </summary>
	public class ListViewAddItemLogicImpl : IInitializeLogic, ILastError
	{
		protected InputSupportDataManager dataMan;
		protected int lastError;

		public ListViewAddItemLogicImpl(InputSupportDataManager dataMan)
		{
			this.dataMan = dataMan;
		}

		public string SeriesName { get; set; }

		public string GroupName { get; set; }

		public bool Initialize(Control ctrl)
		{
			lastError = 0;
			ListView list = ctrl as ListView;
			if (list == null)
			{
				return true;
			}
			List<string> names = dataMan.GetAddressNameListViewItem(SeriesName, GroupName);
			list.BeginUpdate();
			list.Items.Clear();
			if (names != null)
			{
				foreach (string name in names)
				{
					ListViewItem item = new ListViewItem(name);
					item.Name = name;
					item.SubItems.Add(dataMan.GetWriteAddress(SeriesName, name).ToString("X4"));
					item.SubItems.Add(dataMan.GetReadAddress(SeriesName, name).ToString("X4"));
					list.Items.Add(item);
				}
			}
			list.EndUpdate();
			return true;
		}

		public bool Finalize()
		{
			return true;
		}

		public int LastError
		{
			get { return lastError; }
		}
	}
}
