using System;
using System.Collections;
using System.Windows.Forms;
using MEXE02CommonLib;

namespace MEXE02
{
	/// <summary>
	/// Lets the user choose one series (ParentUploadFunction when the application has several).
	/// </summary>
	public class SelectSeriesDialog : SelectDialogBase
	{
		protected ListBox seriesListBox = new ListBox();

		public SelectSeriesDialog()
		{
			Text = "Select series";
			seriesListBox.Name = "seriesListBox";
			seriesListBox.Dock = DockStyle.Fill;
			seriesListBox.SelectedIndexChanged += (s, e) => okButton.Enabled = seriesListBox.SelectedIndex >= 0;
			seriesListBox.DoubleClick += ChooseOnDoubleClick;
			contentPanel.Controls.Add(seriesListBox);
		}

		/// <summary>
		/// Fills the list with the names of the given ISeries; the first one is selected.
		/// </summary>
		public void SetSeriesList(ArrayList seriesList)
		{
			seriesListBox.Items.Clear();
			foreach(ISeries series in seriesList)
			{
				seriesListBox.Items.Add(series.SeriesName);
			}
			if(seriesListBox.Items.Count > 0)
			{
				seriesListBox.SelectedIndex = 0;
			}
			okButton.Enabled = seriesListBox.SelectedIndex >= 0;
		}

		public string SeriesName
		{
			get { return (string)seriesListBox.SelectedItem; }
		}
	}
}
