/*
 * Implements an MDI child form that shows one document: a tree of functions, a shortcut button
 * strip, an axis selection panel that starts hidden, and a view panel, with menus, tree and tool
 * strip all routed to the document's named functions. The constructor wires the menus and tool
 * strip through manager objects and registers them in the document's property table. The client
 * window manager and the tool strip data manager must then be set before Load, where
 * InitializeWindow restores the layout from the registry and initialized is set only if that
 * succeeds. Activation refreshes the shared toolbars and function states, and splitter moves and
 * resizes write the layout back to the registry once initialized is true. A close by the user runs
 * communication and save checks through PreCloseWindow, and OnClosed then releases the document,
 * its managers and this form's fields in a fixed order.
 */
using BitmapResourceLib;
using Microsoft.Win32;
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

namespace MEXE02CommonLib
{
	/// <summary>
	/// MDIのChild Formに該当。
	/// 
	/// 保持すべきオブジェクトメンバを全て残したくない為レファレンスカウンタを実装。
	/// </summary>
	public class ClientWindow : System.Windows.Forms.Form, ILastError, IGetToolTip, IFunctionEventReceiver
	{
		/// <summary>
		/// The document this window shows. OnClosed sets it to null at the very end, which is why
		/// the activation and clipboard paths return early when it is null.
		/// </summary>
		protected IDocument doc = null;				// Document
		protected IApplication app = null;			// Application
		/// <summary>
		/// Taken from the application's property table, so it is shared with the frame; it is reset
		/// on every activation and again when the window closes.
		/// </summary>
		protected ToolBarManager toolBarMan = null;	// ToolBarManager
		/// <summary>
		/// Built in the constructor from both the main menu and the context menu, and also
		/// published in the document under "ClientMenuManager".
		/// </summary>
		protected ClientMenuManager menuMan = null;	// ClientMenuManager

		/// <summary>
		/// Maps tree nodes to function names, and carries the view manager name picked by a right
		/// click for functions started from the context menu.
		/// </summary>
		protected TreeViewManager treeViewMan = null;		// TreeViewManager
		/// <summary>
		/// Used without null checks by activation, closing, FinishEditing and InitializeWindow, so
		/// it has to be set before the form loads.
		/// </summary>
		protected ClientWindowManager clientWinMan = null;	// ClientWindowManager
		protected IViewManager currentViewMan = null;		// Current ViewManager

		/// <summary>
		/// Optional; when it is null, InitializeWindow skips applying resource text and images to
		/// the controls.
		/// </summary>
		protected ResourceManager resMan = null;					// ResourceManager
		/// <summary>
		/// Layout values are stored in the "ClientWindow" section, or in a section prefixed with
		/// the system's RegTypeName for the values kept per system type.
		/// </summary>
		protected RegistryManager regMan = RegistryManager.GetRegistryManager();	// RegistryManager
		protected ErrorMessageManager errMesManager = ErrorMessageManager.GetErrorMessageManager();	// ErrorMessageManager
		/// <summary>
		/// Maps a tool strip item name with its click suffix to a function name; it is read in
		/// ToolStrip1_LoadDoFunction.
		/// </summary>
		protected ClientWindowViewDataManager vdataMan = null;		// ViewData Manager
		/// <summary>
		/// Asked to go offline in CheckCommu, and told to stop when the machine suspends.
		/// </summary>
		protected IOnlineModeManager onlineModeMan = null;			// OnlineMode Manager
		/// <summary>
		/// Created in InitializeWindow; the combo box and radio button handlers dereference it, so
		/// they depend on that step having run.
		/// </summary>
		protected AxisComboLogic axisComboLgc = null;
		protected ContextMenu contextMenu1 = null;
		protected ToolStripManager shortcutButtonToolStripMan = null;
		protected ToolStripDataManager shortcutButtonToolStripDataMan = null;

		/// <summary>
		/// Set to true by OnClosing when the close comes from the window's own close box or title
		/// buttons, and set to false again by PreCloseWindow; only a true value makes OnClosing run
		/// the save and communication checks.
		/// </summary>
		protected bool isPreClose = false;							// を呼び出したか否か
		/// <summary>
		/// Becomes true only when InitializeWindow returns true. It gates the work in OnActivated
		/// and every registry write made on splitter moves and resizes, so a failed initialization
		/// never writes its half-set layout back.
		/// </summary>
		protected bool initialized = false;							// 初期化したか否か
		/// <summary>
		/// True while ClientWindowActivated is running, so an Activated event raised during that
		/// refresh does not start it a second time.
		/// </summary>
		protected bool activatedBusy = false;						// Activatedイベントを処理中か否か
		protected bool activeButtonTask = false;					// ボタンが押下され終了処理中か否か

		/// <summary>
		/// Holds either an offset code made by SetLastError or a raw code copied from a view
		/// manager or the online mode manager.
		/// </summary>
		protected int lastError = 0;

		/// <summary>
		/// Fetched from the application's properties; it is hidden before any function runs from a
		/// menu or the tool strip, and this window's entry is disposed by Guid in OnClosed.
		/// </summary>
		protected LauncherManagerImpl launcherManager = null;

		/// <summary>
		/// Designer constructor: the document and all managers stay null, so only the paths guarded
		/// by a doc == null check can run safely on such an instance.
		/// </summary>
		public ClientWindow()
		{
			//
			// Windows フォーム デザイナ サポートに必要です。
			//
			InitializeComponent();

			// Created after InitializeComponent because it needs the components container that
			// call builds.
			toolTipController = new ToolTipController(components);
			// PowerModeChanged is a static event, so the form stays referenced by it until
			// CloseWindow removes the handler.
			Microsoft.Win32.SystemEvents.PowerModeChanged +=
				new PowerModeChangedEventHandler(SystemEvents_PowerModeChanged);
		}

		/// <summary>
		/// InitializeComponent must come first because contextMenu1, mainMenu1 and toolStrip1 have
		/// to exist before the managers wrap them.
		/// </summary>
		public ClientWindow(IDocument doc)
		{
			// Windows フォーム デザイナ サポートに必要
			InitializeComponent();

			this.doc = doc;
			EventHandler clickEvt = new EventHandler(OnMenuItemClick);
			EventHandler popupEvt = new EventHandler(OnMenuItemPopup);

			// The context menu is rebuilt by the menu manager each time it opens.
			contextMenu1.Popup += new EventHandler(OnContextMenuPopup);
			menuMan = new ClientMenuManager(contextMenu1, mainMenu1, clickEvt, popupEvt);
			menuMan.SetDocument(doc);
			// Publishing the manager lets other components find it; OnClosed later walks this
			// property table and releases each entry that implements IMemoryRelease.
			doc.SetProperty("ClientMenuManager", menuMan);

			shortcutButtonToolStripMan = new ToolStripManager(toolStrip1);
			// Both this event and the designer's ItemClicked handler lead into
			// ToolStrip1_LoadDoFunction.
			shortcutButtonToolStripMan.ToolStrip_OnMenuItemClick +=
				new EventHandler(ToolStrip1_ItemClicked);
			doc.SetProperty("ShortcutButtonToolStripManager", shortcutButtonToolStripMan);

			// The document must already belong to a series with an application, since the tool bar
			// and launcher managers are read through it.
			app = doc.Series.Application;
			toolBarMan = (ToolBarManager)app.GetProperty("ToolBarManager");
			vdataMan = (ClientWindowViewDataManager)doc.GetProperty("ClientWindowViewDataManager"); // Init 由来

			launcherManager = (LauncherManagerImpl)doc.Series.Application.GetProperty("LauncherManager");

			toolTipController = new ToolTipController(components);
			Microsoft.Win32.SystemEvents.PowerModeChanged +=
				new PowerModeChangedEventHandler(SystemEvents_PowerModeChanged);

			// Uses doc.FilePath and comboBox1, so the title exists before Load, and
			// InitializeWindow refreshes it again afterwards.
			UpdateTitle();

			// クライアントウィンドウとそれに対応する起動中のMexeのインスタンスを一意に
			// 把握するのに使用する。ウィンドウ作成時に生成する。
			guid = System.Guid.NewGuid();
		}
		#region InternalComponents

		/// <summary> 
		/// 必要なデザイナ変数です。
		/// </summary>
		protected System.Windows.Forms.MainMenu mainMenu1;
		protected System.Windows.Forms.SaveFileDialog saveFileDialog1;
		protected System.Windows.Forms.SplitContainer splitContainer1;
		protected System.Windows.Forms.SplitContainer splitContainer2;
		/// <summary>
		/// The view panel that fills the right half of splitContainer1 and is handed out by
		/// GetViewPanel.
		/// </summary>
		protected System.Windows.Forms.Panel panel1;
		protected System.Windows.Forms.Panel panel2;
		/// <summary>
		/// Starts hidden and holds the two axis radio buttons and the axis combo box.
		/// </summary>
		protected System.Windows.Forms.Panel panel3;
		protected System.Windows.Forms.TreeView treeView1;
		protected System.Windows.Forms.ToolStrip toolStrip1;
		/// <summary>
		/// The radio button Tags "True" and "False" are turned into booleans by OnRadioButtonClick,
		/// so radioButton2 enables the ID selection and radioButton1 disables it.
		/// </summary>
		protected System.Windows.Forms.RadioButton radioButton2;
		protected System.Windows.Forms.RadioButton radioButton1;
		protected System.Windows.Forms.GroupBox groupBox1;
		protected System.Windows.Forms.ComboBox comboBox1;

		/// <summary> 
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// The single tooltip controller that SearchAndToolTipSwitch reactivates on activation.
		/// </summary>
		private ToolTipController toolTipController = null;

		/// <summary>
		/// Windows Form Designer 生成コード
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ClientWindow));
			this.mainMenu1 = new System.Windows.Forms.MainMenu(this.components);
			this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
			this.contextMenu1 = new System.Windows.Forms.ContextMenu();
			this.splitContainer1 = new System.Windows.Forms.SplitContainer();
			this.splitContainer2 = new System.Windows.Forms.SplitContainer();
			this.treeView1 = new System.Windows.Forms.TreeView();
			this.panel2 = new System.Windows.Forms.Panel();
			this.toolStrip1 = new System.Windows.Forms.ToolStrip();
			this.panel3 = new System.Windows.Forms.Panel();
			this.radioButton2 = new System.Windows.Forms.RadioButton();
			this.radioButton1 = new System.Windows.Forms.RadioButton();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.comboBox1 = new System.Windows.Forms.ComboBox();
			this.panel1 = new System.Windows.Forms.Panel();
			((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.Panel2.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).BeginInit();
			this.splitContainer2.Panel1.SuspendLayout();
			this.splitContainer2.Panel2.SuspendLayout();
			this.splitContainer2.SuspendLayout();
			this.panel2.SuspendLayout();
			this.panel3.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// splitContainer1
			// 
			this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
			this.splitContainer1.Location = new System.Drawing.Point(0, 0);
			this.splitContainer1.Name = "splitContainer1";
			// 
			// splitContainer1.Panel1
			// 
			this.splitContainer1.Panel1.Controls.Add(this.splitContainer2);
			this.splitContainer1.Panel1.Resize += new System.EventHandler(this.OnSplitContainer1Panel1Resize);
			// 
			// splitContainer1.Panel2
			// 
			this.splitContainer1.Panel2.Controls.Add(this.panel1);
			this.splitContainer1.Size = new System.Drawing.Size(442, 566);
			this.splitContainer1.SplitterDistance = 192;
			this.splitContainer1.TabIndex = 2;
			this.splitContainer1.TabStop = false;
			// 
			// splitContainer2
			// 
			this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer2.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
			this.splitContainer2.Location = new System.Drawing.Point(0, 0);
			this.splitContainer2.Name = "splitContainer2";
			this.splitContainer2.Orientation = System.Windows.Forms.Orientation.Horizontal;
			// 
			// splitContainer2.Panel1
			// 
			this.splitContainer2.Panel1.Controls.Add(this.treeView1);
			this.splitContainer2.Panel1.Resize += new System.EventHandler(this.OnSplitContainer2Panel1Resize);
			// 
			// splitContainer2.Panel2
			// 
			this.splitContainer2.Panel2.Controls.Add(this.panel2);
			this.splitContainer2.Panel2.Controls.Add(this.panel3);
			this.splitContainer2.Size = new System.Drawing.Size(192, 566);
			this.splitContainer2.SplitterDistance = 293;
			this.splitContainer2.TabIndex = 4;
			this.splitContainer2.TabStop = false;
			// 
			// treeView1
			// 
			this.treeView1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.treeView1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.treeView1.HideSelection = false;
			this.treeView1.Indent = 19;
			this.treeView1.ItemHeight = 18;
			this.treeView1.Location = new System.Drawing.Point(0, 0);
			this.treeView1.Name = "treeView1";
			this.treeView1.Size = new System.Drawing.Size(192, 293);
			this.treeView1.TabIndex = 3;
			this.treeView1.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.OnTreeViewAfterSelect);
			this.treeView1.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.treeView1_NodeMouseClick);
			this.treeView1.Enter += new System.EventHandler(this.OnTreeViewEnter);
			this.treeView1.MouseDown += new System.Windows.Forms.MouseEventHandler(this.treeView1_MouseDown);
			this.treeView1.ContextMenu = this.contextMenu1;
			// 
			// panel2
			// 
			this.panel2.AutoScroll = true;
			this.panel2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panel2.Controls.Add(this.toolStrip1);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel2.Location = new System.Drawing.Point(0, 0);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(192, 145);
			this.panel2.TabIndex = 6;
			// 
			// toolStrip1
			// 
			this.toolStrip1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.toolStrip1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolStrip1.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.VerticalStackWithOverflow;
			this.toolStrip1.Location = new System.Drawing.Point(0, 0);
			this.toolStrip1.Name = "toolStrip1";
			this.toolStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
			this.toolStrip1.Size = new System.Drawing.Size(188, 141);
			this.toolStrip1.TabIndex = 6;
			this.toolStrip1.Text = "toolStrip1";
			this.toolStrip1.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.ToolStrip1_ItemClicked);
			// 
			// panel3
			// 
			this.panel3.AutoScroll = true;
			this.panel3.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panel3.Controls.Add(this.radioButton2);
			this.panel3.Controls.Add(this.radioButton1);
			this.panel3.Controls.Add(this.groupBox1);
			this.panel3.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.panel3.Location = new System.Drawing.Point(0, 145);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(192, 124);
			this.panel3.TabIndex = 4;
			this.panel3.Visible = false;
			// 
			// radioButton2
			// 
			this.radioButton2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.radioButton2.Location = new System.Drawing.Point(6, 33);
			this.radioButton2.Name = "radioButton2";
			this.radioButton2.Size = new System.Drawing.Size(177, 24);
			this.radioButton2.TabIndex = 3;
			this.radioButton2.TabStop = true;
			this.radioButton2.Tag = "True";
			this.radioButton2.Text = "radioButton2";
			this.radioButton2.UseVisualStyleBackColor = true;
			this.radioButton2.Click += new System.EventHandler(this.OnRadioButtonClick);
			this.radioButton2.Enter += new System.EventHandler(this.OnRadioButtonEnter);
			// 
			// radioButton1
			// 
			this.radioButton1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.radioButton1.Location = new System.Drawing.Point(6, 6);
			this.radioButton1.Name = "radioButton1";
			this.radioButton1.Size = new System.Drawing.Size(177, 24);
			this.radioButton1.TabIndex = 2;
			this.radioButton1.TabStop = true;
			this.radioButton1.Tag = "False";
			this.radioButton1.Text = "radioButton1";
			this.radioButton1.UseVisualStyleBackColor = true;
			this.radioButton1.Click += new System.EventHandler(this.OnRadioButtonClick);
			this.radioButton1.Enter += new System.EventHandler(this.OnRadioButtonEnter);
			// 
			// groupBox1
			// 
			this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.groupBox1.Controls.Add(this.comboBox1);
			this.groupBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.groupBox1.Location = new System.Drawing.Point(6, 60);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(179, 52);
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "groupBox1";
			// 
			// comboBox1
			// 
			this.comboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.comboBox1.ItemHeight = 13;
			this.comboBox1.Items.AddRange(new object[] {
            "ID=None"});
			this.comboBox1.Location = new System.Drawing.Point(8, 19);
			this.comboBox1.Name = "comboBox1";
			this.comboBox1.Size = new System.Drawing.Size(163, 21);
			this.comboBox1.TabIndex = 0;
			this.comboBox1.SelectedIndexChanged += new System.EventHandler(this.OnComboBox1SelectedIndexChanged);
			this.comboBox1.Enter += new System.EventHandler(this.OnComboBox1Enter);
			// 
			// panel1
			// 
			this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(246, 566);
			this.panel1.TabIndex = 2;
			// 
			// ClientWindow
			// 
			this.AutoScroll = true;
			this.AutoScrollMinSize = new System.Drawing.Size(250, 250);
			this.AutoValidate = System.Windows.Forms.AutoValidate.EnableAllowFocusChange;
			this.ClientSize = new System.Drawing.Size(442, 566);
			this.Controls.Add(this.splitContainer1);
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Menu = this.mainMenu1;
			this.MinimumSize = new System.Drawing.Size(200, 200);
			this.Name = "ClientWindow";
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.Activated += new System.EventHandler(this.OnActivated);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.OnClosing);
			this.Closed += new System.EventHandler(this.OnClosed);
			this.Load += new System.EventHandler(this.OnClientWindowLoad);
			this.Resize += new System.EventHandler(this.OnResize);
			this.splitContainer1.Panel1.ResumeLayout(false);
			this.splitContainer1.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
			this.splitContainer1.ResumeLayout(false);
			this.splitContainer2.Panel1.ResumeLayout(false);
			this.splitContainer2.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).EndInit();
			this.splitContainer2.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.panel2.PerformLayout();
			this.panel3.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion InternalComponents

		#region Properties

		/// <summary>
		///  プロパティ　最終エラー
		/// </summary>
		public virtual int LastError
		{
			get
			{
				// The value is an offset code when set through SetLastError, for example 3073
				// becomes 789505.
				return lastError;
			}
		}

		/// <summary>
		///  プロパティ　頭出し（ツールチップ管理用プロパティ）
		/// </summary>
		public ToolTipController ToolTip
		{
			get
			{
				return toolTipController;
			}
		}

		#endregion Properties

		#region OthersFunctions

		//
		//  Others Functions
		//
		/// <summary>
		/// ClientWindow が使用する ClientWindowManager からの レファレンスをセット
		/// </summary>
		/// <param name="clientWinMan"> ClientWindowManager Object </param>
		public virtual void SetClientWindowManager(ClientWindowManager clientWinMan)
		{
			// Must be called before Load, since InitializeWindow and ClientWindowActivated use
			// this manager without null checks.
			this.clientWinMan = clientWinMan;
		}

		/// <summary>
		/// ClientWindow が使用する OnlineModeManager からの レファレンスをセット
		/// </summary>
		/// <param name="onlineModeMan"> OnlineModeManager Object </param>
		public virtual void SetOnlineModeManager(IOnlineModeManager onlineModeMan)
		{
			// Sets the same field as the IOnlineModeManager overload of SetViewResourceManager, so
			// either call can be used.
			this.onlineModeMan = onlineModeMan;
		}

		/// <summary>
		/// ClientWindow内　TreeView のレファレンスを帰す
		/// </summary>
		/// <returns> TreeView レファレンス </returns>
		public virtual TreeView GetTreeView()
		{
			return treeView1;
		}

		/// <summary>
		/// ClientWindow内　ビューパネルのレファレンスを帰す
		/// </summary>
		/// <returns> ビューパネル レファレンス </returns>
		public virtual Panel GetViewPanel()
		{
			return panel1;
		}

		/// <summary>
		/// ClientWindow が使用する TreeViewManager からの レファレンスをセット
		/// </summary>
		/// <param name="treeViewMan"> TreeViewManager Object </param>
		public virtual void SetTreeViewManager(TreeViewManager treeViewMan)
		{
			// Needed before any tree click or menu click is handled, since those handlers read
			// this manager.
			this.treeViewMan = treeViewMan;
		}

		/// <summary>
		/// ClientWindow が使用する ResourceManager のレファレンスをセット
		/// </summary>
		/// <param name="resMan"> ResourceManager Object </param>
		public virtual void SetViewResourceManager(ResourceManager resMan)
		{
			// Must be set before Load for the resource table to be applied; if it is set later,
			// nothing in this class applies it.
			this.resMan = resMan;
		}

		/// <summary>
		/// ClientWindow が使用する OnlineModeManager のレファレンスをセット
		/// </summary>
		/// <param name="onlineModeMan"> OnlineModeManager Object </param>
		public virtual void SetViewResourceManager(IOnlineModeManager onlineModeMan)
		{
			// This overload ignores resources and only stores the online mode manager.
			this.onlineModeMan = onlineModeMan;
		}

		public virtual void SetShortcutButtonToolStripDataManager(ToolStripDataManager shortcutButtonToolStripDataMan)
		{
			// Must be set before Load, since InitializeWindow calls SetToolStripItem on it and any
			// exception there makes initialization fail.
			this.shortcutButtonToolStripDataMan = shortcutButtonToolStripDataMan;
		}

		/// <summary>
		///  ClientWindow 上の編集が済んでいなかったら編集を完了させる。
		///  (Treeviewからの選択等、Client面の編集が完了していないうちに別動作に入った場合)
		/// </summary>
		public virtual void FinishEditing()
		{
			// The name is the one last stored by an Enter handler, for example "TreeViewManager"
			// or "AxisManager".
			string name = clientWinMan.ActiveViewManagerName;
			// The name is looked up first as a view manager and then as a document property,
			// because the enter handlers store names that may refer to either.
			object viewMan = doc.GetViewManager(name);
			if(viewMan == null)
			{
				viewMan = doc.GetProperty(name);
			}
			// Only editable view managers have pending input to commit; for any other kind nothing
			// happens and the form is not refreshed.
			if(viewMan is IEditViewManager)
			{
				((IEditViewManager)viewMan).FinishEditing();
				this.Refresh();
			}
		}

		#endregion OthersFunctions

		#region EventHandler

		/// <summary>
		/// ウィンドウマネージャセレクタ
		/// </summary>
		/// <param name="sender">    メニューアイテム製を包む object  </param>
		/// <param name="e">         Event Interface </param>	
		protected virtual void OnMenuItemClick(object sender, EventArgs e)
		{
			//編集完了操作
			FinishEditing();
			// The flag drops click events that queue up while a slow function is still running. It
			// is cleared once LoadDoFunction returns or throws.
			if(!activeButtonTask)
			{
				//ボタンが押されている間は、クリックイベントを無視するようにフラグを立てる。
				//（比較的重たい処理が連続して走って、メニューアイテムのクリックイベントが積るのを防ぐ）
				activeButtonTask = true;
				// The finally block clears the flag even when the function throws, so a failing
				// function cannot lock out every later menu click.
				try
				{
					// An empty name means the item has no function attached; code 613 becomes
					// 787045 in the message, shown together with the menu manager's own error.
					string name = menuMan.GetFunctionName((MenuItem)sender);

					if(name.Equals(""))
					{
						//メニューアイテム非該当
						errMesManager.SetError(GetLastError(613),
							menuMan.LastError, MessageBoxButtons.OK);
					}
					else
					{
                        //ランチャーを明示的に隠す。
                        launcherManager.HideLauncher();
						// A function run from the tree's context menu acts on the right-clicked node's view.
						IFunctionEx2 funcEx2 = doc.GetFunction(name) as IFunctionEx2;
						// All four conditions must hold, so the override only happens for a click
						// inside contextMenu1 opened over the tree after a right click that picked
						// a view manager name.
						if(funcEx2 != null && ((MenuItem)sender).Parent == contextMenu1
							&& contextMenu1.SourceControl == treeView1 && treeViewMan.SelectViewManagerName != null)
							funcEx2.Value = treeViewMan.SelectViewManagerName;
						// The function's result is discarded; failures are left to the function
						// itself to report.
						LoadDoFunction(name);
					}
				}
				finally
				{
					activeButtonTask = false;
				}
			}
		}

		//TreeViewManager 未使用の時にメニューを非活性化するなどの時用
		/// <summary>
		/// 
		/// </summary>
		/// <param name="sender"> an MenuItem object </param>
		/// <param name="e">      Event Interface </param>
		protected virtual void OnMenuItemPopup(object sender, EventArgs e)
		{
			// Empty on purpose so subclasses can enable or disable items before a menu opens.
			return;
		}

		protected virtual void OnContextMenuPopup(object sender, EventArgs e)
		{
			// Rebuilding the menu at each popup means it always matches the current selection.
			menuMan.CreateContextMenu();
		}

		/// <summary>
		/// treeView1_AfterSelect
		/// </summary>
		/// <param name="sender"> an TreeView object </param>
		/// <param name="e">      Event Interface </param>

		protected virtual void OnTreeViewAfterSelect(object sender,
			TreeViewEventArgs e)
		{
			// Mouse selections are left to NodeMouseClick, so a mouse click that also raises
			// AfterSelect runs its function only once.
			if(e.Action != TreeViewAction.ByKeyboard)
				return;
			// A null name means the node has no function attached, for example a grouping node.
			string functionName = treeViewMan.GetFunctionName(e.Node);
			if(functionName == null)
				return;
			LoadDoFunction(functionName);
		}

		protected virtual void treeView1_NodeMouseClick(object sender,
			TreeNodeMouseClickEventArgs e)
		{
			// Right clicks are handled in treeView1_MouseDown, which only records a view manager
			// name and runs nothing.
			if(e.Button != MouseButtons.Left)
				return;
			string functionName = treeViewMan.GetFunctionName(e.Node);
			if(functionName == null)
				return;
			LoadDoFunction(functionName);
		}

		protected virtual void treeView1_MouseDown(object sender, MouseEventArgs e)
		{
			if(e.Button == MouseButtons.Right && treeViewMan != null)
			{
				// Looks up the node under the cursor itself, since a right click does not move the
				// tree's selection.
				TreeNode node = treeView1.GetNodeAt(e.X, e.Y);

				string functionName = treeViewMan.GetFunctionName(node);
				if(functionName == null)
					return;

				IFunction function = doc.GetFunction(functionName);

				// Only functions of this kind carry a view manager name; for others the previously
				// stored name is left unchanged.
				if(function is IFunctionEx3)
				{
					string viewManName = ((IFunctionEx3)function).ViewManagerName;
					treeViewMan.SelectViewManagerName = viewManName;
				}
			}
		}

		protected virtual void OnClientWindowLoad(object sender, System.EventArgs e)
		{
			// The activation refresh runs even when initialization failed, but initialized then
			// stays false, so later Activated events and all layout writes are skipped.
			bool result = InitializeWindow();

			// ポートの関係で決めたのだが、Loadイベントにおいてイベント発生はウィンドウ作成?時なので
			// Activatedイベントを自分で発生させている。
			ClientWindowActivated();

			if(result)
				initialized = true;
		}

		/// <summary>
		/// ウィンドウ要素（タイトル、メニュー等）の初期化,及びレジストリからのデータの取得
		/// </summary>
		/// <returns> 結果  ( TRUE = 成功   FALSE =失敗 )</returns>
		protected virtual bool InitializeWindow()
		{
			// Any exception in the steps below ends initialization at that point; the steps after
			// it are skipped and the method returns false.
			try
			{
				if(resMan != null)
				{
					IEnumerator ctrlList = this.Controls.GetEnumerator();
					Hashtable resTable = resMan.ResourceTable;
					ResourceUtil.ResourceSet(null, ctrlList, resTable);
					ResourceUtil.SetImage(this.Controls, resTable);
				}

				// 最大化サイズの設定
				MaximumSize = SystemInformation.MaxWindowTrackSize;

				// 最小化サイズの設定
				int minComboHeight = SystemInformation.HorizontalScrollBarHeight
						   + SystemInformation.Border3DSize.Height * 2;
				// For example, with a scroll bar height of 17 and a 3D border height of 2: (17 + 2
				// * 2) * 2 = 42, and a caption height of 23 then gives a minimum height of 65.
				minComboHeight *= 2;					// (Combo × 2) + Space(Combo幅)

				int minHeight = SystemInformation.CaptionHeight + minComboHeight;

				// Only the height is changed; the width keeps the designer's minimum of 200.
				MinimumSize = new Size(MinimumSize.Width, minHeight);

				// TreeView の最小サイズの設定
				int widthInBorder = (SystemInformation.VerticalScrollBarWidth +
					SystemInformation.Border3DSize.Width * 2) * 2;

				// For example, with a scroll bar width of 17 and a border width of 2: (17 + 2 * 2)
				// * 2 = 42 pixels minimum for the tree side.
				splitContainer1.Panel1MinSize = widthInBorder;

				// TreeViewのVisible設定
				string regTreeViewVisible = regMan.GetRegistryValue(
					"ClientWindow", "TreeViewVisible");
				// A missing value or one that does not parse keeps the tree visible.
				bool isVisibleTreeView = true;
				bool parsedVisible;
				if(regTreeViewVisible != null && bool.TryParse(regTreeViewVisible, out parsedVisible))
					isVisibleTreeView = parsedVisible;
				menuMan.SetMenuItemChecked("TreeViewVisibleFunction", isVisibleTreeView);
				//GetSplitContainerControlVisibleとpanelの種類を逆に与える。
				SetSplitContainerControlVisible("splitContainer1", "panel1", !isVisibleTreeView);

				// TreeViewの幅を設定
				string widthString = regMan.GetRegistryValue("ClientWindow", "TreeViewWidth");
				int width;
				if(widthString != null && int.TryParse(widthString, out width))
				{
					// Setting the distance raises Panel1 Resize, but initialized is still false
					// here, so the value is not written straight back.
					splitContainer1.SplitterDistance = width;
				}

				SystemItem system = doc.GetSystem();
				// The tree height key is prefixed with the system type, so each type keeps its own
				// height, while the tree width and window state are shared by all types.
				string classifier = system.RegTypeName;

				string heightString = regMan.GetRegistryValue(classifier +
					"ClientWindow", "TreeViewHeight");
				int height;
				if(heightString != null && int.TryParse(heightString, out height))
				{
					splitContainer2.SplitterDistance = height;
				}

				treeView1.ExpandAll();

				// If the document has no "AxisManager", the later calls throw and initialization
				// fails.
				AxisManager axisManager = (AxisManager)doc.GetProperty("AxisManager");
				axisComboLgc = new AxisComboLogic(axisManager, true, clientWinMan);
				axisComboLgc.SetComboBox(comboBox1);

				ArrayList rBList = new ArrayList();
				rBList.Add(radioButton1);
				rBList.Add(radioButton2);
				axisComboLgc.SetRadioButtonList(rBList);

				// Registers the new logic with the shared axis manager; CloseWindow releases the
				// axis again through ReleaseAxis.
				axisManager.AddAxisComboLogic(axisComboLgc);

				axisComboLgc.InitializeComboBox();

				// 初期化時はTrueを渡し、各コンポーネントのCheck状態に従い、初期化後、Check状態を戻す。
				foreach(Control control in panel3.Controls)
				{
					// Clicking the already checked button again runs OnRadioButtonClick, so
					// groupBox1.Enabled and UseID match the loaded check state.
					if(control is RadioButton && ((RadioButton)control).Checked)
					{
						((RadioButton)control).PerformClick();
					}
				}

				// タイトルの更新
				UpdateTitle();

				// A new window starts with nothing to undo or redo.
				clientWinMan.SetFunctionEnable("UndoFunction", false);
				clientWinMan.SetFunctionEnable("RedoFunction", false);

				// Stateの設定
				string stateString = regMan.GetRegistryValue("ClientWindow", "State");
				if(stateString != null)
				{
					// Enum.Parse throws on a value that is not a FormWindowState name, which ends
					// initialization with false.
					FormWindowState state = (FormWindowState)Enum.Parse(
						typeof(FormWindowState), stateString);
					this.WindowState = state;
				}

				ImageList imageList =
					BitmapManager.GetBitmapManager().GetImageList("ToolBarButton");
				if(imageList != null)
				{
					toolStrip1.ImageList = imageList;
				}
				ToolStripButton toolStripButton = new System.Windows.Forms.ToolStripButton();
				// Fills the shortcut strip from the tool strip data manager, after the image list
				// has been attached.
				shortcutButtonToolStripDataMan.SetToolStripItem();

				string szrscString = regMan.GetRegistryValue(system.RegTypeName +
					"ClientWindow", "AutoScrollMinSize");

				if(szrscString != null)
				{
					// The stored format is "x,y" with optional leading spaces, for example "
					// 200,300" gives Size(200, 300); a value without a comma throws on xy[1] and
					// is caught below.
					string[] xy = szrscString.TrimStart(' ').Split(',');
					panel2.AutoScrollMinSize = new Size(int.Parse(xy[0]), int.Parse(xy[1]));
				}
				// Throws when the tree has no nodes, which also makes initialization return false.
				treeView1.Nodes[0].EnsureVisible();

				return true;
			}
			catch
			{
				//不適切なレジストリ値の場合は、デフォルト値で起動させる。
				return false;
			}
		}

		/// <summary>
		/// ファンクションをメニューアイテムまたはTreeViewアクションから起動
		/// </summary>
		/// <param name="name"> function name </param>
		/// <returns> On Success  =  TRUE , non = False </returns>
		protected virtual bool LoadDoFunction(string name)
		{
			// An unknown name is treated as success and does nothing.
			IFunction function = doc.GetFunction(name);
			if(function != null)
			{
				return function.DoFunction();
			}
			else
			{
				return true;
			}
		}

		protected virtual void OnTreeViewEnter(object sender, System.EventArgs e)
		{
			// Recorded so FinishEditing knows which manager holds the edit in progress.
			clientWinMan.ActiveViewManagerName = "TreeViewManager";
		}

		/// <summary>
		/// View部品のVisible値を取得
		/// </summary>
		/// <param name="ctrlName"> View部品のクラス名</param>
		/// <returns> Visible値 </returns>
		public virtual bool GetControlVisible(string ctrlName)
		{
			// Searches depth first by Name, so the first control in that order with the given name
			// wins.
			Control control = SearchControl(this.Controls, ctrlName);
			return (control != null) && (control.Visible);
		}

		/// <summary>
		/// View部品のVisible値を設定
		/// </summary>
		/// <param name="ctrlName"> View部品のクラス名</param>
		/// <param name="isVisible"> Visible値</param>
		/// <returns> なし </returns>
		public virtual void SetControlVisible(string ctrlName, bool isVisible)
		{
			Control control = SearchControl(this.Controls, ctrlName);
			if(control != null)
			{
				control.Visible = isVisible;
			}
		}

		/// <summary>
		/// SplitContainer上部品のVisible値を取得
		/// </summary>
		/// <param name="ctrlName"> SplitContainer上部品のクラス名</param>
		/// <param name="panelName"> パネルを指定。パネルの指定は "panel1" or "panel2" </param>
		/// <returns> Visible値 </returns>
		public virtual bool GetSplitContainerControlVisible(string ctrlName,
			string panelName)
		{
			// Returns the Collapsed state, that is true when the panel is hidden; any panelName
			// other than "panel1" means Panel2, and the found control must be a SplitContainer or
			// the cast throws.
			Control control = SearchControl(this.Controls, ctrlName);
			if(control != null)
			{
				bool visible;

				if(panelName == "panel1")
				{
					visible = ((SplitContainer)control).Panel1Collapsed;
				}
				else
				{
					visible = ((SplitContainer)control).Panel2Collapsed;
				}
				return visible;
			}
			return false;
		}

		/// <summary>
		/// SplitContainer上部品のVisible値を取得
		/// </summary>
		/// <param name="ctrlName"> SplitContainer上部品のクラス名</param>
		/// <param name="panelName"> パネルを指定。パネルの指定は "panel1" or "panel2" </param>
		/// <returns> Visible値 </returns>
		public virtual void SetSplitContainerControlVisible(string ctrlName, string panelName,
			bool isVisible)
		{
			Control control = SearchControl(this.Controls, ctrlName);
			if(control != null)
			{
				// Passing true collapses the panel, so callers hand in the negation of "visible".
				if(panelName == "panel1")
				{
					((SplitContainer)control).Panel1Collapsed = isVisible;
				}
				else
				{
					((SplitContainer)control).Panel2Collapsed = isVisible;
				}
			}
		}

		/// <summary>
		/// 再帰呼び出しを使用して、クラス名で部品を捜す
		/// </summary>
		/// <param name="controls"> コントロールコレクション</param>
		/// <param name="ctrlName"> クラス名 </param>
		/// <returns> コントロールオブジェクト（見つからない場合Null）</returns>
		protected virtual Control SearchControl(Control.ControlCollection controls, string ctrlName)
		{
			Control control = null;
			IEnumerator controlEnum = controls.GetEnumerator();

			while(controlEnum.MoveNext())
			{
				// Each control is checked by name before its children are searched.
				control = (Control)controlEnum.Current;
				if(control.Name == ctrlName)
				{
					break;
				}
				else
				{
					if(control.Controls.Count > 0)
					{
						// The recursive result replaces control, and a null result lets the loop
						// go on with the next sibling.
						control = SearchControl(control.Controls, ctrlName);
						if(control != null)
							break;
					}
				}
				// Reset so that running out of controls without a match returns null and not the
				// last control checked.
				control = null;
			}

			return control;
		}

		/// <summary>
		/// タイトル文字列の更新
		/// </summary>
		/// <returns> なし </returns>
		public virtual void UpdateTitle()
		{
			// FilePath must not be null; an empty path shows no file name, mark or axis, so the
			// title is just " | " followed by the system name.
			string filePath = doc.FilePath;
			string fileStatus = "";
			string axisName = "";
			string openName = "";

			if(!filePath.Equals(""))
			{
				openName = Path.GetFileName(filePath);
				if((!doc.IsSave) && !openName.Equals(""))
				{
					// For example, an unsaved "sample.mwt" with the combo visible and showing
					// "ID=None" gives "sample.mwt* ID=None | " followed by the system name.
					fileStatus = "*";
				}
				if(comboBox1.Visible)
				{
					axisName = " ";
					axisName += comboBox1.Text;
				}
			}

			UpdateSystemName();
			Text = openName + fileStatus + axisName + " | " + SystemName;
		}

		/// <summary>
		/// クライアントウィンドウを一意に識別する文字列
		/// </summary>
		public virtual string Guid
		{
			get
			{
				// Set from a new GUID in the document constructor; the launcher entry is disposed
				// by this string when the window closes.
				return guid.ToString();
			}
		}
		protected System.Guid guid;

		/// <summary>
		/// クライアントウィンドウのタイトルバーを更新する。
		/// 対象時は更新する
		/// ・XXXX.mwt | MEXE02 世代 プロダクト名
		/// 非対象時の体裁：XXXX.mwt | MEXE02 世代
		/// </summary>
		protected virtual void UpdateSystemName()
		{
			string systemName = "";
			string diffName = "";
			string _seriesName = doc.Series.SeriesName;

			SystemItem systemItem = doc.GetSystem();
			systemName = systemItem.SystemName;
			// Systems of the SystemItem2 kind add their actuator name, for example "System :
			// Actuator".
			if (systemItem is SystemItem2)
			{
				diffName = " : " + ((SystemItem2)systemItem).ActuatorName;
			}
			SystemName = systemName + diffName;
		}

		public string SystemName { get; private set; }

		///
		/// <summary>
		/// 保存の確認
		/// </summary>
		/// <returns> 結果(TRUE=成功,FALSE=失敗) </returns>
		public virtual bool CheckSave()
		{
			bool result = true;
			lastError = 0;
			// The loop asks again for as long as the document is still unsaved, so a save that was
			// cancelled or failed inside the save function brings back the Yes/No/Cancel prompt.
			while(doc.IsSave == false)
			{
				string fileName = doc.FileName;
				DialogResult rslt = errMesManager.SetError(GetLastError(128),
					MessageBoxButtons.YesNoCancel, fileName);

				if(rslt == DialogResult.Yes)
				{
					//ファイルを保存する
					IFunction function = doc.GetFunction("FileSaveRequestFunction");
					if(function == null)
					{
						// Code 394 is stored as 786826 and the close is refused, because there is
						// no way to save.
						SetLastError(394);
						result = false;
						break;
					}
					result = function.DoFunction();
					//IsSaveは下位の関数でfalseにする。ここではtrueにしない
				}
				else if(rslt == DialogResult.No)
				{
					// なにも保存しない
					result = true;
					break;
				}
				else
				{
					// Cancelとそれ以外
					result = false;
					break;
				}
			}
			// True lets the caller go on closing; false keeps the window open.
			return result;
		}

		/// <summary>
		/// コマンドペーストの可否状態を更新する。
		/// </summary>
		/// <returns> なし </returns>
		public virtual void UpdatePasteFunctionEnable()
		{
			try
			{
				// プログラムがabortedしないためにdocがnullの時は早めにreturn。（リソースに捉われた為の用心）
				if(doc == null)
					return;

				bool isView = false;
				// Clipboard access throws ExternalException when the clipboard cannot be read and
				// ThreadStateException off an STA thread, and these are caught below.
				IDataObject data = Clipboard.GetDataObject();
				if(data != null)
				{
					isView = data.GetDataPresent(DataFormats.Text);
				}

				// Paste is enabled only when the clipboard holds text.
				clientWinMan.SetFunctionEnable("EditPasteFunction", isView);
			}
			catch(ExternalException)
			{
				// Each failure stores its own code, 3073, 3074 or 3075 plus the offset, but all of
				// them show the message for 3075.
				SetLastError(3073);
				errMesManager.SetError(GetLastError(3075),
					lastError, MessageBoxButtons.OK);
			}
			catch(ThreadStateException)
			{
				SetLastError(3074);
				errMesManager.SetError(GetLastError(3075),
					lastError, MessageBoxButtons.OK);
			}
			catch(Exception)
			{
				SetLastError(3075);
				errMesManager.SetError(GetLastError(3075),
					lastError, MessageBoxButtons.OK);
			}
		}

		/// <summary>
		/// ClientWindowの状態を更新する。
		/// タイトルバーの表示、ファンクション可否状態、時刻を更新。
		/// フォーカスを受け取ってアクティブに処理される。
		/// </summary>
		/// <returns> なし </returns>
		protected virtual void ClientWindowActivated()
		{
			// プログラムがabortedしないためにdocがnullの時は早めにreturn。（リソースに捉われた為の用心）
			if(doc == null)
				return;

			// The flag must be cleared at the end; OnActivated ignores activation while it is set.
			activatedBusy = true;
			toolBarMan.ResetButton();

			clientWinMan.SetSeriesName();

			((ToolBarButtonManager)doc.GetProperty("ToolBarButtonManager")).SetToolBarButton();

			// The menus and toolbar are first reset to the offline communication state; the
			// mechanical spec view manager may then adjust the toolbar.
			clientWinMan.UpdateMenuAndToolBar("CommuViewOffline");

			UpdatePasteFunctionEnable();

			IMechaSpecViewManager mechaSpecViewManager =
					(IMechaSpecViewManager)doc.GetProperty("MechaSpecViewManager");
			// The mechanical spec view manager is optional, and its refresh is skipped when it is
			// absent.
			if (mechaSpecViewManager != null)
			{
				mechaSpecViewManager.UpdateResourceConverter();
				mechaSpecViewManager.UpdateToolBar();
			}
			activatedBusy = false;
		}

		#endregion EventHandler

		#region for PC shutdown

		/// <summary>
		/// PCのシャットダウン時、システムメソッドにディスパッチされる
		/// </summary>
		/// <param name="shutdown"> PC がシャットダウンする場合はtrue それ以外はfalse  </param>
		/// <returns> 試行することができる場合はtrue それ以外はfalse </returns>
		public virtual bool PreCloseWindow(bool shutdown)
		{
			//システムのシャットダウンが指定され、ユーザにより終了が限問合せにOKすると、
			//ApplicationクラスよりPreCloseWindowメソッドが直接呼び出されます。
			//プロトコルマネージャに残存する送信キューデータが残っていると、送信データを送信しようとして、
			//通信エラーが起き、シャットダウンが止まります。
			if(shutdown)
			{
				((IProtocolManager)doc.GetProperty("ProtocolManager")).ClearSendData();
			}

			// The save prompt only appears after the communication check passes, so a refused
			// communication stop never asks about saving.
			bool value = CheckCommu(shutdown);
			if(value)
				value = CheckSave();
			// Cleared whatever the result, so the next close starts without the flag unless
			// OnClosing sets it again.
			isPreClose = false;
			return value;
		}

		/// <summary>
		/// ウィンドウを削除する時実行する必要がある処理
		/// ここでは必要に応じてデータを削除する
		/// </summary>
		/// <returns> なし </returns>
		protected virtual void CloseWindow()
		{
			IFileManager fileMan = (IFileManager)doc.GetProperty("FileManager");
			if(fileMan != null)
				fileMan.CloseFileStream();

			// Removes the document from its series before the shared toolbar is rebuilt, so the
			// toolbar no longer reflects this document.
			doc.Series.RemoveDocument(doc);

			toolBarMan.ResetButton();
			toolBarMan.SetToolBarButton();
			shortcutButtonToolStripMan.ResetButton();

			axisComboLgc.ReleaseAxis();
			// Removing a new delegate for the same method and target unsubscribes the handler
			// added in the constructor.
			Microsoft.Win32.SystemEvents.PowerModeChanged -=
				new PowerModeChangedEventHandler(SystemEvents_PowerModeChanged);
		}

		/// <summary>
		/// 通信関係の問い合わせ
		/// シャットダウンの有無より、最終確認するか否かを切り分ける
		/// </summary>
		/// <param name="shutdown"> PC がシャットダウンするか否か
		///   TRUE=PC シャットダウン,FALSE=PC シャットダウン以外 </param>
		/// <returns> 処理結果(TRUE=成功,FALSE=失敗) </returns>
		protected virtual bool CheckCommu(bool shutdown)
		{
			bool result = true;
			// When the client window manager asks for no check, closing goes ahead with true.
			if(clientWinMan.IsCommuCheck)
			{
				// ClientWindow に対応して、アプリケーションが実装する CommuViewManager に
				// 処理停止を求める。		
				foreach(IViewManager viewMan in clientWinMan.ViewManagerTable.Values)
				{
					if(viewMan is CommuViewManagerImpl && viewMan.IsCurrentView)
					{
						// Only current communication views are asked to prepare to stop, and the
						// first refusal ends the loop with false.
						result = viewMan.PreStop(shutdown);
						if(!result)
							break;
						lastError = viewMan.LastError;
						if(lastError != 0)
						{
							// Error 2595 is shown and the loop ends, but result keeps the true
							// from PreStop, so the stop pass below still runs.
							errMesManager.SetError(GetLastError(2595),
								lastError, MessageBoxButtons.OK);
							break;
						}

					}
				}
				if(result)
				{
					foreach(IViewManager viewMan in clientWinMan.ViewManagerTable.Values)
					{
						if(viewMan is CommuViewManagerImpl && viewMan.IsCurrentView)
						{
							// Views are stopped in a second pass, only after every view accepted
							// PreStop.
							viewMan.Stop();
							lastError = viewMan.LastError;
							if(lastError != 0)
							{
								errMesManager.SetError(
									GetLastError(2595),
									lastError, MessageBoxButtons.OK);
								break;
							}

						}
					}
					// The offline request decides the final result, and its error code is copied
					// only when it fails.
					result = onlineModeMan.RequestOffline(shutdown);
					if(!result)
					{
						lastError = onlineModeMan.LastError;
					}
				}
			}
			return result;
		}
		#endregion for PC shutdown

		#region WindowEvent

		/// <summary>
		/// クライアントウィンドウを閉じる時のイベント処理
		/// WM_CLOSEに反映 
		/// 通常、フレームウィンドウからMDIウィンドウのWM_CLOSEが発生することは考えにくい
		/// </summary>
		/// <param name="sender">　an ClientWindow object </param>
		/// <param name="e">　Event Interface </param>	
		protected virtual void OnClosing(object sender, CancelEventArgs e)
		{
			e.Cancel = false;
			// Each current view closes before the close decision, so this also happens when
			// PreCloseWindow later cancels the close.
			foreach(IViewManager viewMan in clientWinMan.ViewManagerTable.Values)
			{
				//ClientWindowごとに抜ける前に実装依存処理を行う
				if(viewMan.IsCurrentView)
				{
					viewMan.CloseView();
				}
			}

			// PCシャットダウン時 .NETFrameworkの MessageWindow.WndProc にてシャットダウン処理
			// によるWM_QUERYENDSESSIONに対するWM_CLOSEを出力
			// これを受けて .NETFrameworkでは PostClosedが呼ばれるのでPreclose=trueが必要な時
			// はClientの場合この関数にてtrueを代入、よって、WindowClosingの処理の初めで行うのが
			// 適当

			StackTrace stackTrace = new StackTrace(true);
			// The user's own close of the window (its close box) runs the save and communication
			// checks: on Windows it comes through the MDI child's default window procedure (the
			// eighth stack frame is DefMDIChildProc), under Mono through Form.Close from the MDI
			// window's title buttons or icon menu (MdiWindowManager).
			if(stackTrace.GetFrame(7).GetMethod().Name == "DefMDIChildProc" || stackTrace.ToString().Contains("System.Windows.Forms.MdiWindowManager."))
			{
				isPreClose = true;
			}
			//･クライアントウィンドウ閉じる時にPreCloseWindow(クライアントウィンドウから発生するメッセージ)は呼ばれない

			// クライアントウィンドウの状態が正規時は通常閉じる
			if(isPreClose)
			{
				// If either check fails, the close is cancelled and the window stays open with its
				// views already closed.
				if(!PreCloseWindow(false))
				{
					e.Cancel = true;
					return;
				}
				e.Cancel = false;
			}
		}

		/// <summary>
		/// クライアントウィンドウ閉じた後のイベント処理
		/// アプリケーション＞ドキュメント＞ViewManagerとTreeViewManager＞クライアントウィンドウと辿る。
		/// </summary>
		/// <param name="sender">　an ClientWindow object </param>
		/// <param name="e">　Event Interface </param>	
		protected virtual void OnClosed(object sender, EventArgs e)
		{
			// Uses Guid, which needs the form's guid and launcherManager, so it runs before the
			// fields are released.
			launcherManager.DisposeLauncher(Guid);
			//出力系への参照カウントを行う為、releaseされたことを通知する
			//出力系はCloseFileStatemntに記述している。
			clientWinMan.ReleaseViewReference();
			// Runs before the managers are nulled, because it uses doc, toolBarMan,
			// shortcutButtonToolStripMan and axisComboLgc.
			CloseWindow();
			object obj = doc.GetProperty("CommandQueueManager");
			if(obj is IReleaseObject)
			{
				((IReleaseObject)obj).ReleaseObject();
			}

			{
				// With no arguments GetViewManager is expected to return the Hashtable of all view
				// managers; anything else is skipped.
				obj = doc.GetViewManager();
				if(obj is Hashtable)
					{
					IDictionaryEnumerator dictEnum = ((Hashtable)obj).GetEnumerator();
					while(dictEnum.MoveNext())
					{
						obj = dictEnum.Value;

						if(obj is IReleaseObject)
						{
							((IReleaseObject)(obj)).ReleaseObject();
						}
					}
				}
			}
			clientWinMan.ReleaseReference();

			//EventHandlerの削除やメモリリリースを追加
			//MEXEでは基本的にFrameworkのデストラクタまかせにしていたが、
			//極力明示的にメモリ開放してガベージコレクション対象にすることで、
			//WindowsXPにおいて、WindowsのメモリキャッシュからStandbyMemoryプロセスによりメモリが
			//削除される際のエラーの発生件数を軽減すると思われる

			toolStrip1.ItemClicked -= new System.Windows.Forms.ToolStripItemClickedEventHandler(this.ToolStrip1_ItemClicked);

			// Walks every document property: objects that support MemoryRelease release
			// themselves, and nested Hashtables are emptied.
			foreach(Object o in ((Hashtable)doc.GetProperty()).Values)
			{
				if(o is IMemoryRelease)
				{
					((IMemoryRelease)o).MemoryRelease();
				}
				else if(o is Hashtable)
				{
					((Hashtable)o).Clear();
				}
			}

			// The document's function table gets the same treatment as its properties.
			foreach(Object o in ((Hashtable)doc.GetFunction()).Values)
			{
				if(o is IMemoryRelease)
				{
					((IMemoryRelease)o).MemoryRelease();
				}
				else if(o is Hashtable)
				{
					((Hashtable)o).Clear();
				}
			}

			// MemRelease clears this window's fields, doc included; the document is released after it.
			IDocument closedDoc = doc;
			MemoryRelease memRelease = new MemoryRelease();
			// Clears this form's fields by reflection-free helper logic kept in MemoryRelease, so
			// doc must be kept in closedDoc before this call.
			memRelease.MemRelease(this);
			//EventHander:ここまで

			((IMemoryRelease)closedDoc).MemoryRelease();

			// Fields that may be left set are nulled here so that a late event, such as OnResize
			// checking app, sees them as gone.
			toolBarMan = null;
			menuMan = null;
			treeViewMan = null;
			regMan = null;
			errMesManager = null;
			clientWinMan = null;
			currentViewMan = null;
			resMan = null;
			axisComboLgc = null;
			contextMenu1 = null;
			app = null;

			((IReleaseObject)closedDoc).ReleaseObject();
			// From here on, the doc == null guards make activation and clipboard handlers return
			// at once.
			doc = null;
		}

		/// <summary>
		/// 事前に閉じる処理を行ったか否かを設定
		/// </summary>
		public virtual bool IsPreClose
		{
			set
			{
				// Lets the frame window decide whether the next OnClosing runs the save and
				// communication checks.
				isPreClose = value;
			}
		}
		#endregion WindowEvent

		#region SplitContainerEvent
		/// <summary>
		/// 左側のパネル1の幅設定変更イベントハンドラ
		/// </summary>
		/// <param name="sender"> パネル1</param>
		/// <param name="e"> イベント引数</param>
		/// <returns> なし </returns>
		// レジストリにTreeViewの幅を書き込む。
		protected virtual void OnSplitContainer1Panel1Resize(object sender,
			EventArgs e)
		{
			// 実体無し
			if(regMan == null | !initialized)
				return;

			// The width goes to the shared "ClientWindow" section, so every system type opens with
			// the same tree width.
			int width = splitContainer1.SplitterDistance;
			regMan.AddRegistryValue("ClientWindow", "TreeViewWidth",
				width.ToString());
			// レジストリに書き込む
		}

		/// <summary>
		/// 上側のパネル1の幅設定変更イベントハンドラ
		/// </summary>
		/// <param name="sender"> パネル1</param>
		/// <param name="e"> イベント引数</param>
		/// <returns> なし </returns>
		// レジストリにTreeViewの高さを書き込む。
		protected virtual void OnSplitContainer2Panel1Resize(object sender,
			EventArgs e)
		{
			// 実体無し

			if(regMan == null | !initialized)
				return;

			// The height is stored under the system type prefix, matching what InitializeWindow
			// reads.
			int height = splitContainer2.SplitterDistance;
			SystemItem system = doc.GetSystem();
			regMan.AddRegistryValue(system.RegTypeName +
				"ClientWindow", "TreeViewHeight", height.ToString());
		}

		/// <summary>
		/// リサイズイベントハンドラ
		/// タイトルバーのState状態をレジストリへ保存
		/// 同じに見えるがTreeViewExWidthとは意味が違う
		/// </summary>
		/// <param name="sender">　an ClientWindow object </param>
		/// <param name="e">　Event Interface </param>	
		protected virtual void OnResize(object sender, EventArgs e)
		{
			//releaseObjectでapp=nullされてから参照が走ってしまい、応急処置で回避
			if(app == null)
				return;

			// Writes nothing while any MDI child is still uninitialized, so a window still loading
			// cannot store its default state.
			foreach(Form clientWin in app.FrameWindow.MdiChildren)
			{
				if(!((ClientWindow)clientWin).initialized)
					return;
			}

			// Only the active child records its state, since the key is shared by all windows.
			if(app.FrameWindow.ActiveMdiChild == this)
			{
				FormWindowState wndState = this.WindowState;
				if(wndState == FormWindowState.Minimized)
				{
					// Invisibleなのでレジストリ書き込みを行わない
					return;
				}
				// State情報をレジストリに書き込む
				regMan.AddRegistryValue("ClientWindow", "State", wndState.ToString());
			}
			return;
		}

		/// <summary>
		/// アクティベートイベントハンドラ
		/// </summary>
		/// <param name="sender">　an ClientWindow object </param>
		/// <param name="e">　an Event object </param>
		protected virtual void OnActivated(object sender, EventArgs e)
		{
			// プログラムがabortedしないためにdocがnullの時は早めにreturn。（リソースに捉われた為の用心）
			if(doc == null)
				return;

			// Ignores activation while ClientWindowActivated is already running.
			if(activatedBusy)
				return;

			// Before initialization, the refresh is done once by OnClientWindowLoad.
			if(initialized)
			{
				// ClientWindow を活性化するに伴い、行動ボタン等も活性化する。
				ClientWindowActivated();
				EnableTabStop();
				SearchAndToolTipSwitch(panel1);
			}
		}

		/// <summary>
		/// クライアントウィンドウ内でのTabStopイベントを無効化する
		/// </summary>
		/// <returns> なし </returns>
		public virtual void DisableTabStop()
		{
		}

		/// <summary>
		/// クライアントウィンドウ内でのTabStopイベントを有効化する
		/// </summary>
		/// <returns> なし </returns>
		public virtual void EnableTabStop()
		{
		}

		/// <summary>
		/// コンボボックス　Changeイベントハンドラ
		/// 1.コンボボックスの入力処理中か否か
		/// 2.接続中か否か
		/// 3.接続中のCIDを二重入力していないか？
		/// 4.接続先が実機として存在するか.
		/// 5.ロジック側にて接続先が実機として存在しようがしまいが保存する事があるため。
		/// 6.せめて、OpenFile接続先が存在しないので、接続中はきるべきとする。
		/// </summary>
		/// <param name="sender"> an ComboBox object </param>
		/// <param name="e"> Event Interface </param>
		protected virtual void OnComboBox1SelectedIndexChanged(object sender,
			System.EventArgs e)
		{
			// Selection changes made while the axis logic rebuilds the combo list are ignored, so
			// no axis change runs.
			if(axisComboLgc.IsUpdateComboList)
			{
				return;
			}

			// When the current axis is in use, the user must confirm with OK; any other answer
			// puts the previous axis back in the combo.
			if(axisComboLgc.CheckUsingAxis())
			{
				if(errMesManager.SetError(axisComboLgc.LastError,
					MessageBoxButtons.OKCancel) != DialogResult.OK)
				{
					//OKではない場合、動作中の軸情報に補正する。前に戻す。
					axisComboLgc.SetCurrentAxis();
					return;
				}
			}
			axisComboLgc.ChangeAxis();

			return;
		}

		protected virtual void OnComboBox1Enter(object sender, System.EventArgs e)
		{
			// Entering the axis controls makes "AxisManager" the name FinishEditing looks up.
			clientWinMan.ActiveViewManagerName = "AxisManager";
		}

		protected virtual void OnRadioButtonClick(object sender, System.EventArgs e)
		{
			// Convert.ToBoolean parses the Tag string, so "True" turns the ID combo on and "False"
			// turns it off.
			bool visibleFlag = System.Convert.ToBoolean(((Control)sender).Tag);

			groupBox1.Enabled = visibleFlag;
			axisComboLgc.UseID = visibleFlag;
		}

		protected virtual void OnRadioButtonEnter(object sender, System.EventArgs e)
		{
			clientWinMan.ActiveViewManagerName = "AxisManager";
		}
		// eventの受け取りはMenuItemEventと同様。
		// コマンドのみというわけでは無く、関数も実行できるように変更した。
		protected void ToolStrip1_ItemClicked(object sender, System.EventArgs e)
		{
			// The sender must be a ToolStripItem, as the manager's event sends it.
			ToolStripItem item = (ToolStripItem)sender;
			ToolStrip1_LoadDoFunction(item);
		}
		private void ToolStrip1_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
			ToolStripItem item = e.ClickedItem;
			ToolStrip1_LoadDoFunction(item);
		}

		protected void ToolStrip1_LoadDoFunction(ToolStripItem senderItem)
		{
			// For an item named "buttonA", a click gives "buttonA_OnButtonClick", and a press on a
			// split button's arrow gives "buttonA_OnDropDownButtonPressed".
			string buttompress = "_OnButtonClick";
			if((senderItem is ToolStripSplitButton)
				&& ((ToolStripSplitButton)senderItem).DropDownButtonPressed)
			{
				buttompress = "_OnDropDownButtonPressed";
			}
			string name = senderItem.Name + buttompress;
			// The view data manager must return a non-null string; an empty result keeps the
			// composed name as the function name.
			string functionName = vdataMan.GetFunctionName(name);
			if(!functionName.Equals(""))
			{
				name = functionName;
			}
			//ランチャーを明示的に隠す。
			launcherManager.HideLauncher();
			// A function that takes the clicked item (IFunctionPrm2) gets it.
			IFunctionPrm2 prm2Function = doc.GetFunction(name) as IFunctionPrm2;
			// Functions that accept a parameter receive the clicked item; all others run through
			// LoadDoFunction.
			if(prm2Function != null)
				prm2Function.DoFunction(senderItem);
			else
				LoadDoFunction(name);
		}

		protected virtual void SearchAndToolTipSwitch(Control parentControl)
		{
			// Recurses through every descendant, so controls in nested containers are found too.
			foreach(Control control in parentControl.Controls)
			{
				if(control is IGetToolTip)
				{
					// The same controller is reactivated once for each control that can supply a
					// tooltip.
					toolTipController.Reactivate();
				}
				if(control.HasChildren)
				{
					SearchAndToolTipSwitch(control);
				}
			}
		}
		#endregion SplitContainerEvent

		#region ExternalEvent
		private void SystemEvents_PowerModeChanged(object sender, PowerModeChangedEventArgs e)
		{
			PowerModes modes = e.Mode;
			//端末の稼働状態が変更されると、すべてのアプリケーションにこのイベントが送信される。
			//動作状態が一時中断時の処理
			if(modes == PowerModes.Suspend)
			{
				onlineModeMan.StopbySuspend();
				return;
			}
		}
		#endregion

		private int GetLastError(int errorCode)
		{
			// The offset turns a local code into this module's code, for example 613 gives 787045
			// and 128 gives 786560.
			return errorCode + 786432;
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}

		#region IFunctionEventReceiver メンバ

		/// <summary>
		/// イベント発生を通知
		/// LoadDoFunctionメソッドを使って指定ファンクションを実行
		/// </summary>
		/// <param name="funcName"></param>
		public void NotifyFunctionEvent(string funcName)
		{
			// Lets other components run a named function in this window's document; the result is
			// discarded and an unknown name does nothing.
			LoadDoFunction(funcName);
		}

		#endregion
	}
}
