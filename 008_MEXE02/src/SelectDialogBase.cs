using System;
using System.Drawing;
using System.Windows.Forms;

namespace MEXE02
{
	/// <summary>
	/// Shared frame of the selection dialogs: a content area above OK/Cancel buttons.
	/// </summary>
	public class SelectDialogBase : Form
	{
		protected Panel contentPanel = new Panel();
		protected FlowLayoutPanel buttonPanel = new FlowLayoutPanel();
		protected Button okButton = new Button();
		protected Button cancelButton = new Button();

		public SelectDialogBase()
		{
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(420, 320);

			okButton.Name = "okButton";
			okButton.Text = "OK";
			okButton.DialogResult = DialogResult.OK;
			cancelButton.Name = "cancelButton";
			cancelButton.Text = "Cancel";
			cancelButton.DialogResult = DialogResult.Cancel;

			buttonPanel.Dock = DockStyle.Bottom;
			buttonPanel.Height = 36;
			buttonPanel.FlowDirection = FlowDirection.RightToLeft;
			buttonPanel.Controls.Add(cancelButton);
			buttonPanel.Controls.Add(okButton);

			contentPanel.Dock = DockStyle.Fill;
			contentPanel.Padding = new Padding(6);
			Controls.Add(contentPanel);
			Controls.Add(buttonPanel);

			AcceptButton = okButton;
			CancelButton = cancelButton;
		}

		/// <summary>
		/// Closes with OK when the list holds a choice (double click on an item).
		/// </summary>
		protected void ChooseOnDoubleClick(object sender, EventArgs e)
		{
			if(okButton.Enabled)
			{
				DialogResult = DialogResult.OK;
			}
		}
	}
}
