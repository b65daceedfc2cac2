/*
 * Lets the user tick favorite groups for export, or preview those in an imported file. The
 * constructor wires the dialog to its view manager and fills it at once, keeping any failure in
 * LastError because a constructor cannot return it. Choosing a group runs the mapped function with
 * the list. When the caller collects the result, the checked items are read back as group names.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using MEXE02CommonLib;

namespace WaveLib
{
	/// <summary>
	/// Picks the favorite groups to export (or previews those of an imported file): the groups
	/// with check boxes (listView1) and the folder tree of the selected group (treeView1). Selecting
	/// a group runs the data manager's function for "listView1_SelectedIndexChanged", which
	/// refreshes the tree.
	/// </summary>
	public class WaveFavoriteImportExportDialog : Form
	{
		protected int lastError = 0;
		protected string viewManagerName;
		protected ResourceManager resMan;
		protected WaveFavoriteImportExportDialogDataManager vdataMan;
		protected WaveFavoriteImportExportDataManager dataMan;

		protected ListView listView1;
		protected TreeView treeView1;
		protected Button okButton;
		protected Button cancelButton;

		public WaveFavoriteImportExportDialog(string viewManagerName, ResourceManager resMan, WaveFavoriteImportExportDialogDataManager vdataMan, WaveFavoriteImportExportDataManager dataMan)
		{
			this.viewManagerName = viewManagerName;
			this.resMan = resMan;
			this.vdataMan = vdataMan;
			this.dataMan = dataMan;
			this.InitializeComponent();
			if (this.resMan != null)
			{
				Hashtable resTable = this.resMan.ResourceTable;
				if (resTable["ViewName"] is string)
				{
					this.Text = (string)resTable["ViewName"];
				}
				ResourceUtil.ResourceSet(null, this.Controls.GetEnumerator(), resTable);
				ResourceUtil.SetImageList(this.Controls, resTable);
			}
			this.vdataMan.SetView(this);
			if (!this.vdataMan.InitializeView())
			{
				this.lastError = this.vdataMan.LastError;
			}
		}

		private void InitializeComponent()
		{
			this.listView1 = new ListView();
			this.treeView1 = new TreeView();
			this.okButton = new Button();
			this.cancelButton = new Button();
			this.SuspendLayout();

			this.listView1.Name = "listView1";
			this.listView1.Location = new Point(8, 8);
			this.listView1.Size = new Size(200, 260);
			this.listView1.View = System.Windows.Forms.View.List;
			this.listView1.CheckBoxes = true;
			this.listView1.MultiSelect = false;
			this.listView1.HideSelection = false;
			this.listView1.SelectedIndexChanged += new EventHandler(this.OnListSelectedIndexChanged);

			this.treeView1.Name = "treeView1";
			this.treeView1.Location = new Point(216, 8);
			this.treeView1.Size = new Size(260, 260);

			this.okButton.Name = "okButton";
			this.okButton.Text = "OK";
			this.okButton.Location = new Point(296, 278);
			this.okButton.Size = new Size(88, 26);
			this.okButton.DialogResult = DialogResult.OK;
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Text = "Cancel";
			this.cancelButton.Location = new Point(388, 278);
			this.cancelButton.Size = new Size(88, 26);
			this.cancelButton.DialogResult = DialogResult.Cancel;

			this.AcceptButton = this.okButton;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new Size(484, 312);
			this.Controls.AddRange(new Control[] { this.listView1, this.treeView1, this.okButton, this.cancelButton });
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "WaveFavoriteImportExportDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.ResumeLayout(false);
		}

		/// <summary>
		/// The group names (registry names) of the checked entries.
		/// </summary>
		public virtual ArrayList ImportExportDataList
		{
			get
			{
				ArrayList list = new ArrayList();
				foreach (ListViewItem item in this.listView1.CheckedItems)
				{
					// RegModelTable maps the shown text to a registry name; an item with no string
					// entry is returned by its text, e.g. a group shown as "Set A" with no mapping
					// comes back as "Set A".
					object group = this.dataMan.RegModelTable[item.Text];
					list.Add(group is string ? (string)group : item.Text);
				}
				return list;
			}
		}

		public virtual bool UpdateView()
		{
			this.lastError = 0;
			// If UpdateView fails the tree is not refilled, and both failures report the view
			// manager's error.
			if (!this.vdataMan.UpdateView() || !this.vdataMan.InitializeView(this.treeView1))
			{
				this.lastError = this.vdataMan.LastError;
				return false;
			}
			return true;
		}

		/// <summary>
		/// The dialog has nothing to start; it only closes when the program shuts down.
		/// </summary>
		public virtual bool Start()
		{
			this.lastError = 0;
			return true;
		}

		public virtual bool PreStop(bool shutdown)
		{
			this.lastError = 0;
			if (shutdown && this.Visible)
			{
				this.DialogResult = DialogResult.Cancel;
			}
			return true;
		}

		public virtual void Stop()
		{
			this.lastError = 0;
		}

		public virtual void ErrorStop()
		{
			// On an error stop the dialog cancels itself only while shown, even without shutdown.
			if (this.Visible)
			{
				this.DialogResult = DialogResult.Cancel;
			}
		}

		public virtual int LastError
		{
			get { return this.lastError; }
		}

		private void OnListSelectedIndexChanged(object sender, EventArgs e)
		{
			IFunction func = this.dataMan.GetFunction(this.vdataMan.GetFunctionName("listView1_SelectedIndexChanged"));
			if (func == null)
			{
				return;
			}
			// The list is passed only to functions that take a parameter; a failure is kept in
			// lastError, but nothing is returned.
			bool ret = (func is IFunctionPrm) ? ((IFunctionPrm)func).DoFunction(this.listView1) : func.DoFunction();
			if (!ret)
			{
				this.lastError = func.LastError;
			}
		}
	}
}
