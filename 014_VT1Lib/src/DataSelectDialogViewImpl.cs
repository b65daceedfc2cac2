/*
 * Builds a dialog where the user picks range 1 or 2 and checks axes and options. The check boxes
 * are created from consecutive resource keys. InitializeResource must run before the dialog is
 * used, so that the check box lists exist. InitializeView registers this dialog with the view-data
 * manager, which then fills it, and UpdateView passes refreshes on to the same manager. Range,
 * SelectedInfo and IsOptionChecked read the live state of the controls rather than a stored copy.
 * Errors from the manager are copied into LastError.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// Data-selection dialog: range 1 (radioRange1, the axes of the current type) or range 2
	/// (radioRange2, the axes checked below), one check box per resource "Axis&lt;n&gt;" and per
	/// option "Option&lt;n&gt;". The other resource entries are texts keyed by control name.
	/// </summary>
	public class DataSelectDialogViewImpl : Form, ILastError
	{
		protected DataSelectDialogViewDataManagerImpl vdataMan;
		protected int lastError;

		private RadioButton radioRange1;
		private RadioButton radioRange2;
		private FlowLayoutPanel axisPanel;
		private FlowLayoutPanel optionPanel;
		private Button buttonOk;
		private Button buttonCancel;
		private List<CheckBox> axisChecks = new List<CheckBox>();
		private List<CheckBox> optionChecks = new List<CheckBox>();

		public DataSelectDialogViewImpl(DataSelectDialogViewDataManagerImpl vdataMan)
		{
			this.vdataMan = vdataMan;
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			radioRange1 = new RadioButton();
			radioRange2 = new RadioButton();
			axisPanel = new FlowLayoutPanel();
			optionPanel = new FlowLayoutPanel();
			buttonOk = new Button();
			buttonCancel = new Button();
			SuspendLayout();

			radioRange1.Name = "radioRange1";
			radioRange1.Text = "Axes of the current type";
			radioRange1.Location = new Point(12, 12);
			radioRange1.Size = new Size(300, 20);
			radioRange1.Checked = true;
			radioRange1.CheckedChanged += new EventHandler(OnRangeChanged);
			radioRange2.Name = "radioRange2";
			radioRange2.Text = "Selected axes";
			radioRange2.Location = new Point(12, 34);
			radioRange2.Size = new Size(300, 20);
			axisPanel.Name = "axisPanel";
			axisPanel.Location = new Point(30, 56);
			axisPanel.Size = new Size(282, 60);
			axisPanel.Enabled = false;
			optionPanel.Name = "optionPanel";
			optionPanel.FlowDirection = FlowDirection.TopDown;
			optionPanel.Location = new Point(12, 120);
			optionPanel.Size = new Size(300, 60);
			buttonOk.Name = "buttonOk";
			buttonOk.Text = "OK";
			buttonOk.DialogResult = DialogResult.OK;
			buttonOk.Location = new Point(156, 190);
			buttonOk.Size = new Size(75, 25);
			buttonCancel.Name = "buttonCancel";
			buttonCancel.Text = "Cancel";
			buttonCancel.DialogResult = DialogResult.Cancel;
			buttonCancel.Location = new Point(237, 190);
			buttonCancel.Size = new Size(75, 25);

			Name = "DataSelectDialogViewImpl";
			ClientSize = new Size(324, 227);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			AcceptButton = buttonOk;
			CancelButton = buttonCancel;
			Controls.AddRange(new Control[] { radioRange1, radioRange2, axisPanel, optionPanel, buttonOk, buttonCancel });
			ResumeLayout(false);
		}

		private void OnRangeChanged(object sender, EventArgs e)
		{
			// In WinForms a child reports Enabled as false while its parent is disabled. So under
			// range 1 every entry of SelectedInfo is false, even for checked boxes.
			axisPanel.Enabled = radioRange2.Checked;
		}

		/// <summary>Creates the axis and option check boxes and sets the texts from the resource table.</summary>
		public virtual void InitializeResource(Hashtable resTbl)
		{
			AddChecks(resTbl, "Axis", axisPanel, axisChecks);
			AddChecks(resTbl, "Option", optionPanel, optionChecks);
			// Runs after the boxes exist and covers the form's direct controls. The boxes inside
			// the panels already got their texts one by one in AddChecks.
			ResourceUtil.ResourceSet(this, Controls.GetEnumerator(), resTbl);
		}

		private void AddChecks(Hashtable resTbl, string prefix, Panel panel, List<CheckBox> checks)
		{
			// Numbering must be consecutive from 1. With Axis1, Axis2 and Axis4 present, only two
			// boxes are made, because the loop stops at the missing Axis3.
			for (int n = 1; resTbl.ContainsKey(prefix + n); n++)
			{
				CheckBox check = new CheckBox();
				// The Name equals the resource key, so ResourceSet finds this box's text in
				// resTbl.
				check.Name = prefix + n;
				check.AutoSize = true;
				checks.Add(check);
				panel.Controls.Add(check);
				ResourceUtil.ResourceSet(null, new Control[] { check }.GetEnumerator(), resTbl);
			}
		}

		public virtual bool InitializeView()
		{
			lastError = 0;
			// The view is handed over before InitializeView so the manager can reach the dialog
			// while it fills it.
			vdataMan.SetView(this);
			if (!vdataMan.InitializeView())
			{
				lastError = vdataMan.LastError;
				return false;
			}
			return true;
		}

		public virtual bool UpdateView()
		{
			lastError = 0;
			if (!vdataMan.UpdateView())
			{
				lastError = vdataMan.LastError;
				return false;
			}
			return true;
		}

		/// <summary>1: the axes of the current type, 2: the checked axes.</summary>
		public virtual int Range
		{
			get { return radioRange2.Checked ? 2 : 1; }
		}

		/// <summary>Per axis: checked and enabled.</summary>
		public virtual List<bool> SelectedInfo
		{
			// Entry i belongs to resource "Axis" + (i + 1), in the order the boxes were created.
			get { return axisChecks.ConvertAll(c => c.Checked && c.Enabled); }
		}

		public virtual List<bool> IsOptionChecked
		{
			get { return optionChecks.ConvertAll(c => c.Checked && c.Enabled); }
		}

		public int LastError
		{
			get { return lastError; }
		}
	}
}
