using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using MEXE02CommonLib;

namespace MEXE02
{
	/// <summary>
	/// System choice of NewFileFunction2: the series tabs exist from the start (so that the XML
	/// can colour them) and a check box asks for the system's wizard.
	/// </summary>
	public class SelectSystemDialog2 : SelectSystemDialog
	{
		protected IApplication app;
		/// <summary>Registered data name of the data manager (selectsystemdialog dataman).</summary>
		protected string dataManagerName;
		protected CheckBox wizardCheckBox = new CheckBox();

		public SelectSystemDialog2(string dataman, IApplication app)
		{
			this.app = app;
			dataManagerName = dataman;
			foreach(ISeries series in app.GetSeries())
			{
				AddSeriesPage(series.SeriesName);
			}
			wizardCheckBox.Name = "wizardCheckBox";
			wizardCheckBox.Text = "Start the wizard";
			wizardCheckBox.AutoSize = true;
			buttonPanel.Controls.Add(wizardCheckBox);
		}

		/// <summary>
		/// Gives each named series tab its colour.
		/// </summary>
		public bool SetTabPageColors(Dictionary<string, Color> tabColors)
		{
			foreach(KeyValuePair<string, Color> pair in tabColors)
			{
				if(!ContainTabPage(pair.Key))
				{
					return false;
				}
				TabPage page = seriesTabControl.TabPages[pair.Key];
				page.UseVisualStyleBackColor = false;
				page.BackColor = pair.Value;
			}
			return true;
		}

		public bool ContainTabPage(string keyName)
		{
			return seriesTabControl.TabPages.ContainsKey(keyName);
		}

		public bool IsWizard
		{
			get { return wizardCheckBox.Checked; }
		}
	}
}
