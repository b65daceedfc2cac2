using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace MEXE02CommonLib
{
	/// <summary>
	/// MDI の親ウィンドウ。メニュー、ツールバー、ステータスバーを持ち、
	/// 中身はアプリケーション設定のパーサ（MenuManager、ToolBarManager）が作る。
	/// </summary>
	public class FrameWindow : Form
	{
		protected IApplication app = null;

		protected MainMenu mainMenu1;
		protected ToolBar toolBar1;
		protected StatusBar statusBar1;
		protected StatusBarPanel statusBarPanel1;
		protected StatusBarPanel seriesNamePanel;
		protected StatusBarPanel portNamePanel;
		private IContainer components = null;

		public FrameWindow(IApplication app)
		{
			this.app = app;
			InitializeComponent();

			// The status bar manager is a singleton; only the frame owns a status bar.
			StatusBarManager.GetStatusBarManager().SetStatusBar(statusBar1);

			// With no document window left, no series name is shown (an activated window sets its own).
			foreach(Control control in this.Controls)
				if(control is MdiClient)
					control.ControlRemoved += (sender, e) => { if(this.MdiChildren.Length == 0) SetSeriesName(""); };
		}

		private void InitializeComponent()
		{
			this.components = new Container();
			this.mainMenu1 = new MainMenu(this.components);
			this.toolBar1 = new ToolBar();
			this.statusBar1 = new StatusBar();
			this.statusBarPanel1 = new StatusBarPanel();
			this.seriesNamePanel = new StatusBarPanel();
			this.portNamePanel = new StatusBarPanel();
			((ISupportInitialize)(this.statusBarPanel1)).BeginInit();
			((ISupportInitialize)(this.seriesNamePanel)).BeginInit();
			this.SuspendLayout();
			// 
			// toolBar1
			// 
			this.toolBar1.Appearance = ToolBarAppearance.Flat;
			this.toolBar1.Dock = DockStyle.Top;
			this.toolBar1.DropDownArrows = true;
			this.toolBar1.Name = "toolBar1";
			this.toolBar1.ShowToolTips = true;
			this.toolBar1.TabIndex = 0;
			// 
			// statusBar1
			// 
			this.statusBar1.Dock = DockStyle.Bottom;
			this.statusBar1.Name = "statusBar1";
			this.statusBar1.Panels.AddRange(new StatusBarPanel[] { this.statusBarPanel1, this.seriesNamePanel, this.portNamePanel });
			this.statusBar1.ShowPanels = true;
			this.statusBar1.TabIndex = 1;
			// 
			// statusBarPanel1
			// 
			this.statusBarPanel1.AutoSize = StatusBarPanelAutoSize.Spring;
			this.statusBarPanel1.Name = "statusBarPanel1";
			this.statusBarPanel1.Text = "";
			// 
			// seriesNamePanel
			// 
			this.seriesNamePanel.AutoSize = StatusBarPanelAutoSize.Contents;
			this.seriesNamePanel.Name = "seriesNamePanel";
			this.seriesNamePanel.Text = "";
			// portNamePanel: the port name (status bar logic named after the panel in MEXE02.xml)
			this.portNamePanel.AutoSize = StatusBarPanelAutoSize.Contents;
			this.portNamePanel.Name = "portNamePanel";
			this.portNamePanel.Text = "";
			// 
			// FrameWindow
			// 
			this.ClientSize = new System.Drawing.Size(800, 600);
			this.Controls.Add(this.toolBar1);
			this.Controls.Add(this.statusBar1);
			this.IsMdiContainer = true;
			this.Menu = this.mainMenu1;
			this.Name = "FrameWindow";
			this.StartPosition = FormStartPosition.CenterScreen;
			((ISupportInitialize)(this.statusBarPanel1)).EndInit();
			((ISupportInitialize)(this.seriesNamePanel)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		// The tool bar buttons are built while the configuration is parsed, before every
		// application function exists, so their first state is set when the frame is shown.
		protected override void OnLoad(EventArgs e)
		{
			ToolBarManager toolBarMan = app.GetProperty("ToolBarManager") as ToolBarManager;
			if(toolBarMan != null)
			{
				toolBarMan.ResetButton();
				toolBarMan.SetToolBarButton();
			}
			// The panels' update logics (the port name) are shown from the start, not only after an option's OK.
			StatusBarManager.GetStatusBarManager().UpdateView();
			base.OnLoad(e);
		}

		/// <summary>
		/// フレームのメインメニュー（MenuManager が中身を作る）
		/// </summary>
		public MainMenu GetMainMenu()
		{
			return mainMenu1;
		}

		/// <summary>
		/// フレームのツールバー（ToolBarManager が中身を作る）
		/// </summary>
		public ToolBar GetToolBar()
		{
			return toolBar1;
		}

		/// <summary>
		/// 部品の Visible 値を取得（名前で検索、無ければ false）
		/// </summary>
		public virtual bool GetControlVisible(string ctrlName)
		{
			Control control = SearchControl(this.Controls, ctrlName);
			return (control != null) && control.Visible;
		}

		/// <summary>
		/// 部品の Visible 値を設定（名前で検索、無ければ何もしない）
		/// </summary>
		public virtual void SetControlVisible(string ctrlName, bool isVisible)
		{
			Control control = SearchControl(this.Controls, ctrlName);
			if(control != null)
			{
				control.Visible = isVisible;
			}
		}

		/// <summary>
		/// アクティブなドキュメントのシリーズ名をステータスバーに表示する
		/// </summary>
		public virtual void SetSeriesName(string seriesName)
		{
			seriesNamePanel.Text = seriesName;
		}

		/// <summary>
		/// MDI 子ウィンドウの配置
		/// </summary>
		public virtual void SetMdiLayout(MdiLayout layout)
		{
			LayoutMdi(layout);
		}

		protected virtual Control SearchControl(Control.ControlCollection controls, string ctrlName)
		{
			foreach(Control control in controls)
			{
				if(control.Name == ctrlName)
					return control;
				if(control is MdiClient)
					continue;
				Control found = SearchControl(control.Controls, ctrlName);
				if(found != null)
					return found;
			}
			return null;
		}

		private const int WM_CLOSE = 0x0010;

		// Closing the frame closes every document window with its communication and save checks.
		// ClientWindow.PreCloseWindow runs only when IsPreClose is set, and the children's Closing
		// comes before the frame's own, so the flag is set when WM_CLOSE arrives.
		protected override void WndProc(ref Message m)
		{
			if(m.Msg == WM_CLOSE)
			{
				foreach(Form child in this.MdiChildren)
				{
					ClientWindow clientWin = child as ClientWindow;
					if(clientWin != null)
					{
						clientWin.IsPreClose = true;
					}
				}
			}
			base.WndProc(ref m);
		}
	}
}
