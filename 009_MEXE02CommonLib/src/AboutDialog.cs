/*
 * Shows a fixed-size about box with the product name from IApplication and an assembly version.
 * Resources registered through AddResource before the dialog is shown are applied to its controls
 * on Load by ResourceUtil.ResourceSet.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace MEXE02CommonLib
{
	/// <summary>
	/// バージョン情報ダイアログ。製品名とバージョンを表示する。
	/// 表示テキストは resdef（コントロール名 → テキスト）で変えられる。
	/// </summary>
	public class AboutDialog : Form, IResourceData, ILastError
	{
		protected IApplication app = null;
		protected Hashtable resourceTable = new Hashtable();
		protected int lastError = 0;

		private Label productNameLabel;
		private Label versionLabel;
		private Button okButton;

		public AboutDialog(IApplication app)
		{
			this.app = app;
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			this.productNameLabel = new Label();
			this.versionLabel = new Label();
			this.okButton = new Button();
			this.SuspendLayout();
			// 
			// productNameLabel
			// 
			this.productNameLabel.Location = new Point(16, 16);
			this.productNameLabel.Name = "productNameLabel";
			this.productNameLabel.Size = new Size(280, 20);
			this.productNameLabel.TabIndex = 0;
			// 
			// versionLabel
			// 
			this.versionLabel.Location = new Point(16, 44);
			this.versionLabel.Name = "versionLabel";
			this.versionLabel.Size = new Size(280, 20);
			this.versionLabel.TabIndex = 1;
			// 
			// okButton
			// 
			this.okButton.DialogResult = DialogResult.OK;
			this.okButton.Location = new Point(221, 76);
			this.okButton.Name = "okButton";
			this.okButton.Size = new Size(75, 23);
			this.okButton.TabIndex = 2;
			this.okButton.Text = "OK";
			// 
			// AboutDialog
			// 
			this.AcceptButton = this.okButton;
			this.ClientSize = new Size(312, 112);
			this.Controls.Add(this.productNameLabel);
			this.Controls.Add(this.versionLabel);
			this.Controls.Add(this.okButton);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AboutDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "About";
			this.Load += new EventHandler(this.OnLoad);
			this.ResumeLayout(false);
		}

		public int LastError
		{
			get { return lastError; }
		}

		/// <summary>
		/// コントロールに対するリソースを登録します（同じ名前は登録できません）。
		/// </summary>
		public bool AddResource(string controlName, object resource)
		{
			// Null names, null resources and names already registered are all rejected with code
			// 896 + 0xE80000.
			if(resource == null || controlName == null || resourceTable.ContainsKey(controlName))
			{
				SetLastError(896);
				return false;
			}
			resourceTable.Add(controlName, resource);
			return true;
		}

		protected virtual void OnLoad(object sender, EventArgs e)
		{
			productNameLabel.Text = app.GetProductName();
			Assembly entry = Assembly.GetEntryAssembly();
			// GetEntryAssembly returns null when the process was not started from a managed
			// executable; the executing assembly's version is used then.
			Version version = (entry != null) ? entry.GetName().Version : Assembly.GetExecutingAssembly().GetName().Version;
			versionLabel.Text = "Version " + version.ToString();
			// Runs after the default texts are set, so a resource entry for a label applies on top
			// of them.
			ResourceUtil.ResourceSet(this, this.Controls.GetEnumerator(), resourceTable);
		}

		private int GetLastError(int errorCode)
		{
			return errorCode + 0xE80000;
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
