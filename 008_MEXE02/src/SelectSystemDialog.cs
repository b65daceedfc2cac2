using System;
using System.Collections;
using System.Windows.Forms;

namespace MEXE02
{
	/// <summary>
	/// Choice of a system for a new document: one tab per series, each with the list of its
	/// systems.
	/// </summary>
	public class SelectSystemDialog : SelectDialogBase
	{
		protected TabControl seriesTabControl = new TabControl();

		public SelectSystemDialog()
		{
			Text = "New";
			seriesTabControl.Name = "seriesTabControl";
			seriesTabControl.Dock = DockStyle.Fill;
			seriesTabControl.SelectedIndexChanged += (s, e) => OnSystemSelectionChanged();
			contentPanel.Controls.Add(seriesTabControl);
			okButton.Enabled = false;
		}

		/// <summary>
		/// Sets the series and their systems: series name → system table (system name → SystemItem).
		/// </summary>
		public void SetSelectList(Hashtable selectList)
		{
			foreach(DictionaryEntry entry in selectList)
			{
				SetSystemNames((string)entry.Key, ((Hashtable)entry.Value).Keys);
			}
			OnSystemSelectionChanged();
		}

		/// <summary>
		/// The tab of a series, made on first use.
		/// </summary>
		protected TabPage AddSeriesPage(string seriesName)
		{
			if(seriesTabControl.TabPages.ContainsKey(seriesName))
			{
				return seriesTabControl.TabPages[seriesName];
			}
			TabPage page = new TabPage(seriesName);
			page.Name = seriesName;
			ListBox systemListBox = new ListBox();
			systemListBox.Dock = DockStyle.Fill;
			systemListBox.Sorted = true;
			systemListBox.SelectedIndexChanged += (s, e) => OnSystemSelectionChanged();
			systemListBox.DoubleClick += ChooseOnDoubleClick;
			page.Controls.Add(systemListBox);
			seriesTabControl.TabPages.Add(page);
			return page;
		}

		protected void SetSystemNames(string seriesName, IEnumerable systemNames)
		{
			ListBox systemListBox = (ListBox)AddSeriesPage(seriesName).Controls[0];
			systemListBox.Items.Clear();
			foreach(string name in systemNames)
			{
				systemListBox.Items.Add(name);
			}
		}

		/// <summary>
		/// OK is possible only while a system is selected.
		/// </summary>
		protected virtual void OnSystemSelectionChanged()
		{
			okButton.Enabled = SystemName != "";
		}

		public string SeriesName
		{
			get
			{
				TabPage page = seriesTabControl.SelectedTab;
				return page == null ? "" : page.Name;
			}
		}

		public string SystemName
		{
			get
			{
				TabPage page = seriesTabControl.SelectedTab;
				if(page == null)
				{
					return "";
				}
				object item = ((ListBox)page.Controls[0]).SelectedItem;
				return item == null ? "" : (string)item;
			}
		}
	}
}
