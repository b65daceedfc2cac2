using System.Windows.Forms;

using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// Keeps a list view's selection across updates: remembers the selected item and selects the
	/// item of the same text again when the list lost its selection.
	/// </summary>
	public class ListViewReSelectedItemLogicImpl : IUpdateLogic, ILastError
	{
		protected string selectedText;
		protected int lastError;

		public bool Update(object ctrl)
		{
			lastError = 0;
			ListView list = ctrl as ListView;
			if (list == null)
			{
				return true;
			}
			if (list.SelectedItems.Count > 0)
			{
				selectedText = list.SelectedItems[0].Text;
				return true;
			}
			if (selectedText != null)
			{
				ListViewItem item = list.FindItemWithText(selectedText);
				if (item != null)
				{
					item.Selected = true;
					item.EnsureVisible();
				}
			}
			return true;
		}

		public int LastError
		{
			get { return lastError; }
		}
	}
}
