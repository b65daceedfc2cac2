/*
 * A modal dialog for exporting monitor information: the constructor lays out the controls, applies
 * resource texts, then hands itself to the view data manager, which fills the monitor list. OnOk
 * closes the dialog with OK only after at least one monitor is checked and the folder exists. The
 * caller then reads ImportExportDataList, getCheckBox1Status and GetLinkPath. Stop and ErrorStop
 * close a visible dialog with Cancel or Abort.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// Monitor-information export dialog: the monitors to save (listViewMonitor, filled by the
	/// export list logic), whether to read fresh data from the drive first (checkBox1) and the
	/// folder the images go to (textBoxLinkPath, buttonBrowse). Texts come from the resource
	/// table by control name.
	/// </summary>
	public class MonitorInformationExportDialog : Form, ILastError
	{
		protected string viewManName;
		protected ResourceManager resMan;
		protected MonitorInformationExportDialogDataManager vdataMan;
		protected MonitorInformationExportDataManager dataMan;
		protected int lastError;

		private ListView listViewMonitor;
		private CheckBox checkBox1;
		private Label labelLinkPath;
		private TextBox textBoxLinkPath;
		private Button buttonBrowse;
		private Button buttonOk;
		private Button buttonCancel;

		public MonitorInformationExportDialog(string viewManName, ResourceManager resMan, MonitorInformationExportDialogDataManager vdataMan, MonitorInformationExportDataManager dataMan)
		{
			this.viewManName = viewManName;
			this.resMan = resMan;
			this.vdataMan = vdataMan;
			this.dataMan = dataMan;
			InitializeComponent();
			if (resMan != null)
			{
				// Runs after InitializeComponent so the controls exist to receive their texts;
				// without a resource manager the built-in English texts stay.
				ResourceUtil.ResourceSet(this, Controls.GetEnumerator(), resMan.ResourceTable);
			}
			// The view must be set before InitializeView fills the list; a failure is kept in
			// lastError because a constructor cannot return it.
			vdataMan.SetView(this);
			if (!vdataMan.InitializeView())
			{
				lastError = vdataMan.LastError;
			}
		}

		private void InitializeComponent()
		{
			listViewMonitor = new ListView();
			checkBox1 = new CheckBox();
			labelLinkPath = new Label();
			textBoxLinkPath = new TextBox();
			buttonBrowse = new Button();
			buttonOk = new Button();
			buttonCancel = new Button();
			SuspendLayout();

			listViewMonitor.Name = "listViewMonitor";
			listViewMonitor.CheckBoxes = true;
			listViewMonitor.View = View.List;
			listViewMonitor.Location = new Point(12, 12);
			listViewMonitor.Size = new Size(360, 160);
			checkBox1.Name = "checkBox1";
			checkBox1.Text = "Read the data from the drive";
			checkBox1.Location = new Point(12, 180);
			checkBox1.Size = new Size(360, 20);
			labelLinkPath.Name = "labelLinkPath";
			labelLinkPath.Text = "Save to";
			labelLinkPath.Location = new Point(12, 210);
			labelLinkPath.Size = new Size(360, 16);
			textBoxLinkPath.Name = "textBoxLinkPath";
			textBoxLinkPath.Location = new Point(12, 228);
			textBoxLinkPath.Size = new Size(279, 20);
			textBoxLinkPath.Text = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
			buttonBrowse.Name = "buttonBrowse";
			buttonBrowse.Text = "...";
			buttonBrowse.Location = new Point(297, 226);
			buttonBrowse.Size = new Size(75, 23);
			buttonBrowse.Click += new EventHandler(OnBrowse);
			buttonOk.Name = "buttonOk";
			buttonOk.Text = "OK";
			buttonOk.Location = new Point(216, 262);
			buttonOk.Size = new Size(75, 25);
			buttonOk.Click += new EventHandler(OnOk);
			buttonCancel.Name = "buttonCancel";
			buttonCancel.Text = "Cancel";
			buttonCancel.DialogResult = DialogResult.Cancel;
			buttonCancel.Location = new Point(297, 262);
			buttonCancel.Size = new Size(75, 25);

			Name = "MonitorInformationExportDialog";
			Text = "Export monitor information";
			ClientSize = new Size(384, 299);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			AcceptButton = buttonOk;
			CancelButton = buttonCancel;
			Controls.AddRange(new Control[] { listViewMonitor, checkBox1, labelLinkPath, textBoxLinkPath, buttonBrowse, buttonOk, buttonCancel });
			ResumeLayout(false);
		}

		private void OnBrowse(object sender, EventArgs e)
		{
			using (FolderBrowserDialog dlg = new FolderBrowserDialog())
			{
				// Browsing starts from the current text, which defaults to the user's Documents
				// folder; on Cancel the text is left unchanged.
				dlg.SelectedPath = textBoxLinkPath.Text;
				if (dlg.ShowDialog(this) == DialogResult.OK)
				{
					textBoxLinkPath.Text = dlg.SelectedPath;
				}
			}
		}

		/// <summary>OK needs at least one monitor and an existing folder.</summary>
		private void OnOk(object sender, EventArgs e)
		{
			// buttonOk has no DialogResult, so returning here keeps the dialog open, with focus on
			// the field to correct and no message shown.
			if (listViewMonitor.CheckedItems.Count == 0)
			{
				listViewMonitor.Focus();
				return;
			}
			// A typed path that does not exist is refused the same way as an empty selection.
			if (!System.IO.Directory.Exists(textBoxLinkPath.Text))
			{
				textBoxLinkPath.Focus();
				return;
			}
			DialogResult = DialogResult.OK;
		}

		/// <summary>The view-manager names of the checked monitors.</summary>
		public ArrayList ImportExportDataList
		{
			get
			{
				ArrayList list = new ArrayList();
				foreach (ListViewItem item in listViewMonitor.CheckedItems)
				{
					// Maps each checked item's Name through TopViewManNameList; an item with no
					// entry there falls back to its own Name.
					object viewMan = dataMan.TopViewManNameList[item.Name];
					list.Add(viewMan != null ? viewMan : item.Name);
				}
				return list;
			}
		}

		/// <summary>Whether to read the data from the drive before saving.</summary>
		public bool getCheckBox1Status
		{
			get { return checkBox1.Checked; }
		}

		/// <summary>The folder chosen for the images.</summary>
		public string GetLinkPath
		{
			get { return textBoxLinkPath.Text; }
		}

		public virtual bool Start()
		{
			// Start is only a refresh through vdataMan, whose error is passed on.
			return UpdateView();
		}

		public virtual bool PreStop(bool shutdown)
		{
			lastError = 0;
			return true;
		}

		public virtual void Stop()
		{
			// Setting DialogResult on a modal form closes it; a hidden dialog is left untouched.
			if (Visible)
			{
				DialogResult = DialogResult.Cancel;
			}
		}

		public virtual void ErrorStop()
		{
			if (Visible)
			{
				// Abort lets the caller tell an error stop from a user cancel.
				DialogResult = DialogResult.Abort;
			}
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

		public int LastError
		{
			get { return lastError; }
		}
	}
}
