/*
 * Runs the favorites dialog, where saved waveform settings are kept in folders. Every user action
 * becomes an event name, which the view data manager maps to a function name; that function is
 * then run from the data manager's table, and the functions do the work and redraw the controls.
 * The updating flag is raised whenever the code itself refills controls, so the selection and text
 * events this causes are not taken as input. Start and Stop turn loading off and on around a run,
 * and PreStop closes the dialog on shutdown.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using MEXE02CommonLib;

namespace WaveLib
{
	/// <summary>
	/// Waveform favorites dialog: the folder tree (treeView1) and the entries of the selected folder
	/// (listView1), the name and comment of the entry to save, and buttons and menu items that run
	/// the data manager's Favorite* functions. A function is found by the event name
	/// ("saveButton_Click", "copyMenuItem_Click", "treeView1_AfterLabelEdit", ...) through
	/// eventtofunctionkey; every function refreshes the dialog through its view manager.
	/// </summary>
	public class WaveFavoriteDialog : Form
	{
		protected int lastError = 0;
		protected WaveFavoriteDialogManagerImpl dlgMan;
		protected WaveFavoriteDialogResoureManager resMan;
		protected WaveFavoriteDialogViewDataManagerImpl vdataMan;
		protected WaveFavoriteDataManagerImpl dataMan;
		protected int viewWaitCycle;
		protected int viewWaitCnt;
		protected int viewMargin;
		protected int viewWaitTimeupCnt;
		protected bool isRunning = false;
		// Set while the controls are refilled, so selection events are not taken as user input.
		protected bool updating = false;

		protected TreeView treeView1;
		protected ListView listView1;
		protected Label nameLabel;
		protected TextBox nameTextBox;
		protected Label commentLabel;
		protected TextBox commentTextBox;
		protected Button saveButton;
		protected Button loadButton;
		protected Button deleteButton;
		protected Button newFolderButton;
		protected Button closeButton;

		public WaveFavoriteDialog(WaveFavoriteDialogManagerImpl dlgMan, WaveFavoriteDialogResoureManager resMan, WaveFavoriteDialogViewDataManagerImpl vdataMan, WaveFavoriteDataManagerImpl dataMan)
		{
			this.dlgMan = dlgMan;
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
				// Resource texts and image lists are applied only after InitializeComponent, once
				// the controls are in this.Controls.
				ResourceUtil.ResourceSet(null, this.Controls.GetEnumerator(), resTable);
				ResourceUtil.SetImageList(this.Controls, resTable);
			}
			// Registers the dialog with its view manager, which fills the tree and list when
			// ShowMyDialog or UpdateView runs.
			this.vdataMan.SetView(this);
		}

		/// <summary>
		/// Control and menu item names double as event name prefixes, so renaming one changes which
		/// function it runs. The close button has no handler; its Cancel result closes the dialog.
		/// </summary>
		private void InitializeComponent()
		{
			this.treeView1 = new TreeView();
			this.listView1 = new ListView();
			this.nameLabel = new Label();
			this.nameTextBox = new TextBox();
			this.commentLabel = new Label();
			this.commentTextBox = new TextBox();
			this.saveButton = new Button();
			this.loadButton = new Button();
			this.deleteButton = new Button();
			this.newFolderButton = new Button();
			this.closeButton = new Button();
			this.SuspendLayout();

			this.treeView1.Name = "treeView1";
			this.treeView1.Location = new Point(8, 8);
			this.treeView1.Size = new Size(200, 260);
			this.treeView1.HideSelection = false;
			this.treeView1.PathSeparator = "\\";
			this.treeView1.AfterSelect += new TreeViewEventHandler(this.OnTreeAfterSelect);
			this.treeView1.AfterLabelEdit += new NodeLabelEditEventHandler(this.OnTreeAfterLabelEdit);
			this.treeView1.ContextMenu = this.CreateEditMenu("treeView1");

			this.listView1.Name = "listView1";
			this.listView1.Location = new Point(216, 8);
			this.listView1.Size = new Size(260, 260);
			this.listView1.View = System.Windows.Forms.View.List;
			this.listView1.MultiSelect = false;
			this.listView1.HideSelection = false;
			this.listView1.SelectedIndexChanged += new EventHandler(this.OnListSelectedIndexChanged);
			this.listView1.AfterLabelEdit += new LabelEditEventHandler(this.OnListAfterLabelEdit);
			this.listView1.ContextMenu = this.CreateEditMenu("listView1");

			this.nameLabel.Name = "nameLabel";
			this.nameLabel.Text = "Name";
			this.nameLabel.Location = new Point(8, 280);
			this.nameLabel.Size = new Size(80, 20);
			this.nameTextBox.Name = "nameTextBox";
			this.nameTextBox.Location = new Point(96, 278);
			this.nameTextBox.Size = new Size(380, 20);
			this.nameTextBox.MaxLength = 30;
			this.nameTextBox.TextChanged += new EventHandler(this.OnEditedTextChanged);
			this.commentLabel.Name = "commentLabel";
			this.commentLabel.Text = "Comment";
			this.commentLabel.Location = new Point(8, 306);
			this.commentLabel.Size = new Size(80, 20);
			this.commentTextBox.Name = "commentTextBox";
			this.commentTextBox.Location = new Point(96, 304);
			this.commentTextBox.Size = new Size(380, 20);
			this.commentTextBox.TextChanged += new EventHandler(this.OnEditedTextChanged);

			Button[] buttons = { this.saveButton, this.loadButton, this.deleteButton, this.newFolderButton, this.closeButton };
			string[] names = { "saveButton", "loadButton", "deleteButton", "newFolderButton", "closeButton" };
			string[] texts = { "Save", "Load", "Delete", "New folder", "Close" };
			for (int i = 0; i < buttons.Length; i++)
			{
				buttons[i].Name = names[i];
				buttons[i].Text = texts[i];
				buttons[i].Location = new Point(8 + i * 94, 336);
				buttons[i].Size = new Size(88, 26);
				if (buttons[i] != this.closeButton)
				{
					buttons[i].Click += new EventHandler(this.OnFunctionButtonClick);
				}
			}
			this.closeButton.DialogResult = DialogResult.Cancel;

			this.CancelButton = this.closeButton;
			this.ClientSize = new Size(484, 370);
			this.Controls.AddRange(new Control[] { this.treeView1, this.listView1, this.nameLabel, this.nameTextBox,
				this.commentLabel, this.commentTextBox, this.saveButton, this.loadButton, this.deleteButton,
				this.newFolderButton, this.closeButton });
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "WaveFavoriteDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.Manual;
			this.ResumeLayout(false);
		}

		/// <summary>
		/// The tree and the list each get their own menu; the Tag records the owner so
		/// OnMenuItemClick can pass the right control.
		/// </summary>
		private ContextMenu CreateEditMenu(string owner)
		{
			ContextMenu menu = new ContextMenu();
			string[] names = { "copyMenuItem", "cutMenuItem", "pasteMenuItem", "renameMenuItem" };
			string[] texts = { "Copy", "Cut", "Paste", "Rename" };
			for (int i = 0; i < names.Length; i++)
			{
				MenuItem item = new MenuItem(texts[i], new EventHandler(this.OnMenuItemClick));
				item.Name = names[i];
				item.Tag = owner;
				menu.MenuItems.Add(item);
			}
			return menu;
		}

		public virtual bool SetViewWaitParameter(int cycle, int cnt, int margin, int maxcnt)
		{
			this.viewWaitCycle = cycle;
			this.viewWaitCnt = cnt;
			this.viewMargin = margin;
			this.viewWaitTimeupCnt = maxcnt;
			return true;
		}

		/// <summary>
		/// Fills the tree and list before the dialog is shown, and places it viewMargin pixels inside
		/// the owner window's top-left corner.
		/// </summary>
		public virtual bool ShowMyDialog()
		{
			this.lastError = 0;
			// Only another active form is used as owner; with none, the dialog keeps its last
			// location, since StartPosition is Manual.
			Form owner = Form.ActiveForm;
			if (owner != null && owner != this)
			{
				this.Location = new Point(owner.Left + this.viewMargin, owner.Top + this.viewMargin);
			}
			this.updating = true;
			bool ret = this.vdataMan.InitializeView();
			this.updating = false;
			if (!ret)
			{
				this.lastError = this.vdataMan.LastError;
			}
			// The name and comment boxes show the selected entry after every refill, even a failed
			// one.
			this.ShowSelectedData();
			return ret;
		}

		public virtual bool UpdateView()
		{
			this.lastError = 0;
			this.updating = true;
			bool ret = this.vdataMan.UpdateView();
			this.updating = false;
			if (!ret)
			{
				this.lastError = this.vdataMan.LastError;
			}
			this.ShowSelectedData();
			return ret;
		}

		/// <summary>
		/// Loading favorites rewrites the waveform settings, so it is not offered while the
		/// program runs.
		/// </summary>
		public virtual bool Start()
		{
			this.lastError = 0;
			this.isRunning = true;
			this.loadButton.Enabled = false;
			return true;
		}

		/// <summary>
		/// On shutdown the dialog closes.
		/// </summary>
		public virtual bool PreStop(bool shutdown)
		{
			this.lastError = 0;
			if (shutdown && this.Visible)
			{
				// Setting DialogResult on a modal form closes it; a hidden dialog is left alone.
				this.DialogResult = DialogResult.Cancel;
			}
			return true;
		}

		public virtual void Stop()
		{
			this.isRunning = false;
			this.loadButton.Enabled = true;
		}

		public virtual void ErrorStop()
		{
			this.Stop();
		}

		public virtual int LastError
		{
			get { return this.lastError; }
		}

		private void ShowSelectedData()
		{
			this.updating = true;
			this.nameTextBox.Text = this.dataMan.SelectedNodeName;
			this.commentTextBox.Text = this.dataMan.SelectedNodeComment;
			this.updating = false;
		}

		/// <summary>
		/// The full path of a tree node ("System\A\B") selects that folder.
		/// </summary>
		private void OnTreeAfterSelect(object sender, TreeViewEventArgs e)
		{
			if (this.updating) { return; }
			this.dataMan.ChangeSelectedTarget(e.Node.FullPath);
			this.vdataMan.SelectedTreeType = false;
			// Selecting a folder refills only the list, with updating set so the list's own
			// selection events stay quiet.
			this.updating = true;
			this.vdataMan.InitializeView(this.listView1);
			this.updating = false;
			this.ShowSelectedData();
		}

		private void OnListSelectedIndexChanged(object sender, EventArgs e)
		{
			if (this.updating || this.listView1.SelectedItems.Count == 0 || this.treeView1.SelectedNode == null) { return; }
			// The entry path is the folder path plus the entry text, e.g. "System\A" and "Entry1"
			// give "System\A\Entry1"; the "\" matches the tree's PathSeparator.
			this.dataMan.ChangeSelectedTarget(this.treeView1.SelectedNode.FullPath + "\\" + this.listView1.SelectedItems[0].Text);
			this.vdataMan.SelectedTreeType = true;
			this.ShowSelectedData();
		}

		/// <summary>
		/// The typed name and comment are what Save stores.
		/// </summary>
		private void OnEditedTextChanged(object sender, EventArgs e)
		{
			if (this.updating) { return; }
			this.dataMan.EditedDataName = this.nameTextBox.Text;
			this.dataMan.EditedCommentString = this.commentTextBox.Text;
			// Both boxes are sent together, so a change to either one stores both current texts.
			this.vdataMan.ChangeEditableDataInfomation(this.nameTextBox.Text, this.commentTextBox.Text);
		}

		private void OnFunctionButtonClick(object sender, EventArgs e)
		{
			// The button's Name forms the event, e.g. saveButton gives "saveButton_Click".
			this.DoFunction(((Control)sender).Name + "_Click", null, null);
		}

		private void OnMenuItemClick(object sender, EventArgs e)
		{
			MenuItem item = (MenuItem)sender;
			Control target = (string)item.Tag == "treeView1" ? (Control)this.treeView1 : this.listView1;
			this.DoFunction(item.Name + "_Click", target, null);
		}

		private void OnTreeAfterLabelEdit(object sender, NodeLabelEditEventArgs e)
		{
			// The edit is always cancelled, so the typed text never lands on the node by itself; a
			// null Label means the edit was cancelled, and then nothing runs.
			e.CancelEdit = true;
			this.treeView1.LabelEdit = false;
			if (e.Label != null)
			{
				this.DoFunction("treeView1_AfterLabelEdit", this.treeView1, e.Label);
			}
		}

		private void OnListAfterLabelEdit(object sender, LabelEditEventArgs e)
		{
			e.CancelEdit = true;
			this.listView1.LabelEdit = false;
			if (e.Label != null)
			{
				this.DoFunction("listView1_AfterLabelEdit", this.listView1, e.Label);
			}
		}

		/// <summary>
		/// Runs the function for an event; a function that takes a control gets the tree or list it
		/// acts on and, for renames, the typed text as Value. The functions show their own errors.
		/// </summary>
		protected virtual bool DoFunction(string eventName, Control target, string value)
		{
			// An event with no mapped function is ignored and counts as success.
			IFunction func = this.dataMan.GetFunction(this.vdataMan.GetFunctionName(eventName));
			if (func == null)
			{
				return true;
			}
			if (value != null && func is IFunctionEx2)
			{
				((IFunctionEx2)func).Value = value;
			}
			// A function taking a parameter gets the target control only when one is given;
			// buttons pass none and use the plain call.
			bool ret = (func is IFunctionPrm && target != null) ? ((IFunctionPrm)func).DoFunction(target) : func.DoFunction();
			if (!ret)
			{
				this.lastError = func.LastError;
			}
			return ret;
		}
	}
}
