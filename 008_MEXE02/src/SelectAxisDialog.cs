using System;
using System.Collections;
using System.Windows.Forms;
using MEXE02CommonLib;

namespace MEXE02
{
	/// <summary>
	/// Lets the user choose one axis of a series (ParentUploadFunction when the series has several).
	/// </summary>
	public class SelectAxisDialog : SelectDialogBase
	{
		protected ListBox axisListBox = new ListBox();

		public SelectAxisDialog()
		{
			Text = "Select axis";
			axisListBox.Name = "axisListBox";
			axisListBox.Dock = DockStyle.Fill;
			axisListBox.SelectedIndexChanged += (s, e) => okButton.Enabled = axisListBox.SelectedIndex >= 0;
			axisListBox.DoubleClick += ChooseOnDoubleClick;
			contentPanel.Controls.Add(axisListBox);
		}

		/// <summary>
		/// Fills the list with the axis numbers of the given AxisItems.
		/// </summary>
		public void SetAxisList(ArrayList axisList)
		{
			axisListBox.Items.Clear();
			foreach(AxisItem item in axisList)
			{
				axisListBox.Items.Add(item.Axis);
			}
			okButton.Enabled = false;
		}

		/// <summary>
		/// Preselects the given axis number.
		/// </summary>
		public void SetAxis(int axis)
		{
			axisListBox.SelectedItem = axis;
		}

		public int SelectAxis
		{
			get { return (int)axisListBox.SelectedItem; }
		}
	}
}
