using System;
using System.Windows.Forms;

using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// On a new selection in a list view of address names: writes the selected name into the
	/// output control, formatted with the format text ({0} name, {1} write address, {2} read
	/// address, {3} the name's memo data); the series is the text of the series input control.
	/// </summary>
	public class ListViewChangeItemLogicImpl : IUpdateLogic, ILastError
	{
		protected InputSupportDataManager dataMan;
		protected string textFormat = "{0}";
		protected int lastError;

		public ListViewChangeItemLogicImpl(InputSupportDataManager dataMan)
		{
			this.dataMan = dataMan;
		}

		public string OutControlName { get; set; }

		public string SeriesInputControlName { get; set; }

		public void SetTextFormatItem(string text)
		{
			textFormat = text;
		}

		public bool Update(object ctrl)
		{
			lastError = 0;
			ListView list = ctrl as ListView;
			if (list == null || list.SelectedItems.Count == 0)
			{
				return true;
			}
			Control outCtrl = FindControl(list, OutControlName);
			Control seriesCtrl = FindControl(list, SeriesInputControlName);
			if (outCtrl == null || seriesCtrl == null)
			{
				lastError = 5393 + 0x18000000 + 0x04540000;
				return false;
			}
			string series = seriesCtrl.Text;
			string name = list.SelectedItems[0].Text;
			outCtrl.Text = string.Format(textFormat, name,
				dataMan.GetWriteAddress(series, name).ToString("X4"),
				dataMan.GetReadAddress(series, name).ToString("X4"),
				dataMan.GetOptionDataFromAddressName(series, name));
			return true;
		}

		/// <summary>A control of the same view, by name.</summary>
		private static Control FindControl(Control ctrl, string name)
		{
			Control root = ctrl;
			while (root.Parent != null)
			{
				root = root.Parent;
			}
			Control[] found = root.Controls.Find(name, true);
			return found.Length > 0 ? found[0] : null;
		}

		public int LastError
		{
			get { return lastError; }
		}
	}
}
