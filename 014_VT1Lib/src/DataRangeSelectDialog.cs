/*
 * Builds a modal dialog where the user picks one range and three options, and keeps those choices
 * after it closes. Callers add ranges with AddRangeData and texts with AddResource before showing
 * the dialog. OnLoad applies the texts to the form's controls and to the range buttons. It then
 * checks the button of the active view, if that view has one. OnClosed copies the checked button's
 * Tag and the three check boxes into fields that the read-only properties return. It runs on every
 * close, so the values come from the last close, whether the user pressed OK or Cancel.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// Range selection before a download, initialize or verify: "all data" (range 0) or one
	/// range per rangedata entry (key = view name, also the default text), plus the options
	/// "modified data only", "verify afterwards" and "show the last result only".
	/// The range of the active view is preselected. Texts come from resdef entries keyed by the
	/// control names (radioAll, checkDiff, checkVerify, checkViewResult, buttonOk, buttonCancel,
	/// and the range keys).
	/// </summary>
	public class DataRangeSelectDialog : Form, ILastError, IResourceData
	{
		private AxisManager axisMan;
		private ClientWindowManager cltWinMan;
		private Hashtable resourceTable = new Hashtable();
		private ArrayList rangeKeys = new ArrayList();
		/// <summary>
		/// Maps each range key to its number. It is used to reject duplicate keys and to test
		/// whether the active view has a range button.
		/// </summary>
		private Hashtable rangeTable = new Hashtable();
		private int lastError;
		/// <summary>
		/// Set to 0 when radioAll is checked, because radioAll carries no Tag.
		/// </summary>
		private int range;
		private bool isDiffDownload;
		private bool isVerify;
		private bool viewResult;

		private FlowLayoutPanel rangePanel;
		private RadioButton radioAll;
		private CheckBox checkDiff;
		private CheckBox checkVerify;
		private CheckBox checkViewResult;
		private Button buttonOk;
		private Button buttonCancel;

		public DataRangeSelectDialog(AxisManager axisMan, ClientWindowManager cltWinMan)
		{
			this.axisMan = axisMan;
			this.cltWinMan = cltWinMan;
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			rangePanel = new FlowLayoutPanel();
			radioAll = new RadioButton();
			checkDiff = new CheckBox();
			checkVerify = new CheckBox();
			checkViewResult = new CheckBox();
			buttonOk = new Button();
			buttonCancel = new Button();
			SuspendLayout();

			rangePanel.Name = "rangePanel";
			rangePanel.FlowDirection = FlowDirection.TopDown;
			rangePanel.Location = new Point(12, 12);
			rangePanel.Size = new Size(260, 110);
			rangePanel.AutoScroll = true;
			radioAll.Name = "radioAll";
			radioAll.Text = "All data";
			radioAll.AutoSize = true;
			radioAll.Checked = true;
			rangePanel.Controls.Add(radioAll);

			checkDiff.Name = "checkDiff";
			checkDiff.Text = "Modified data only";
			checkDiff.Location = new Point(12, 128);
			checkDiff.Size = new Size(260, 20);
			checkVerify.Name = "checkVerify";
			checkVerify.Text = "Verify afterwards";
			checkVerify.Location = new Point(12, 150);
			checkVerify.Size = new Size(260, 20);
			checkViewResult.Name = "checkViewResult";
			checkViewResult.Text = "Show the last result only";
			checkViewResult.Location = new Point(12, 172);
			checkViewResult.Size = new Size(260, 20);

			buttonOk.Name = "buttonOk";
			buttonOk.Text = "OK";
			buttonOk.DialogResult = DialogResult.OK;
			buttonOk.Location = new Point(116, 200);
			buttonOk.Size = new Size(75, 25);
			buttonCancel.Name = "buttonCancel";
			buttonCancel.Text = "Cancel";
			buttonCancel.DialogResult = DialogResult.Cancel;
			buttonCancel.Location = new Point(197, 200);
			buttonCancel.Size = new Size(75, 25);

			Name = "DataRangeSelectDialog";
			Text = "Select range";
			ClientSize = new Size(284, 237);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			AcceptButton = buttonOk;
			CancelButton = buttonCancel;
			Controls.AddRange(new Control[] { rangePanel, checkDiff, checkVerify, checkViewResult, buttonOk, buttonCancel });
			Load += new EventHandler(OnLoad);
			FormClosed += new FormClosedEventHandler(OnClosed);
			ResumeLayout(false);
		}

		/// <summary>Adds a range choice: key is the view name shown (or its resource key), range its number.</summary>
		public bool AddRangeData(string key, string rangeNo)
		{
			int no;
			// Input fails with code 290 if rangeNo is not an integer ("3" gives 3, "x" fails) or
			// if the key already exists. A second button with the same Name would make the
			// Controls[key] lookup in OnLoad ambiguous.
			if (!int.TryParse(rangeNo, out no) || rangeTable.ContainsKey(key))
			{
				SetLastError(290);
				return false;
			}
			rangeTable.Add(key, no);
			rangeKeys.Add(key);
			RadioButton radio = new RadioButton();
			// The key is used as Name so OnLoad can find this button through
			// rangePanel.Controls[active], and so ResourceUtil can match a resdef entry by name.
			// Because it shares rangePanel with radioAll, WinForms makes the buttons mutually
			// exclusive.
			radio.Name = key;
			radio.Text = key;
			radio.AutoSize = true;
			radio.Tag = no;
			rangePanel.Controls.Add(radio);
			return true;
		}

		public bool AddResource(string keyName, object resource)
		{
			// Fails with code 512 on an empty key, a null resource or a repeated key, so the first
			// text given for a key is the one kept.
			if (keyName.Equals("") || resource == null || resourceTable.ContainsKey(keyName))
			{
				SetLastError(512);
				return false;
			}
			resourceTable.Add(keyName, resource);
			return true;
		}

		private void OnLoad(object sender, EventArgs e)
		{
			// Two calls are needed because the range buttons are children of rangePanel, not of
			// the form itself.
			ResourceUtil.ResourceSet(this, Controls.GetEnumerator(), resourceTable);
			ResourceUtil.ResourceSet(rangePanel, rangePanel.Controls.GetEnumerator(), resourceTable);
			// The range of the active view is offered first.
			radioAll.Checked = true;
			// radioAll was checked first, so "all data" stays selected when no manager is given,
			// no view is active, or the active view has no range.
			string active = cltWinMan != null ? cltWinMan.ActiveViewManagerName : null;
			if (active != null && rangeTable.ContainsKey(active))
			{
				((RadioButton)rangePanel.Controls[active]).Checked = true;
			}
			// The options are cleared on every load, so a reopened dialog does not keep the
			// previous choices.
			checkDiff.Checked = false;
			checkVerify.Checked = false;
			checkViewResult.Checked = false;
		}

		private void OnClosed(object sender, FormClosedEventArgs e)
		{
			range = 0;
			// Because of the radio grouping, at most one button is checked. Only tagged buttons
			// (the added ranges) change the result from 0.
			foreach (Control c in rangePanel.Controls)
			{
				RadioButton radio = c as RadioButton;
				if (radio != null && radio.Checked && radio.Tag is int)
				{
					range = (int)radio.Tag;
				}
			}
			isDiffDownload = checkDiff.Checked;
			isVerify = checkVerify.Checked;
			viewResult = checkViewResult.Checked;
		}

		/// <summary>The chosen range number (0 = all data).</summary>
		public int Range
		{
			get { return range; }
		}

		public bool IsDiffDownload
		{
			get { return isDiffDownload; }
		}

		public bool IsVerify
		{
			get { return isVerify; }
		}

		public bool ViewResult
		{
			get { return viewResult; }
		}

		public int LastError
		{
			get { return lastError; }
		}

		private void SetLastError(int errorCode)
		{
			// A fixed base is added to the local code. For example, 290 becomes 0x1C4A0000 + 0x122
			// = 0x1C4A0122.
			lastError = errorCode + 0x18000000 + 0x044A0000;
		}
	}
}
