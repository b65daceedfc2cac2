/*
 * A borderless launcher form with five image buttons; clicking a button hides the form and sends a
 * function name to the receiver. The expected order is: the Set methods supply the resource
 * manager, view data manager and receiver; Initialize applies texts, tooltips and the language
 * background; SetLocation and ShowLauncher then display it. The receiver must be set before any
 * click, because OnButtonClick calls it without a check.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BitmapResourceLib;

namespace MEXE02CommonLib
{
	/// <summary>
	/// アプリケーションランチャー。BitmapManager の "ApplicationLauncher" 画像（言語ごと）の上に
	/// "LauncerFuncButton" の画像のボタンを並べ、クリックされたボタンのファンクションを
	/// クライアントウィンドウ（IFunctionEventReceiver）に通知する。
	/// 文字列とツールチップはリソース管理から、言語はリソース "Language" から取る。
	/// ボタン名 + "_OnButtonClick" を画面定義データ管理でファンクション名に変換する（無ければその名前のまま）。
	/// </summary>
	public class ApplicationLauncher : Form, ILauncher
	{
		/// <summary>
		/// Also the number of images taken from "LauncerFuncButton", indexes 0 to 4.
		/// </summary>
		private const int BUTTON_COUNT = 5;

		protected ResourceManager resMan = null;
		protected IViewDataManager vdataMan = null;
		protected IFunctionEventReceiver eventReceiver = null;
		protected ToolTipController toolTipController = null;
		private System.ComponentModel.IContainer components = new System.ComponentModel.Container();

		public ApplicationLauncher()
		{
			this.Name = "ApplicationLauncher";
			this.FormBorderStyle = FormBorderStyle.None;
			this.StartPosition = FormStartPosition.Manual;
			this.ShowInTaskbar = false;
			this.ClientSize = new Size(240, 320);
			// ボタンは画像の上に縦に並べる（ボタン画像は LauncerFuncButton の 0..4 番）
			for(int i = 0; i < BUTTON_COUNT; i++)
			{
				Button button = new Button();
				// The names are button1 to button5, and they also form the click key, for example
				// "button3_OnButtonClick".
				button.Name = "button" + (i + 1);
				// The buttons are 56 pixels apart: i = 4 sits at y = 254 and ends at 302, inside
				// the 320-pixel default height.
				button.Location = new Point(20, 30 + i * 56);
				button.Size = new Size(200, 48);
				button.ImageAlign = ContentAlignment.MiddleLeft;
				button.TextImageRelation = TextImageRelation.ImageBeforeText;
				button.Image = BitmapManager.GetBitmapManager().GetImage("LauncerFuncButton", i);
				button.Click += new EventHandler(OnButtonClick);
				this.Controls.Add(button);
			}
			toolTipController = new ToolTipController(components);
		}

		public void SetResourceManager(ResourceManager launcherResourceManager)
		{
			resMan = launcherResourceManager;
		}

		public void SetViewDataManager(IViewDataManager launcherViewDataManager)
		{
			vdataMan = launcherViewDataManager;
		}

		public void SetEventReciever(IFunctionEventReceiver launcherNotifyReceiver)
		{
			eventReceiver = launcherNotifyReceiver;
		}

		/// <summary>
		/// リソース（文字列、ツールチップ、言語の画像）を反映する。
		/// </summary>
		public void Initialize()
		{
			// Without a resource manager the form keeps its plain default look.
			if(resMan == null)
				return;
			ResourceUtil.ResourceSet(this, this.Controls.GetEnumerator(), resMan.ResourceTable);
			ResourceUtil.SetToolTip(SetToolTip, this.Controls, resMan);
			// The background is chosen by the "Language" resource; when no image is found, the
			// form stays 240 by 320 with no background.
			Image image = BitmapManager.GetBitmapManager().GetImage("ApplicationLauncher", resMan.ResourceTable["Language"] as string);
			if(image != null)
			{
				this.BackgroundImage = image;
				// The form takes the image's size, while the buttons keep their fixed coordinates.
				this.ClientSize = image.Size;
			}
		}

		public void SetLocation(Point location)
		{
			this.Location = location;
		}

		/// <summary>
		/// 通知先のウィンドウの前面に表示する。
		/// </summary>
		public void ShowLauncher()
		{
			Control receiver = eventReceiver as Control;
			// The owner is set only once, to the receiver's top-level form, which keeps the
			// launcher above that window.
			if(this.Owner == null && receiver != null)
				this.Owner = receiver.TopLevelControl as Form;
			Show();
			BringToFront();
		}

		private void OnButtonClick(object sender, EventArgs e)
		{
			string name = ((Control)sender).Name + "_OnButtonClick";
			if(vdataMan != null)
			{
				string functionName = vdataMan.GetFunctionName(name);
				// An empty function name from the view data manager keeps the button-based name.
				if(!functionName.Equals(""))
					name = functionName;
			}
			// The launcher is hidden before the receiver runs the function.
			Hide();
			eventReceiver.NotifyFunctionEvent(name);
		}

		// ツールチップのあるコントロールにその文字列をそのまま設定する
		private void SetToolTip(Control control, string mark)
		{
			// The tooltip text comes from the resource manager by control name and is passed
			// through ConvrtText.
			toolTipController.SetToolTip(control, ResourceUtil.ConvrtText(resMan.GetControlTips(control.Name)));
		}

		protected override void Dispose(bool disposing)
		{
			// components owns the tooltip controller.
			if(disposing)
				components.Dispose();
			base.Dispose(disposing);
		}
	}
}
