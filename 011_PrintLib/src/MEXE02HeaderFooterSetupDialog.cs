/*
 * A modal Windows Forms dialog for editing the left, centre and right header or footer strings
 * held by a HeaderFooterManager. The ShowDialog overload stores the manager before showing the
 * form. Load fills the three text boxes with the manager's strings and font, and OK writes the
 * edited text back. The insert buttons place a format tag from the PrintManager at the caret of
 * the text box that last lost focus, and the font button edits the manager's shared FontDialog.
 * Captions, tooltips and button images are filled from resources on the first load only.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using BitmapResourceLib;
using MEXE02CommonLib;

namespace PrintLib
{
	public class MEXE02HeaderFooterSetupDialog : System.Windows.Forms.Form, ILastError, IResourceData
	{
		
		private const int WM_QUERYENDSESSION = 0x0011;
		
		#region 変数
		/// <summary>
		/// The settings being edited; Load and SetResource read them, so they must be set through
		/// the ShowDialog overload below before the form loads.
		/// </summary>
		private HeaderFooterManager mStrSetting;

		#region 言語切り替え用
		ResourceManager resourceManager = new ResourceManager();
		Hashtable resourceTable;
		#endregion

		/// <summary>
		/// Stops resource text and images from being applied again when the same dialog instance is
		/// shown more than once.
		/// </summary>
		private bool isInitialize;

		private PrintManager printMan;

		/// <summary>
		/// The text box that receives inserted tags; it is updated on each Leave and reset to the
		/// left box on every Load.
		/// </summary>
		TextBox lastFocusedControl;
		#endregion

		#region コンポーネント
		private System.Windows.Forms.TextBox txb_RightString;
		private System.Windows.Forms.TextBox txb_CenterString;
		private System.Windows.Forms.TextBox txb_LeftString;
		private System.Windows.Forms.Label lbl_Description;
		private System.Windows.Forms.Button btn_Cancel;
		private System.Windows.Forms.Button btn_OK;
		private System.Windows.Forms.Button btn_FileName;
		private System.Windows.Forms.Button btn_FilePath;
		private System.Windows.Forms.Button btn_Time;
		private System.Windows.Forms.Button btn_Date;
		private System.Windows.Forms.Button btn_NowPage;
		private System.Windows.Forms.Button btn_AllPage;
		private System.Windows.Forms.Button btn_FontSetting;
		private System.Windows.Forms.Label lbl_RightStringLabel;
		private System.Windows.Forms.Label lbl_CenterStringLabel;
		private System.Windows.Forms.Label lbl_LeftStringLabel;
		
		/// <summary> 
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		private ToolTipController toolTipController;
		#endregion

		public MEXE02HeaderFooterSetupDialog(PrintManager printMan)
		{
			this.LastError = 0;

			//
			// Windows フォーム デザイナ サポートに必要です。
			//
			InitializeComponent();

			#region コンポーネント以外の初期化
			this.printMan = printMan;
			// 言語処理追加
			this.resourceTable = this.resourceManager.ResourceTable;
			// Created with components so that it is disposed together with the form.
			this.toolTipController = new ToolTipController(this.components);
			this.toolTipController.ChangePopupAction(new PopupEventHandler(OnToolTipPopup));
			#endregion
		}

		/// <summary>
		/// Looks up the tooltip text by the control's Name just before it pops up, so the name must
		/// match a key known to the resource manager.
		/// </summary>
		private void OnToolTipPopup(object sender, PopupEventArgs e)
		{
			Control control = e.AssociatedControl;
			string name = control.Name;
			string toolTip = this.resourceManager.GetControlTips(name);
			this.toolTipController.SetToolTip(control, toolTip);
		}

		/// <summary>
		/// フォーム初期化処理
		/// </summary>
		private void InitializeDialog()
		{
			// Applies captions from the resource table to the controls, then sets the tooltips,
			// then replaces the designer images with images 0 to 6 of the PrintOption set.
			IEnumerator list = this.Controls.GetEnumerator();
			ResourceUtil.ResourceSet(this, list, this.resourceTable);
			ResourceUtil.SetToolTip(this.toolTipController.SetToolTip, this.Controls, this.resourceManager);

			BitmapManager bitmapManager = BitmapManager.GetBitmapManager();
			
			this.btn_FontSetting.Image = ( System.Drawing.Image )bitmapManager.GetImage( "PrintOption", 0 );
			this.btn_NowPage.Image = ( System.Drawing.Image )bitmapManager.GetImage( "PrintOption", 1 );
			this.btn_AllPage.Image = ( System.Drawing.Image )bitmapManager.GetImage( "PrintOption", 2 );
			this.btn_Date.Image = ( System.Drawing.Image )bitmapManager.GetImage( "PrintOption", 3 );
			this.btn_Time.Image = ( System.Drawing.Image )bitmapManager.GetImage( "PrintOption", 4 );
			this.btn_FilePath.Image = ( System.Drawing.Image )bitmapManager.GetImage( "PrintOption", 5 );
			this.btn_FileName.Image = ( System.Drawing.Image )bitmapManager.GetImage( "PrintOption", 6 );

		}

		private void MEXE02HeaderFooterSetupDialog_Load(object sender, System.EventArgs e)
		{
			if ( !isInitialize )
			{
				this.InitializeDialog();
				this.isInitialize = true;
			}

			// The title comes from Tag, which the caller must set before showing the form; a null
			// Tag throws here.
			this.Text = this.Tag.ToString();
			this.ActiveControl = this.txb_LeftString;
			this.lastFocusedControl = this.txb_LeftString;

			// Loads both font and text, so edits left from an earlier showing are replaced by the
			// manager's stored strings.
			this.SetResource( true, true );

		}

		public void ShowDialog(System.Windows.Forms.IWin32Window owner, HeaderFooterManager marginStringSettings)
		{
			this.mStrSetting = marginStringSettings;
			// Returns nothing; the caller reads DialogResult, which OK and Cancel set through
			// their designer DialogResult values.
			base.ShowDialog( owner );
		}

		private void btn_OK_Click(object sender, System.EventArgs e)
		{
			// Runs before the form closes with OK; Cancel has no handler, so the manager keeps its
			// previous strings.
			mStrSetting.SetMarginStringData(txb_LeftString.Text, txb_CenterString.Text, txb_RightString.Text);
		}

		private void btn_FontSetting_Click(object sender, System.EventArgs e)
		{
			if( this.mStrSetting.fontDialog.ShowDialog() == DialogResult.OK )
			{
				// Reapplies only the font, so text already typed in the boxes is kept; the chosen
				// font is stored in the manager's dialog, not in this form.
				SetResource( true, false );
			}
		}

		/// <summary>
		/// テキストやフォント情報の表示
		/// </summary>
		private void SetResource( bool font, bool text )
		{
			if( font )
			{
				this.txb_CenterString.Font = mStrSetting.fontDialog.Font;
				this.txb_LeftString.Font = mStrSetting.fontDialog.Font;
				this.txb_RightString.Font = mStrSetting.fontDialog.Font;

				this.txb_CenterString.ForeColor = mStrSetting.fontDialog.Color;
				this.txb_LeftString.ForeColor = mStrSetting.fontDialog.Color;
				this.txb_RightString.ForeColor = mStrSetting.fontDialog.Color;
			}
			if( text )
			{
				this.txb_CenterString.Text = this.mStrSetting.CenterString;
				this.txb_LeftString.Text = this.mStrSetting.LeftString;
				this.txb_RightString.Text = this.mStrSetting.RightString;
			}
		}

		/// <summary>
		/// 現在の印刷ページ番号
		/// </summary>
		private void btn_NowPage_Click(object sender, System.EventArgs e)
		{
			this.EditText( this.printMan.GetFormat( "page" ) );
		}

		/// <summary>
		/// 印刷するページ数
		/// </summary>
		private void btn_AllPage_Click(object sender, System.EventArgs e)
		{
			this.EditText( this.printMan.GetFormat( "allpage" ) );
		}

		/// <summary>
		/// 現在日付
		/// </summary>
		private void btn_Date_Click(object sender, System.EventArgs e)
		{
			this.EditText( this.printMan.GetFormat( "date" ) );
		}

		/// <summary>
		/// 現在時刻
		/// </summary>
		private void btn_Time_Click(object sender, System.EventArgs e)
		{
			this.EditText( this.printMan.GetFormat( "time" ) );
		}

		/// <summary>
		/// ファイルフルパス名
		/// </summary>
		private void btn_FilePath_Click(object sender, System.EventArgs e)
		{
			this.EditText( this.printMan.GetFormat( "path" ) );
		}

		/// <summary>
		/// ファイル名
		/// </summary>
		private void btn_FileName_Click(object sender, System.EventArgs e)
		{
			this.EditText( this.printMan.GetFormat( "filename" ) );
		}

		/// <summary>
		/// Inserts the tag at the caret of lastFocusedControl and moves the caret past it; for
		/// example, caret 3 with a 6-character tag ends at 9. Only SelectionStart is used, so any
		/// selected text stays in place. Focus is returned so that typing continues in the same
		/// box.
		/// </summary>
		private void EditText(string tag)
		{
			if (this.lastFocusedControl == null)
			{
				return;
			}
			
			int selectionStart = this.lastFocusedControl.SelectionStart;
			this.lastFocusedControl.Text = this.lastFocusedControl.Text.Insert(selectionStart, tag);
			this.lastFocusedControl.SelectionStart = selectionStart + tag.Length;
			this.lastFocusedControl.Focus();
		}

		/// <summary>
		/// 現在フォーカスのあるテキストボックスの保持
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void TextBox_Leave(object sender, System.EventArgs e)
		{
			// Clicking a button takes focus from the text box, so Leave records that box before
			// the click handler runs; only the three text boxes are wired to this handler.
			this.lastFocusedControl = ( TextBox )sender;
		}

		#region IResourceData メンバ

		public bool AddResource(string keyName, object resource)
		{
			// A duplicate key is refused with local code 896, and the table is left unchanged.
			if( this.resourceTable.ContainsKey( keyName ) )
			{
				this.SetLastError( 896 );
				return false;
			}
			
			this.resourceTable.Add( keyName, resource );
			return true;
		}

		#endregion

		#region ILastError メンバ

		public int LastError { get; private set; }

		private int GetLastError(int errorCode)
		{
			// Adds a fixed base, different from the one in EditPrintLogicImpl, to the local code;
			// for example, 896 becomes 896 + 738197504 + 2162688.
			return errorCode + 738197504 + 2162688;
		}

		private void SetLastError(int errorCode)
		{
			this.LastError = this.GetLastError( errorCode );
		}

		#endregion

		protected override void WndProc(ref Message m)
		{
			// On a session-end query, records the shutdown, cancels the dialog and sets the
			// message result to 1, then passes the message on to the base handler.
			if ( m.Msg == MEXE02HeaderFooterSetupDialog.WM_QUERYENDSESSION )
			{
				ErrorMessageManager.GetErrorMessageManager().SystemShutDownSet();
				this.DialogResult = DialogResult.Cancel;
				m.Result = ( IntPtr )1;
			}
			base.WndProc (ref m);
		}

		#region Windows フォーム デザイナで生成されたコード 
		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary> 
		/// デザイナ サポートに必要なコードです。このメソッドの内容を 
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( MEXE02HeaderFooterSetupDialog ) );
			this.txb_RightString = new System.Windows.Forms.TextBox();
			this.txb_CenterString = new System.Windows.Forms.TextBox();
			this.txb_LeftString = new System.Windows.Forms.TextBox();
			this.lbl_Description = new System.Windows.Forms.Label();
			this.btn_Cancel = new System.Windows.Forms.Button();
			this.btn_OK = new System.Windows.Forms.Button();
			this.btn_FileName = new System.Windows.Forms.Button();
			this.btn_FilePath = new System.Windows.Forms.Button();
			this.btn_Time = new System.Windows.Forms.Button();
			this.btn_Date = new System.Windows.Forms.Button();
			this.btn_NowPage = new System.Windows.Forms.Button();
			this.btn_AllPage = new System.Windows.Forms.Button();
			this.btn_FontSetting = new System.Windows.Forms.Button();
			this.lbl_RightStringLabel = new System.Windows.Forms.Label();
			this.lbl_CenterStringLabel = new System.Windows.Forms.Label();
			this.lbl_LeftStringLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// txb_RightString
			// 
			this.txb_RightString.Location = new System.Drawing.Point( 402, 138 );
			this.txb_RightString.Multiline = true;
			this.txb_RightString.Name = "txb_RightString";
			this.txb_RightString.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txb_RightString.Size = new System.Drawing.Size( 189, 96 );
			this.txb_RightString.TabIndex = 34;
			this.txb_RightString.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.txb_RightString.Leave += new System.EventHandler( this.TextBox_Leave );
			// 
			// txb_CenterString
			// 
			this.txb_CenterString.Location = new System.Drawing.Point( 207, 138 );
			this.txb_CenterString.Multiline = true;
			this.txb_CenterString.Name = "txb_CenterString";
			this.txb_CenterString.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txb_CenterString.Size = new System.Drawing.Size( 189, 96 );
			this.txb_CenterString.TabIndex = 33;
			this.txb_CenterString.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.txb_CenterString.Leave += new System.EventHandler( this.TextBox_Leave );
			// 
			// txb_LeftString
			// 
			this.txb_LeftString.Location = new System.Drawing.Point( 12, 138 );
			this.txb_LeftString.Multiline = true;
			this.txb_LeftString.Name = "txb_LeftString";
			this.txb_LeftString.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txb_LeftString.Size = new System.Drawing.Size( 189, 96 );
			this.txb_LeftString.TabIndex = 32;
			this.txb_LeftString.Leave += new System.EventHandler( this.TextBox_Leave );
			// 
			// lbl_Description
			// 
			this.lbl_Description.Location = new System.Drawing.Point( 12, 10 );
			this.lbl_Description.Name = "lbl_Description";
			this.lbl_Description.Size = new System.Drawing.Size( 498, 60 );
			this.lbl_Description.TabIndex = 31;
			this.lbl_Description.Text = "Character Formatting: Select the text, click the Font button.\r\nWe click on the " +
				"button to move the cursor in the text box and a corresponding \r\ninsert page numb" +
				"ers, date, time, file name, sheet name.";
			// 
			// btn_Cancel
			// 
			this.btn_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btn_Cancel.Location = new System.Drawing.Point( 516, 44 );
			this.btn_Cancel.Name = "btn_Cancel";
			this.btn_Cancel.Size = new System.Drawing.Size( 75, 25 );
			this.btn_Cancel.TabIndex = 30;
			this.btn_Cancel.Text = "Cancel";
			this.btn_Cancel.UseVisualStyleBackColor = true;
			// 
			// btn_OK
			// 
			this.btn_OK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btn_OK.Location = new System.Drawing.Point( 515, 13 );
			this.btn_OK.Name = "btn_OK";
			this.btn_OK.Size = new System.Drawing.Size( 75, 25 );
			this.btn_OK.TabIndex = 29;
			this.btn_OK.Text = "OK";
			this.btn_OK.UseVisualStyleBackColor = true;
			this.btn_OK.Click += new System.EventHandler( this.btn_OK_Click );
			// 
			// btn_FileName
			// 
			this.btn_FileName.Image = ( ( System.Drawing.Image )( resources.GetObject( "btn_FileName.Image" ) ) );
			this.btn_FileName.ImageAlign = System.Drawing.ContentAlignment.BottomRight;
			this.btn_FileName.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.btn_FileName.Location = new System.Drawing.Point( 438, 73 );
			this.btn_FileName.Name = "btn_FileName";
			this.btn_FileName.Size = new System.Drawing.Size( 40, 40 );
			this.btn_FileName.TabIndex = 28;
			this.btn_FileName.Click += new System.EventHandler( this.btn_FileName_Click );
			// 
			// btn_FilePath
			// 
			this.btn_FilePath.Image = ( ( System.Drawing.Image )( resources.GetObject( "btn_FilePath.Image" ) ) );
			this.btn_FilePath.ImageAlign = System.Drawing.ContentAlignment.BottomRight;
			this.btn_FilePath.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.btn_FilePath.Location = new System.Drawing.Point( 392, 73 );
			this.btn_FilePath.Name = "btn_FilePath";
			this.btn_FilePath.Size = new System.Drawing.Size( 40, 40 );
			this.btn_FilePath.TabIndex = 27;
			this.btn_FilePath.Click += new System.EventHandler( this.btn_FilePath_Click );
			// 
			// btn_Time
			// 
			this.btn_Time.Image = ( ( System.Drawing.Image )( resources.GetObject( "btn_Time.Image" ) ) );
			this.btn_Time.ImageAlign = System.Drawing.ContentAlignment.BottomRight;
			this.btn_Time.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.btn_Time.Location = new System.Drawing.Point( 326, 73 );
			this.btn_Time.Name = "btn_Time";
			this.btn_Time.Size = new System.Drawing.Size( 40, 40 );
			this.btn_Time.TabIndex = 26;
			this.btn_Time.Click += new System.EventHandler( this.btn_Time_Click );
			// 
			// btn_Date
			// 
			this.btn_Date.Image = ( ( System.Drawing.Image )( resources.GetObject( "btn_Date.Image" ) ) );
			this.btn_Date.ImageAlign = System.Drawing.ContentAlignment.BottomRight;
			this.btn_Date.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.btn_Date.Location = new System.Drawing.Point( 280, 73 );
			this.btn_Date.Name = "btn_Date";
			this.btn_Date.Size = new System.Drawing.Size( 40, 40 );
			this.btn_Date.TabIndex = 25;
			this.btn_Date.Click += new System.EventHandler( this.btn_Date_Click );
			// 
			// btn_NowPage
			// 
			this.btn_NowPage.Image = ( ( System.Drawing.Image )( resources.GetObject( "btn_NowPage.Image" ) ) );
			this.btn_NowPage.ImageAlign = System.Drawing.ContentAlignment.BottomRight;
			this.btn_NowPage.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.btn_NowPage.Location = new System.Drawing.Point( 172, 73 );
			this.btn_NowPage.Name = "btn_NowPage";
			this.btn_NowPage.Size = new System.Drawing.Size( 40, 40 );
			this.btn_NowPage.TabIndex = 24;
			this.btn_NowPage.Click += new System.EventHandler( this.btn_NowPage_Click );
			// 
			// btn_AllPage
			// 
			this.btn_AllPage.Image = ( ( System.Drawing.Image )( resources.GetObject( "btn_AllPage.Image" ) ) );
			this.btn_AllPage.ImageAlign = System.Drawing.ContentAlignment.BottomRight;
			this.btn_AllPage.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.btn_AllPage.Location = new System.Drawing.Point( 218, 73 );
			this.btn_AllPage.Name = "btn_AllPage";
			this.btn_AllPage.Size = new System.Drawing.Size( 40, 40 );
			this.btn_AllPage.TabIndex = 23;
			this.btn_AllPage.Click += new System.EventHandler( this.btn_AllPage_Click );
			// 
			// btn_FontSetting
			// 
			this.btn_FontSetting.Image = ( ( System.Drawing.Image )( resources.GetObject( "btn_FontSetting.Image" ) ) );
			this.btn_FontSetting.ImageAlign = System.Drawing.ContentAlignment.BottomRight;
			this.btn_FontSetting.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.btn_FontSetting.Location = new System.Drawing.Point( 104, 73 );
			this.btn_FontSetting.Name = "btn_FontSetting";
			this.btn_FontSetting.Size = new System.Drawing.Size( 40, 40 );
			this.btn_FontSetting.TabIndex = 22;
			this.btn_FontSetting.Click += new System.EventHandler( this.btn_FontSetting_Click );
			// 
			// lbl_RightStringLabel
			// 
			this.lbl_RightStringLabel.AutoSize = true;
			this.lbl_RightStringLabel.Location = new System.Drawing.Point( 400, 119 );
			this.lbl_RightStringLabel.Name = "lbl_RightStringLabel";
			this.lbl_RightStringLabel.Size = new System.Drawing.Size( 32, 13 );
			this.lbl_RightStringLabel.TabIndex = 21;
			this.lbl_RightStringLabel.Text = "Right";
			// 
			// lbl_CenterStringLabel
			// 
			this.lbl_CenterStringLabel.AutoSize = true;
			this.lbl_CenterStringLabel.Location = new System.Drawing.Point( 205, 119 );
			this.lbl_CenterStringLabel.Name = "lbl_CenterStringLabel";
			this.lbl_CenterStringLabel.Size = new System.Drawing.Size( 38, 13 );
			this.lbl_CenterStringLabel.TabIndex = 20;
			this.lbl_CenterStringLabel.Text = "Center";
			// 
			// lbl_LeftStringLabel
			// 
			this.lbl_LeftStringLabel.AutoSize = true;
			this.lbl_LeftStringLabel.Location = new System.Drawing.Point( 10, 119 );
			this.lbl_LeftStringLabel.Name = "lbl_LeftStringLabel";
			this.lbl_LeftStringLabel.Size = new System.Drawing.Size( 25, 13 );
			this.lbl_LeftStringLabel.TabIndex = 19;
			this.lbl_LeftStringLabel.Text = "Left";
			// 
			// MEXE02HeaderFooterSetupDialog
			// 
			this.AcceptButton = this.btn_OK;
			this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size( 601, 247 );
			this.Controls.Add( this.txb_RightString );
			this.Controls.Add( this.txb_CenterString );
			this.Controls.Add( this.txb_LeftString );
			this.Controls.Add( this.lbl_Description );
			this.Controls.Add( this.btn_Cancel );
			this.Controls.Add( this.btn_OK );
			this.Controls.Add( this.btn_FileName );
			this.Controls.Add( this.btn_FilePath );
			this.Controls.Add( this.btn_Time );
			this.Controls.Add( this.btn_Date );
			this.Controls.Add( this.btn_NowPage );
			this.Controls.Add( this.btn_AllPage );
			this.Controls.Add( this.btn_FontSetting );
			this.Controls.Add( this.lbl_RightStringLabel );
			this.Controls.Add( this.lbl_CenterStringLabel );
			this.Controls.Add( this.lbl_LeftStringLabel );
			this.Font = new System.Drawing.Font( "Microsoft Sans Serif", 8.25F );
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "MEXE02HeaderFooterSetupDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Header/Footer Setting Dialog";
			this.Load += new System.EventHandler( this.MEXE02HeaderFooterSetupDialog_Load );
			this.ResumeLayout( false );
			this.PerformLayout();

		}
		#endregion
	}
}
