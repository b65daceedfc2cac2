using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using MEXE02CommonLib;

namespace MEXE02
{
	/// <summary>
	/// System choice of NewFileFunction3: series tabs with their systems, the actuator of the
	/// chosen system, the wizard check and, with a "SystemSearchLogic" loaded, the detection of
	/// the axis the chosen system is connected on.
	/// </summary>
	public class SelectSystemDialog3 : SelectSystemDialog, IAddLogic, ILastError
	{
		protected IApplication app;
		protected int lastError;
		protected SystemSearchAllLogicImpl systemSearchLgc;
		protected Dictionary<string, SystemItem> systemItemTable = new Dictionary<string, SystemItem>();
		protected ComboBox actuatorComboBox = new ComboBox();
		protected CheckBox wizardCheckBox = new CheckBox();
		protected CheckBox axisDetectionCheckBox = new CheckBox();
		protected int axis = 0;
		protected bool isAxisFound = false;

		public SelectSystemDialog3(IApplication app)
		{
			this.app = app;
			actuatorComboBox.Name = "actuatorComboBox";
			actuatorComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			actuatorComboBox.Dock = DockStyle.Bottom;
			contentPanel.Controls.Add(actuatorComboBox);
			wizardCheckBox.Name = "wizardCheckBox";
			wizardCheckBox.Text = "Start the wizard";
			wizardCheckBox.AutoSize = true;
			axisDetectionCheckBox.Name = "axisDetectionCheckBox";
			axisDetectionCheckBox.Text = "Detect the axis";
			axisDetectionCheckBox.AutoSize = true;
			axisDetectionCheckBox.Enabled = false;
			buttonPanel.Controls.Add(wizardCheckBox);
			buttonPanel.Controls.Add(axisDetectionCheckBox);
			okButton.Click += OkButton_Click;
		}

		public bool AddLogic(string key, object o)
		{
			if(key == "SystemSearchLogic" && o is SystemSearchAllLogicImpl)
			{
				systemSearchLgc = (SystemSearchAllLogicImpl)o;
				axisDetectionCheckBox.Enabled = true;
				return true;
			}
			SetLastError(800);
			return false;
		}

		/// <summary>
		/// Every logic is optional: without a search logic the axis is not detected.
		/// </summary>
		public bool CheckSetLogic()
		{
			return true;
		}

		/// <summary>
		/// Sets the series and their systems: series name → the series' SystemItems.
		/// </summary>
		public void SetSelectList(Dictionary<string, IEnumerable<SystemItem>> selectList)
		{
			systemItemTable.Clear();
			foreach(KeyValuePair<string, IEnumerable<SystemItem>> pair in selectList)
			{
				ArrayList names = new ArrayList();
				foreach(SystemItem item in pair.Value)
				{
					systemItemTable[pair.Key + "\n" + item.SystemName] = item;
					names.Add(item.SystemName);
				}
				SetSystemNames(pair.Key, names);
			}
			OnSystemSelectionChanged();
		}

		/// <summary>
		/// Lists the actuators of the chosen system (SystemItem2), in their order.
		/// </summary>
		protected override void OnSystemSelectionChanged()
		{
			base.OnSystemSelectionChanged();
			actuatorComboBox.Items.Clear();
			SystemItem item;
			systemItemTable.TryGetValue(SeriesName + "\n" + SystemName, out item);
			SystemItem2 item2 = item as SystemItem2;
			if(item2 != null)
			{
				ArrayList actuators = new ArrayList(item2.ActuatorTable.Values);
				actuators.Sort(Comparer<ActuatorItem>.Create((a, b) => a.Order.CompareTo(b.Order)));
				foreach(ActuatorItem actuator in actuators)
				{
					actuatorComboBox.Items.Add(actuator.ActuatorName);
				}
				if(actuatorComboBox.Items.Count > 0)
				{
					actuatorComboBox.SelectedIndex = 0;
				}
			}
			actuatorComboBox.Visible = actuatorComboBox.Items.Count > 0;
		}

		/// <summary>
		/// With axis detection asked for, searches the connected units for the chosen system.
		/// </summary>
		private void OkButton_Click(object sender, EventArgs e)
		{
			isAxisFound = false;
			if(!axisDetectionCheckBox.Checked || systemSearchLgc == null)
			{
				return;
			}
			if(!systemSearchLgc.SearchSystem())
			{
				lastError = systemSearchLgc.LastError;
				ErrorMessageManager.GetErrorMessageManager().SetError(GetLastError(0xA60), lastError, MessageBoxButtons.OK);
				return;
			}
			foreach(DictionaryEntry entry in systemSearchLgc.Result)
			{
				SearchSystemItem found = entry.Value as SearchSystemItem;
				if(found != null && found.SeriesName == SeriesName && found.SystemName == SystemName)
				{
					axis = (int)entry.Key;
					isAxisFound = true;
					return;
				}
			}
		}

		public string ActuatorName
		{
			get { return actuatorComboBox.SelectedItem == null ? "" : (string)actuatorComboBox.SelectedItem; }
		}

		public bool IsWizard
		{
			get { return wizardCheckBox.Checked; }
			set { wizardCheckBox.Checked = value; }
		}

		/// <summary>
		/// True when the axis of the chosen system was detected.
		/// </summary>
		public bool IsAxisDetection
		{
			get { return isAxisFound; }
		}

		public int Axis
		{
			get { return axis; }
		}

		public int LastError
		{
			get { return lastError; }
		}

		protected virtual int GetLastError(int errorCode)
		{
			return errorCode + (int)LibraryCode.MEXE02_EXE + (int)ClassCode.SELECTSYSTEMDIALOG3;
		}

		protected void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
