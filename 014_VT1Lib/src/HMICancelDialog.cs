/*
 * Modal dialog with a masked text box for the access key. OK and Cancel set DialogResult, and
 * Enter and Esc map to them. Resources added with AddResource before the dialog is shown are
 * applied in OnLoad. OnLoad also clears the box, so each showing starts empty.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// Asks for the access key that releases the operator-panel (HMI) lock. Texts come from
	/// resdef entries keyed by control name (labelAccessKey, buttonOk, buttonCancel) or "Text".
	/// </summary>
	public class HMICancelDialog : Form, IResourceData, ILastError
	{
		private Hashtable resourceTable = new Hashtable();
		private int lastError;

		private Label labelAccessKey;
		private TextBox textAccessKey;
		private Button buttonOk;
		private Button buttonCancel;

		public HMICancelDialog()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			labelAccessKey = new Label();
			textAccessKey = new TextBox();
			buttonOk = new Button();
			buttonCancel = new Button();
			SuspendLayout();

			labelAccessKey.Name = "labelAccessKey";
			labelAccessKey.Text = "Access key";
			labelAccessKey.Location = new Point(12, 15);
			labelAccessKey.Size = new Size(100, 20);
			textAccessKey.Name = "textAccessKey";
			textAccessKey.Location = new Point(118, 12);
			textAccessKey.Size = new Size(154, 20);
			textAccessKey.UseSystemPasswordChar = true;
			buttonOk.Name = "buttonOk";
			buttonOk.Text = "OK";
			buttonOk.DialogResult = DialogResult.OK;
			buttonOk.Location = new Point(116, 48);
			buttonOk.Size = new Size(75, 25);
			buttonCancel.Name = "buttonCancel";
			buttonCancel.Text = "Cancel";
			buttonCancel.DialogResult = DialogResult.Cancel;
			buttonCancel.Location = new Point(197, 48);
			buttonCancel.Size = new Size(75, 25);

			Name = "HMICancelDialog";
			Text = "HMI cancel";
			ClientSize = new Size(284, 85);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			AcceptButton = buttonOk;
			CancelButton = buttonCancel;
			Controls.AddRange(new Control[] { labelAccessKey, textAccessKey, buttonOk, buttonCancel });
			Load += new EventHandler(OnLoad);
			ResumeLayout(false);
		}

		private void OnLoad(object sender, EventArgs e)
		{
			// A "Text" entry replaces the title only when it is a string.
			if (resourceTable["Text"] is string)
			{
				Text = (string)resourceTable["Text"];
			}
			ResourceUtil.ResourceSet(this, Controls.GetEnumerator(), resourceTable);
			textAccessKey.Text = "";
			textAccessKey.Focus();
		}

		/// <summary>The key the user typed (checked by HMICancelLogic).</summary>
		public string GetAccessKey()
		{
			return textAccessKey.Text;
		}

		public bool AddResource(string keyName, object resource)
		{
			// Empty keys, null resources and keys already present all fail with the same code, and
			// any existing entry is kept.
			if (keyName.Equals("") || resource == null || resourceTable.ContainsKey(keyName))
			{
				lastError = 512 + 0x18000000 + 0x044D0000;
				return false;
			}
			resourceTable.Add(keyName, resource);
			return true;
		}

		public int LastError
		{
			get { return lastError; }
		}
	}
}
