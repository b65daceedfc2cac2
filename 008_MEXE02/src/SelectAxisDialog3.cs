using System;
using System.Collections;
using System.Windows.Forms;
using MEXE02CommonLib;

namespace MEXE02
{
	/// <summary>
	/// Lists the axes on which a system was found (axis, series, system, ...) and lets the user
	/// choose one (ParentUploadFunction3).
	/// </summary>
	public class SelectAxisDialog3 : SelectDialogBase
	{
		protected ListView axisListView = new ListView();

		public SelectAxisDialog3()
		{
			Text = "Select axis";
			axisListView.Name = "axisListView";
			axisListView.Dock = DockStyle.Fill;
			axisListView.View = View.Details;
			axisListView.FullRowSelect = true;
			axisListView.MultiSelect = false;
			axisListView.HideSelection = false;
			axisListView.SelectedIndexChanged += (s, e) => okButton.Enabled = axisListView.SelectedItems.Count > 0;
			axisListView.DoubleClick += ChooseOnDoubleClick;
			contentPanel.Controls.Add(axisListView);
		}

		/// <summary>
		/// Adds a column header (listcol). The columns show, in order: axis, series, system,
		/// additional text.
		/// </summary>
		public void AddCol(string name)
		{
			axisListView.Columns.Add(name, 100);
		}

		/// <summary>
		/// Fills one row per axis whose search result is not null (axis number → SearchSystemItem).
		/// </summary>
		public void SetAxisTable(Hashtable axisTable)
		{
			axisListView.Items.Clear();
			ArrayList axes = new ArrayList(axisTable.Keys);
			axes.Sort();
			foreach(int axis in axes)
			{
				SearchSystemItem item = axisTable[axis] as SearchSystemItem;
				if(item == null)
				{
					continue;
				}
				ListViewItem row = new ListViewItem(new string[] {
					axis.ToString(), item.SeriesName, item.SystemName, item.AdditionalStrings });
				row.Tag = axis;
				axisListView.Items.Add(row);
			}
			if(axisListView.Items.Count > 0)
			{
				axisListView.Items[0].Selected = true;
			}
			okButton.Enabled = axisListView.SelectedItems.Count > 0;
		}

		public int GetAxis()
		{
			return (int)axisListView.SelectedItems[0].Tag;
		}
	}
}
