/*
 * Runs one wizard scene that lets the user pick a gear or pulley reducer, choose between the
 * automatic encoder gear value and a manually entered reduction ratio, and shows a matching
 * reducer image. Four vm fields hold the scene state. UpdateViewModel copies them from
 * AZWizardViewManager, the event handlers edit them and then call UpdateView to redraw, and
 * SceneDecision writes them back to the manager. ResolutionSetupParser builds the control from an
 * XML element using the parser's document.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;

using MEXE02CommonLib;
using VTCommonLib;

namespace WizardLib.View.AZ
{
	public partial class ResolutionSetup : UserControl, IScene, IResourceData, ILastError
	{
		protected IDocument doc;
		protected WizardManager wizardMan;
		protected IDataManager dataMan;
		protected AZWizardViewManager azWizardMan;
		protected readonly Color outSideEnableColor;
		protected readonly Color motorSideEnableColor;
		protected readonly Color motorSideDisableColor;
		/// <summary>
		/// Maps control names to resources, filled through AddResource and applied to the child
		/// controls by ResourceUtil.ResourceSet in SceneLoad.
		/// </summary>
		protected Hashtable resourceTable = new Hashtable();
		/// <summary>
		/// While true, the next SceneLoad applies resourceTable. SetDefault and SceneInitialize set
		/// it back to true so resources are applied again.
		/// </summary>
		protected bool IsFirstLoad = true;

		public ResolutionSetup( IDocument doc )
		{
			InitializeComponent();
			this.LastError = 0;
			this.doc = doc;
			// The document must already hold these three managers under these keys, because every
			// later method uses them without checking.
			this.dataMan = (IDataManager)this.doc.GetProperty( "DataManager" );
			this.wizardMan = (WizardManager)this.doc.GetProperty( "WizardManager" );
			this.azWizardMan = (AZWizardViewManager)this.doc.GetProperty( "AZWizardViewManager" );
			this.motorSideDisableColor = Color.LightGray;
			this.outSideEnableColor = Color.FromArgb( 255, 192, 255 );
			this.motorSideEnableColor = Color.FromArgb( 192, 255, 192 );
			// Runs after InitializeComponent because SetBitmap sizes the warning icon to
			// pictureBoxAttention's designer size of 15x15.
			InitializeView();
		}

		/// <summary>
		/// 初期化するなり表示する必要があったためメソッド化
		/// </summary>
		private void InitializeView()
		{
			SetBitmap( pictureBoxAttention, SystemIcons.Warning.ToBitmap() );
		}

		private void ResolutionSetup_Load( object sender, System.EventArgs e )
		{}

		/// <summary>
		/// ギア比自動算出/手動 orホローシャフト付き分解能有効/無効のラジオボタン実行
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void radioButton3_CheckedChanged( object sender, EventArgs e )
		{
			// Wired to rdbGearManual, so it fires when that button is checked and when it is
			// unchecked, and it reads rdbGearAuto's state. Switching to auto loads the encoder
			// default gear. Switching back to manual replaces the value with
			// "defaultReductionRatio" only if it still equals that default, so a ratio the user
			// typed is kept.
			vmIsEnableEncoder = rdbGearAuto.Checked;

			if( vmIsEnableEncoder )
			{
				vmGearValue = azWizardMan.DefaultEnableEncoderGear;
			}
			else if( vmGearValue == azWizardMan.DefaultEnableEncoderGear )
			{
				vmGearValue = wizardMan.GetPublicValue<decimal>( "defaultReductionRatio" );
			}
			UpdateView( false );
		}

		/// <summary>
		/// ギア比/プーリーラジオボタン実行
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void radioButton1_CheckedChanged( object sender, System.EventArgs e )
		{
			// rdbSelectPulley has no handler of its own. Both buttons share panel2, so this one
			// handler fires for either change.
			vmReducerType = rdbSelectGear.Checked;
			UpdateView( false );
		}

		/// <summary>
		/// 減速比チェンジ
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void NumUpDwn_ValueChanged( object sender, System.EventArgs e )
		{
			NumericUpDown numUpDwn = (NumericUpDown)sender;
			// The rounded value is written back with the handler detached, so the assignment
			// cannot call this method again.
			decimal val = wizardMan.RoundDecimalValue( numUpDwn.Value, numUpDwn.DecimalPlaces );
			//イベント読み込みストップ
			numUpDwn.ValueChanged -= new EventHandler( NumUpDwn_ValueChanged );
			numUpDwn.Value = val;
			//イベント読み込み再開
			numUpDwn.ValueChanged += new EventHandler( NumUpDwn_ValueChanged );

			vmGearValue = val;
			UpdateView( false );
		}

		#region IResourceData メンバ

		public bool AddResource( string controlName, object resource )
		{
			// A null name or resource sets error code 896. A name already present sets 302 and
			// keeps the first resource.
			if( controlName == null || resource == null )
			{
				SetLastError( 896 );
				return false;
			}

			if( resourceTable.ContainsKey( controlName ) )
			{
				SetLastError( 302 );
				return false;
			}
			resourceTable.Add( controlName, resource );
			return true;
		}
		#endregion

		#region IScene メンバ

		/// <summary>
		/// デフォルトページ
		/// Page1
		/// </summary>
		public bool IsDefaultVisible
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// デフォルトページ
		/// Enable
		/// </summary>
		public bool IsDefaultEnable
		{
			get
			{
				return true;
			}
		}

		/// <summary>
		/// 前後シーンスキップしない
		/// </summary>
		public bool IsSkip
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// 設定初期化で画面更新後に行う
		/// </summary>
		/// <returns></returns>
		public bool SetDefault()
		{
			// Both properties are constant true, so SetDefault reloads the scene with resources
			// applied again.
			if( IsDefaultVisible && IsDefaultEnable )
			{
				this.IsFirstLoad = true;
				SceneLoad();
			}
			return true;
		}

		/// <summary>
		/// ウィザード（Scene）初期化
		/// </summary>
		/// <returns></returns>
		public bool SceneInitialize()
		{
			IsFirstLoad = true;
			UpdateViewModel();
			return true;
		}

		/// <summary>
		/// ウィザード（Scene）呼び出し
		/// </summary>
		/// <param name="ReAllocResource"></param>
		public void SceneLoad( bool ReAllocResource = false )
		{
			if( IsFirstLoad | ReAllocResource )
			{
				ResourceUtil.ResourceSet( this, this.Controls.GetEnumerator(), resourceTable );
				if( IsFirstLoad )
				{
					IsFirstLoad = false;
				}
			}
			UpdateViewModel();
			UpdateView();
		}

		/// <summary>
		/// ウィザード（Scene）情報更新
		/// </summary>
		/// <param name="isUpdateViewModel"></param>
		/// <returns></returns>
		public bool SceneDecision( bool isUpdateViewModel )
		{
			if( isUpdateViewModel )
			{
				UpdateViewModel();
			}
			// In auto mode the encoder default gear is stored whatever vmGearValue holds.
			azWizardMan.SelectGear = vmReducerType;
			if( vmIsEnableEncoder )
			{
				azWizardMan.ManualGearParamValue = azWizardMan.DefaultEnableEncoderGear;
			}
			else
			{
				azWizardMan.ManualGearParamValue = vmGearValue;
			}
			return true;
		}

		/// <summary>
		/// 表示更新
		/// </summary>
		/// <param name="isUpdateAll"></param>
		/// <returns></returns>
		public bool UpdateView( bool isUpdateAll = true )
		{
			resolSetupPanel.Enabled = vmEnableThisScene;
			rdbSelectGear.Checked = vmReducerType;
			rdbSelectPulley.Checked = !vmReducerType;

			// Auto mode disables panel2 (reducer choice, ratio and image) and enables panel1.
			// Manual mode reverses this and shows the warning icon and text.
			if( vmIsEnableEncoder )
			{
				panel2.Enabled = false;
				panel1.Enabled = true;

				rdbGearAuto.Checked = true;
				pictureBoxAttention.Visible = false;
				gearedAttentionLabel.Visible = false;
			}
			else
			{
				panel1.Enabled = false;
				panel2.Enabled = true;

				rdbGearManual.Checked = true;
				// vmGearValue must lie within the control's range of 1 to 32767, or NumericUpDown
				// throws ArgumentOutOfRangeException. If the value changes, NumUpDwn_ValueChanged
				// runs and calls UpdateView again.
				reductionRatioUpDown.Value = vmGearValue;
				pictureBoxAttention.Visible = true;
				gearedAttentionLabel.Visible = true;
			}

			// The image is drawn in its active form only when the manual panel is enabled and the
			// whole scene is enabled.
			bool isGear = panel2.Enabled && vmEnableThisScene;
			pictureBox1.Image = azWizardMan.GetReducerImage( rdbSelectGear.Checked, isGear );

			return true;

		}

		/// <summary>
		/// PictureBoxにBitmapイメージを貼り付けるメソッド化 ※暫定
		/// </summary>
		/// <param name="pBox"></param>
		/// <param name="icon"></param>
		private void SetBitmap( PictureBox pBox, Bitmap icon )
		{
			// Draws the icon scaled to the PictureBox's current size with high-quality
			// interpolation, so the control must already have its final size.
			Image img = (Image)icon;

			//pictureBox領域
			Rectangle r = new Rectangle();
			r.Width = pBox.Size.Width;
			r.Height = pBox.Size.Height;

			//表示するアイコンの大きさを指定
			Bitmap btm = new Bitmap( r.Width, r.Height );

			Graphics g = Graphics.FromImage( (Image)btm );
			//縮小画像を滑らかにする
			g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.High;
			//btmリサイズ▼
			g.DrawImage( img, r );

			//PictureBoxに取り込み
			pBox.Image = (Image)btm;

		}
		#endregion

		#region ViewModel 関連
		//ViewModel
		private bool vmReducerType;
		private decimal vmGearValue;
		private bool vmIsEnableEncoder;
		private bool vmEnableThisScene;

		public void UpdateViewModel()
		{
			vmReducerType = azWizardMan.SelectGear;
			vmGearValue = azWizardMan.ManualGearParamValue;
			vmIsEnableEncoder = azWizardMan.IsEnableEncoderGear;
			vmEnableThisScene = azWizardMan.EnableReduction;
		}
		#endregion

		private void reductionRatioUpDown_Leave( object sender, EventArgs e )
		{
			reductionRatioUpDown.Text = reductionRatioUpDown.Value.ToString();
		}

		#region ILastError メンバ

		public int LastError { get; protected set; }
		private static int GetLastError( int errorCode )
		{
			// The error code is added to a fixed base: for example 896 gives 1207959552 + 983040 +
			// 896 = 1208943488.
			return errorCode + 1207959552 + 983040;
		}

		private void SetLastError( int errorCode )
		{
			LastError = GetLastError( errorCode );
		}
		#endregion
	}

	public class ResolutionSetupParser : WizardBaseParser
	{
		public ResolutionSetupParser()
		{ }

		public override bool Parse( System.Xml.XmlElement element )
		{
			// The control is created with the parser's doc before base parsing runs, so doc must
			// already be set. GetParseSynsesisObject returns this instance.
			synthesisObject = new WizardLib.View.AZ.ResolutionSetup( doc );
			util = new ParserUtil( doc );
			return base.Parse( element );
		}

		public override object GetParseSynsesisObject()
		{
			return synthesisObject;
		}

		#region error code

		private static int GetLastError( int errorCode )
		{
			// Uses a different base than the control: 1207959552 + 1048576 = 1209008128, plus the
			// code.
			return errorCode + 1207959552 + 1048576;
		}

		private void SetLastError( int errorCode )
		{
			lastError = GetLastError( errorCode );
		}

		#endregion
	}
}
