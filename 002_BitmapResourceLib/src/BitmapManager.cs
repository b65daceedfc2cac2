/*
 * Holds the program's icon and picture resources in one Form-derived singleton that is built the
 * first time the class is used. The constructor runs the designer setup, which loads every
 * ImageList and PictureBox image from the form's resources. It then registers the image lists
 * under string group names in one table, and the per-language splash and launcher pictures in
 * nested tables. Callers get the single instance from GetBitmapManager and look up images by group
 * name plus an index or a key. An unknown group, an out-of-range index or a missing key returns
 * null.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.ComponentModel;
using System.Resources;

namespace BitmapResourceLib
{
	/// <summary>
	/// Bitmap画像ファイル管理クラス
	/// </summary>
	public class BitmapManager : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ImageList toolBarButtonImageList;
		/// <summary>
		/// Bitmapファイルの総合管理クラスのシングルトン
		/// </summary>
		private static BitmapManager singleton = new BitmapManager();

		// 各グループのImageListコンポ0ネント一覧表
		Hashtable imageListTable = new Hashtable();
		/// <summary>
		/// Maps a group name ("Splash" or "ApplicationLauncher") to a nested Hashtable keyed by
		/// language name; only GetImage(string, string) reads it.
		/// </summary>
		Hashtable imageStrListTable = new Hashtable();
		Hashtable splashLocalizeImageStrList = new Hashtable();
		Hashtable applicationLauncherLocalizeImageStrList = new Hashtable();
		private System.Windows.Forms.ImageList waveTriggerEdgeImageList;
		private System.Windows.Forms.ImageList waveTriggerModeImageList;
		private System.Windows.Forms.PictureBox SplashJ;
		private System.Windows.Forms.PictureBox SplashE;
		private System.Windows.Forms.ImageList jogImageList;
		private System.Windows.Forms.ImageList waveVdivImageList;
		private System.Windows.Forms.ImageList waveHdivImageList;
		private System.Windows.Forms.ImageList WaveFunctionImageList;
		private System.Windows.Forms.ImageList PrintOptionImageList;
		private System.Windows.Forms.ImageList WaveFunctionMiniImageList;
		private System.Windows.Forms.ImageList toolBarButtonImageListM;
		private System.Windows.Forms.ImageList toolBarButtonImageListL;
		private System.Windows.Forms.ImageList waveFavoriteTreeImageList;
		private System.Windows.Forms.ImageList jogImageList32Pixel;
		private System.Windows.Forms.ImageList jogImageList64Pixel;
		private System.Windows.Forms.ImageList JogFwdAnimationImageList64Pixel;
		private System.Windows.Forms.ImageList JogRevAnimationImageList64Pixel;
		private System.Windows.Forms.PictureBox SplashB;
		private System.Windows.Forms.PictureBox SplashC;
		private System.Windows.Forms.PictureBox SplashK;
		private System.Windows.Forms.PictureBox ApplicationLauncherJ;
		private System.Windows.Forms.ImageList launcerFunctionButtonList;
		private System.Windows.Forms.PictureBox ApplicationLauncherE;
		private System.Windows.Forms.PictureBox ApplicationLauncherB;
		private System.Windows.Forms.PictureBox ApplicationLauncherC;
		private System.Windows.Forms.PictureBox ApplicationLauncherK;

		Hashtable jogImgTbl = new Hashtable();
		Hashtable waveVdivList = new Hashtable();
		Hashtable waveHdivList = new Hashtable();
		Hashtable WaveFunctionList = new Hashtable();

		/// <summary>
		/// RequiredComponentコンポーネント
		/// </summary>
		private System.ComponentModel.IContainer components;/// <summary>
		/// コンストラクタ。
		/// </summary>
		private BitmapManager()
		{
			// InitializeComponent must run first because it creates the ImageLists and
			// PictureBoxes. Before it runs every field is null, so the Add calls below would store
			// nulls and the .Image reads would throw NullReferenceException.
			InitializeComponent();

			// ツールバーボタンの設定
			imageListTable.Add("ToolBarButton", toolBarButtonImageList);
			// Hashtable.Add throws ArgumentException on a duplicate key, so each group name must
			// be unique. Lookups are case-sensitive, so callers must use these exact spellings,
			// such as "waveFavoriteTree" and "LauncerFuncButton".
			imageListTable.Add("ToolBarButtonM", toolBarButtonImageListM);
			imageListTable.Add("ToolBarButtonL", toolBarButtonImageListL);
			imageListTable.Add("WaveTriggerEdge",waveTriggerEdgeImageList);
			imageListTable.Add("WaveTriggerMode",waveTriggerModeImageList);
			imageListTable.Add("JogButton",jogImageList);
            imageListTable.Add("JogButton32pixel", jogImageList32Pixel);
			imageListTable.Add("JogButton64pixel", jogImageList64Pixel);
			imageListTable.Add("JogFwdAnimation64pixel", JogFwdAnimationImageList64Pixel);
			imageListTable.Add("JogRevAnimation64pixel", JogRevAnimationImageList64Pixel);
            imageListTable.Add("WaveVdiv", waveVdivImageList);
            imageListTable.Add("WaveHdiv", waveHdivImageList);
            imageListTable.Add("WaveFunction", WaveFunctionImageList);
            imageListTable.Add("WaveMiniFunction", WaveFunctionMiniImageList);
            imageListTable.Add("PrintOption", PrintOptionImageList);
            imageListTable.Add("waveFavoriteTree", waveFavoriteTreeImageList);
			imageListTable.Add("LauncerFuncButton",launcerFunctionButtonList);

			// Stores the Image objects themselves, not the PictureBoxes; GetImage(string, string)
			// later casts them to Bitmap.
			splashLocalizeImageStrList.Add("Japanese",SplashJ.Image);
			splashLocalizeImageStrList.Add("English",SplashE.Image);
			splashLocalizeImageStrList.Add("Chinese-Simplified",SplashB.Image);
			splashLocalizeImageStrList.Add("Chinese-Traditional",SplashC.Image);
			splashLocalizeImageStrList.Add("Korean",SplashK.Image);
			// The same Hashtable instance is registered, so any later change to
			// splashLocalizeImageStrList is also seen through the "Splash" entry.
			imageStrListTable.Add("Splash",splashLocalizeImageStrList);

			applicationLauncherLocalizeImageStrList.Add("Japanese",ApplicationLauncherJ.Image);
			applicationLauncherLocalizeImageStrList.Add("English",ApplicationLauncherE.Image);
			applicationLauncherLocalizeImageStrList.Add("Chinese-Simplified",ApplicationLauncherB.Image);
			applicationLauncherLocalizeImageStrList.Add("Chinese-Traditional",ApplicationLauncherC.Image);
			applicationLauncherLocalizeImageStrList.Add("Korean",ApplicationLauncherK.Image);
			imageStrListTable.Add("ApplicationLauncher",applicationLauncherLocalizeImageStrList);
		}

		/// <summary>
		/// このインスタンスにより使用されているリソースを破棄します。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The container owns the ImageLists created with it. The PictureBoxes sit in Controls
			// and are left to base.Dispose.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designerで生成されたコード 
		/// <summary>
		/// デザイナサポートに必要なメソッドです。
		/// このメソッドの内容をコード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BitmapManager));
			this.toolBarButtonImageList = new System.Windows.Forms.ImageList(this.components);
			this.waveTriggerEdgeImageList = new System.Windows.Forms.ImageList(this.components);
			this.waveTriggerModeImageList = new System.Windows.Forms.ImageList(this.components);
			this.SplashJ = new System.Windows.Forms.PictureBox();
			this.SplashE = new System.Windows.Forms.PictureBox();
			this.jogImageList = new System.Windows.Forms.ImageList(this.components);
			this.waveVdivImageList = new System.Windows.Forms.ImageList(this.components);
			this.waveHdivImageList = new System.Windows.Forms.ImageList(this.components);
			this.WaveFunctionImageList = new System.Windows.Forms.ImageList(this.components);
			this.PrintOptionImageList = new System.Windows.Forms.ImageList(this.components);
			this.WaveFunctionMiniImageList = new System.Windows.Forms.ImageList(this.components);
			this.toolBarButtonImageListM = new System.Windows.Forms.ImageList(this.components);
			this.toolBarButtonImageListL = new System.Windows.Forms.ImageList(this.components);
			this.waveFavoriteTreeImageList = new System.Windows.Forms.ImageList(this.components);
			this.jogImageList32Pixel = new System.Windows.Forms.ImageList(this.components);
			this.jogImageList64Pixel = new System.Windows.Forms.ImageList(this.components);
			this.JogFwdAnimationImageList64Pixel = new System.Windows.Forms.ImageList(this.components);
			this.JogRevAnimationImageList64Pixel = new System.Windows.Forms.ImageList(this.components);
			this.SplashB = new System.Windows.Forms.PictureBox();
			this.SplashC = new System.Windows.Forms.PictureBox();
			this.SplashK = new System.Windows.Forms.PictureBox();
			this.ApplicationLauncherJ = new System.Windows.Forms.PictureBox();
			this.launcerFunctionButtonList = new System.Windows.Forms.ImageList(this.components);
			this.ApplicationLauncherE = new System.Windows.Forms.PictureBox();
			this.ApplicationLauncherB = new System.Windows.Forms.PictureBox();
			this.ApplicationLauncherC = new System.Windows.Forms.PictureBox();
			this.ApplicationLauncherK = new System.Windows.Forms.PictureBox();
			((System.ComponentModel.ISupportInitialize)(this.SplashJ)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.SplashE)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.SplashB)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.SplashC)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.SplashK)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ApplicationLauncherJ)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ApplicationLauncherE)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ApplicationLauncherB)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ApplicationLauncherC)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ApplicationLauncherK)).BeginInit();
			this.SuspendLayout();
			// 
			// toolBarButtonImageList
			// 
			this.toolBarButtonImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("toolBarButtonImageList.ImageStream")));
			this.toolBarButtonImageList.TransparentColor = System.Drawing.Color.Transparent;
			this.toolBarButtonImageList.Images.SetKeyName(0, "ToolBarButton_00_NewDocument.ico");
			this.toolBarButtonImageList.Images.SetKeyName(1, "ToolBarButton_01_Open.ico");
			this.toolBarButtonImageList.Images.SetKeyName(2, "ToolBarButton_02_Save.ico");
			this.toolBarButtonImageList.Images.SetKeyName(3, "ToolBarButton_03_Print.ico");
			this.toolBarButtonImageList.Images.SetKeyName(4, "ToolBarButton_04_DriverDataRead.ico");
			this.toolBarButtonImageList.Images.SetKeyName(5, "ToolBarButton_05_DriverDataLoad.ico");
			this.toolBarButtonImageList.Images.SetKeyName(6, "ToolBarButton_06_Copy.ico");
			this.toolBarButtonImageList.Images.SetKeyName(7, "ToolBarButton_07_Paste.ico");
			this.toolBarButtonImageList.Images.SetKeyName(8, "ToolBarButton_08_Undo.ico");
			this.toolBarButtonImageList.Images.SetKeyName(9, "ToolBarButton_09_Redo.ico");
			this.toolBarButtonImageList.Images.SetKeyName(10, "ToolBarButton_10_OnlineModeEnable.ico");
			this.toolBarButtonImageList.Images.SetKeyName(11, "ToolBarButton_11_OnlineModeDisable.ico");
			this.toolBarButtonImageList.Images.SetKeyName(12, "ToolBarButton_12_DriveDataSimulator.ico");
			this.toolBarButtonImageList.Images.SetKeyName(13, "ToolBarButton_13_TeachingAndRemoteDrive.ico");
			this.toolBarButtonImageList.Images.SetKeyName(14, "ToolBarButton_14_UnitInformationMonitor.ico");
			this.toolBarButtonImageList.Images.SetKeyName(15, "ToolBarButton_15_StatusMonitor.ico");
			this.toolBarButtonImageList.Images.SetKeyName(16, "ToolBarButton_16_DirectIoMonitor.ico");
			this.toolBarButtonImageList.Images.SetKeyName(17, "ToolBarButton_17_InnerIoMonitor.ico");
			this.toolBarButtonImageList.Images.SetKeyName(18, "ToolBarButton_18_WaveMonitor.ico");
			this.toolBarButtonImageList.Images.SetKeyName(19, "ToolBarButton_19_IoTest.ico");
			this.toolBarButtonImageList.Images.SetKeyName(20, "ToolBarButton_20_RS485StatusMonitor.ico");
			this.toolBarButtonImageList.Images.SetKeyName(21, "ToolBarButton_21_RemoteIoMonitor.ico");
			this.toolBarButtonImageList.Images.SetKeyName(22, "ToolBarButton_22_RemoteMonitor.ico");
			this.toolBarButtonImageList.Images.SetKeyName(23, "ToolBarButton_23_RemoteRegistorMonitor.ico");
			this.toolBarButtonImageList.Images.SetKeyName(24, "ToolBarButton_24_GainTuning.ico");
			this.toolBarButtonImageList.Images.SetKeyName(25, "ToolBarButton_25_TestOperation.ico");
			this.toolBarButtonImageList.Images.SetKeyName(26, "ToolBarButton_26_Verify.ico");
			this.toolBarButtonImageList.Images.SetKeyName(27, "ToolBarButton_27_ConectedProductInfomation.ico");
			this.toolBarButtonImageList.Images.SetKeyName(28, "ToolBarButton_28_SettingConection.ico");
			this.toolBarButtonImageList.Images.SetKeyName(29, "ToolBarButton_29_UnitSetting.ico");
			this.toolBarButtonImageList.Images.SetKeyName(30, "ToolBarButton_30_WaveMonitorSetting.ico");
			this.toolBarButtonImageList.Images.SetKeyName(31, "ToolBarButton_31_AlarmInformation.ico");
			this.toolBarButtonImageList.Images.SetKeyName(32, "ToolBarButton_32_InnerInputMonitor.ico");
			this.toolBarButtonImageList.Images.SetKeyName(33, "ToolBarButton_33_InnerOutputMonitor.ico");
			this.toolBarButtonImageList.Images.SetKeyName(34, "ToolBarButton_34_WarningMonitor.ico");
			this.toolBarButtonImageList.Images.SetKeyName(35, "ToolBarButton_35_InformationMonitor.ico");
			this.toolBarButtonImageList.Images.SetKeyName(36, "ToolBarButton_36_IoMonitor.ico");
			this.toolBarButtonImageList.Images.SetKeyName(37, "ToolBarButton_37_Option.ico");
			this.toolBarButtonImageList.Images.SetKeyName(38, "ToolBarButton_38_Rs485History.ico");
			this.toolBarButtonImageList.Images.SetKeyName(39, "ToolBarButton_39_Rs485CommuError.ico");
			this.toolBarButtonImageList.Images.SetKeyName(40, "ToolBarButton_40_ResetFactoryDefault.ico");
			this.toolBarButtonImageList.Images.SetKeyName(41, "ToolBarButton_41_RemoteIoDriverCont.ico");
			this.toolBarButtonImageList.Images.SetKeyName(42, "ToolBarButton_42_RemoteIoMotorCont.ico");
			this.toolBarButtonImageList.Images.SetKeyName(43, "ToolBarButton_43_UserFavoriteMechaInfoSave.ico");
			this.toolBarButtonImageList.Images.SetKeyName(44, "ToolBarButton_44_UserFavoriteMechaInfoLoad.ico");
			this.toolBarButtonImageList.Images.SetKeyName(45, "ToolBarButton_45_NetworkMonitorBasic.ico");
			this.toolBarButtonImageList.Images.SetKeyName(46, "ToolBarButton_46_NetworkMonitorTypeA.ico");
			this.toolBarButtonImageList.Images.SetKeyName(47, "ToolBarButton_47_NetworkMonitorTypeB.ico");
			this.toolBarButtonImageList.Images.SetKeyName(48, "ToolBarButton_48_NetworkMonitorTypeC.ico");
			this.toolBarButtonImageList.Images.SetKeyName(49, "ToolBarButton_49_NetworkMonitorTypeD.ico");
			this.toolBarButtonImageList.Images.SetKeyName(50, "ToolBarButton_50_NetworkMonitorTypeE.ico");
			this.toolBarButtonImageList.Images.SetKeyName(51, "ToolBarButton_51_NetworkMonitorTypeF.ico");
			this.toolBarButtonImageList.Images.SetKeyName(52, "ToolBarButton_52_NetworkMonitorTypeG.ico");
			this.toolBarButtonImageList.Images.SetKeyName(53, "ToolBarButton_53_NetworkMonitorTypeH.ico");
			this.toolBarButtonImageList.Images.SetKeyName(54, "ToolBarButton_54_NetworkMonitorTypeI.ico");
			this.toolBarButtonImageList.Images.SetKeyName(55, "ToolBarButton_55_NetworkMonitorTypeJ.ico");
			this.toolBarButtonImageList.Images.SetKeyName(56, "ToolBarButton_56_NetworkMonitorTypeK.ico");
			this.toolBarButtonImageList.Images.SetKeyName(57, "ToolBarButton_57_NetworkMonitorTypeL.ico");
			this.toolBarButtonImageList.Images.SetKeyName(58, "ToolBarButton_58_NetworkMonitorTypeM.ico");
			this.toolBarButtonImageList.Images.SetKeyName(59, "ToolBarButton_59_NetworkMonitorTypeN.ico");
			this.toolBarButtonImageList.Images.SetKeyName(60, "ToolBarButton_60_NetworkMonitorTypeO.ico");
			this.toolBarButtonImageList.Images.SetKeyName(61, "ToolBarButton_61_NetworkMonitorTypeP.ico");
			this.toolBarButtonImageList.Images.SetKeyName(62, "ToolBarButton_62_NetworkMonitorTypeQ.ico");
			this.toolBarButtonImageList.Images.SetKeyName(63, "ToolBarButton_63_NetworkMonitorTypeR.ico");
			this.toolBarButtonImageList.Images.SetKeyName(64, "ToolBarButton_64_NetworkMonitorTypeS.ico");
			this.toolBarButtonImageList.Images.SetKeyName(65, "ToolBarButton_65_NetworkMonitorTypeT.ico");
			this.toolBarButtonImageList.Images.SetKeyName(66, "ToolBarButton_66_NetworkMonitorTypeU.ico");
			this.toolBarButtonImageList.Images.SetKeyName(67, "ToolBarButton_67_NetworkMonitorTypeV.ico");
			this.toolBarButtonImageList.Images.SetKeyName(68, "ToolBarButton_68_NetworkMonitorTypeW.ico");
			this.toolBarButtonImageList.Images.SetKeyName(69, "ToolBarButton_69_NetworkMonitorTypeX.ico");
			this.toolBarButtonImageList.Images.SetKeyName(70, "ToolBarButton_70_NetworkMonitorTypeY.ico");
			this.toolBarButtonImageList.Images.SetKeyName(71, "ToolBarButton_71_NetworkMonitorTypeZ.ico");
			// 
			// waveTriggerEdgeImageList
			// 
			this.waveTriggerEdgeImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("waveTriggerEdgeImageList.ImageStream")));
			this.waveTriggerEdgeImageList.TransparentColor = System.Drawing.Color.Transparent;
			this.waveTriggerEdgeImageList.Images.SetKeyName(0, "WaveTriggerSmall_down.ico");
			this.waveTriggerEdgeImageList.Images.SetKeyName(1, "WaveTriggerSmall_up.ico");
			this.waveTriggerEdgeImageList.Images.SetKeyName(2, "WaveTriggerSmall_updown.ico");
			// 
			// waveTriggerModeImageList
			// 
			this.waveTriggerModeImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("waveTriggerModeImageList.ImageStream")));
			this.waveTriggerModeImageList.TransparentColor = System.Drawing.Color.Transparent;
			this.waveTriggerModeImageList.Images.SetKeyName(0, "WaveTriggerBig_up.ico");
			this.waveTriggerModeImageList.Images.SetKeyName(1, "WaveTriggerBig_down.ico");
			this.waveTriggerModeImageList.Images.SetKeyName(2, "WaveTriggerBig_updown.ico");
			// 
			// SplashJ
			// 
			this.SplashJ.Image = ((System.Drawing.Image)(resources.GetObject("SplashJ.Image")));
			this.SplashJ.Location = new System.Drawing.Point(8, 8);
			this.SplashJ.Name = "SplashJ";
			this.SplashJ.Size = new System.Drawing.Size(48, 32);
			this.SplashJ.TabIndex = 0;
			this.SplashJ.TabStop = false;
			// 
			// SplashE
			// 
			this.SplashE.Image = ((System.Drawing.Image)(resources.GetObject("SplashE.Image")));
			this.SplashE.Location = new System.Drawing.Point(8, 46);
			this.SplashE.Name = "SplashE";
			this.SplashE.Size = new System.Drawing.Size(48, 32);
			this.SplashE.TabIndex = 1;
			this.SplashE.TabStop = false;
			// 
			// jogImageList
			// 
			this.jogImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("jogImageList.ImageStream")));
			this.jogImageList.TransparentColor = System.Drawing.Color.Transparent;
			this.jogImageList.Images.SetKeyName(0, "JogButton_hidari2.ico");
			this.jogImageList.Images.SetKeyName(1, "JogButton_hidari.ico");
			this.jogImageList.Images.SetKeyName(2, "JogButton_mainasu.ico");
			this.jogImageList.Images.SetKeyName(3, "JogButton_purasu.ico");
			this.jogImageList.Images.SetKeyName(4, "JogButton_migi.ico");
			this.jogImageList.Images.SetKeyName(5, "JogButton_migi2.ico");
			this.jogImageList.Images.SetKeyName(6, "JogButton_teishi.ico");
			// 
			// waveVdivImageList
			// 
			this.waveVdivImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("waveVdivImageList.ImageStream")));
			this.waveVdivImageList.TransparentColor = System.Drawing.Color.Transparent;
			this.waveVdivImageList.Images.SetKeyName(0, "WavePosV_divUp.ico");
			this.waveVdivImageList.Images.SetKeyName(1, "WavePosV_divDown.ico");
			// 
			// waveHdivImageList
			// 
			this.waveHdivImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("waveHdivImageList.ImageStream")));
			this.waveHdivImageList.TransparentColor = System.Drawing.Color.Transparent;
			this.waveHdivImageList.Images.SetKeyName(0, "WavePosH_divLeft.ico");
			this.waveHdivImageList.Images.SetKeyName(1, "WavePosH_divRight.ico");
			// 
			// WaveFunctionImageList
			// 
			this.WaveFunctionImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("WaveFunctionImageList.ImageStream")));
			this.WaveFunctionImageList.TransparentColor = System.Drawing.Color.Transparent;
			this.WaveFunctionImageList.Images.SetKeyName(0, "WaveFunction_00_Run.ico");
			this.WaveFunctionImageList.Images.SetKeyName(1, "WaveFunction_01_STOP.ico");
			this.WaveFunctionImageList.Images.SetKeyName(2, "WaveFunction_02_WaveVisible.ico");
			this.WaveFunctionImageList.Images.SetKeyName(3, "WaveFunction_03_WaveLineAuto.ico");
			this.WaveFunctionImageList.Images.SetKeyName(4, "WaveFunction_04_WaveLineSelect.ico");
			this.WaveFunctionImageList.Images.SetKeyName(5, "WaveFunction_05_WaveDataSave.ico");
			this.WaveFunctionImageList.Images.SetKeyName(6, "WaveFunction_06_WaveClipBoardCopy.ico");
			this.WaveFunctionImageList.Images.SetKeyName(7, "WaveFunction_07_FavoriteSave.ico");
			this.WaveFunctionImageList.Images.SetKeyName(8, "WaveFunction_08_FavoriteLoad.ico");
			// 
			// PrintOptionImageList
			// 
			this.PrintOptionImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("PrintOptionImageList.ImageStream")));
			this.PrintOptionImageList.TransparentColor = System.Drawing.Color.Transparent;
			this.PrintOptionImageList.Images.SetKeyName(0, "PrintOpt_00_Font.ico");
			this.PrintOptionImageList.Images.SetKeyName(1, "PrintOpt_01_ThisPageNumber.ico");
			this.PrintOptionImageList.Images.SetKeyName(2, "PrintOpt_02_AllPageNumber.ico");
			this.PrintOptionImageList.Images.SetKeyName(3, "PrintOpt_03_DateToday.ico");
			this.PrintOptionImageList.Images.SetKeyName(4, "PrintOpt_04_TimeThisTime.ico");
			this.PrintOptionImageList.Images.SetKeyName(5, "PrintOpt_05_FileDirPath.ico");
			this.PrintOptionImageList.Images.SetKeyName(6, "PrintOpt_06_FilePath.ico");
			// 
			// WaveFunctionMiniImageList
			// 
			this.WaveFunctionMiniImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("WaveFunctionMiniImageList.ImageStream")));
			this.WaveFunctionMiniImageList.TransparentColor = System.Drawing.Color.Transparent;
			this.WaveFunctionMiniImageList.Images.SetKeyName(0, "WaveFunctionMini_00_CheckBoxAllSelect.ico");
			this.WaveFunctionMiniImageList.Images.SetKeyName(1, "WaveFunctionMini_01_CheckBoxAllRelease.ico");
			// 
			// toolBarButtonImageListM
			// 
			this.toolBarButtonImageListM.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("toolBarButtonImageListM.ImageStream")));
			this.toolBarButtonImageListM.TransparentColor = System.Drawing.Color.Transparent;
			this.toolBarButtonImageListM.Images.SetKeyName(0, "ToolBarButton_00_NewDocument.ico");
			this.toolBarButtonImageListM.Images.SetKeyName(1, "ToolBarButton_01_Open.ico");
			this.toolBarButtonImageListM.Images.SetKeyName(2, "ToolBarButton_02_Save.ico");
			this.toolBarButtonImageListM.Images.SetKeyName(3, "ToolBarButton_03_Print.ico");
			this.toolBarButtonImageListM.Images.SetKeyName(4, "ToolBarButton_04_DriverDataRead.ico");
			this.toolBarButtonImageListM.Images.SetKeyName(5, "ToolBarButton_05_DriverDataLoad.ico");
			this.toolBarButtonImageListM.Images.SetKeyName(6, "ToolBarButton_06_Copy.ico");
			this.toolBarButtonImageListM.Images.SetKeyName(7, "ToolBarButton_07_Paste.ico");
			this.toolBarButtonImageListM.Images.SetKeyName(8, "ToolBarButton_08_Undo.ico");
			this.toolBarButtonImageListM.Images.SetKeyName(9, "ToolBarButton_09_Redo.ico");
			this.toolBarButtonImageListM.Images.SetKeyName(10, "ToolBarButton_10_OnlineModeEnable.ico");
			this.toolBarButtonImageListM.Images.SetKeyName(11, "ToolBarButton_11_OnlineModeDisable.ico");
			this.toolBarButtonImageListM.Images.SetKeyName(12, "ToolBarButton_12_DriveDataSimulator.ico");
			this.toolBarButtonImageListM.Images.SetKeyName(13, "ToolBarButton_13_TeachingAndRemoteDrive.ico");
			this.toolBarButtonImageListM.Images.SetKeyName(14, "ToolBarButton_14_UnitInformationMonitor.ico");
			this.toolBarButtonImageListM.Images.SetKeyName(15, "ToolBarButton_15_StatusMonitor.ico");
			this.toolBarButtonImageListM.Images.SetKeyName(16, "ToolBarButton_16_DirectIoMonitor.ico");
			this.toolBarButtonImageListM.Images.SetKeyName(17, "ToolBarButton_17_InnerIoMonitor.ico");
			this.toolBarButtonImageListM.Images.SetKeyName(18, "ToolBarButton_18_WaveMonitor.ico");
			this.toolBarButtonImageListM.Images.SetKeyName(19, "ToolBarButton_19_IoTest.ico");
			this.toolBarButtonImageListM.Images.SetKeyName(20, "ToolBarButton_20_RS485StatusMonitor.ico");
			this.toolBarButtonImageListM.Images.SetKeyName(21, "ToolBarButton_21_RemoteIoMonitor.ico");
			this.toolBarButtonImageListM.Images.SetKeyName(22, "ToolBarButton_22_RemoteMonitor.ico");
			this.toolBarButtonImageListM.Images.SetKeyName(23, "ToolBarButton_23_RemoteRegistorMonitor.ico");
			this.toolBarButtonImageListM.Images.SetKeyName(24, "ToolBarButton_24_GainTuning.ico");
			this.toolBarButtonImageListM.Images.SetKeyName(25, "ToolBarButton_25_TestOperation.ico");
			this.toolBarButtonImageListM.Images.SetKeyName(26, "ToolBarButton_26_Verify.ico");
			this.toolBarButtonImageListM.Images.SetKeyName(27, "ToolBarButton_27_ConectedProductInfomation.ico");
			this.toolBarButtonImageListM.Images.SetKeyName(28, "ToolBarButton_28_SettingConection.ico");
			this.toolBarButtonImageListM.Images.SetKeyName(29, "ToolBarButton_29_UnitSetting.ico");
			this.toolBarButtonImageListM.Images.SetKeyName(30, "ToolBarButton_30_WaveMonitorSetting.ico");
			this.toolBarButtonImageListM.Images.SetKeyName(31, "ToolBarButton_31_AlarmInformation.ico");
			this.toolBarButtonImageListM.Images.SetKeyName(32, "ToolBarButton_32_InnerInputMonitor.ico");
			this.toolBarButtonImageListM.Images.SetKeyName(33, "ToolBarButton_33_InnerOutputMonitor.ico");
			this.toolBarButtonImageListM.Images.SetKeyName(34, "ToolBarButton_34_WarningMonitor.ico");
			this.toolBarButtonImageListM.Images.SetKeyName(35, "ToolBarButton_35_InformationMonitor.ico");
			this.toolBarButtonImageListM.Images.SetKeyName(36, "ToolBarButton_36_IoMonitor.ico");
			this.toolBarButtonImageListM.Images.SetKeyName(37, "ToolBarButton_37_Option.ico");
			this.toolBarButtonImageListM.Images.SetKeyName(38, "ToolBarButton_38_Rs485History.ico");
			this.toolBarButtonImageListM.Images.SetKeyName(39, "ToolBarButton_39_Rs485CommuError.ico");
			this.toolBarButtonImageListM.Images.SetKeyName(40, "ToolBarButton_40_ResetFactoryDefault.ico");
			this.toolBarButtonImageListM.Images.SetKeyName(41, "ToolBarButton_41_RemoteIoDriverCont.ico");
			this.toolBarButtonImageListM.Images.SetKeyName(42, "ToolBarButton_42_RemoteIoMotorCont.ico");
			this.toolBarButtonImageListM.Images.SetKeyName(43, "ToolBarButton_43_UserFavoriteMechaInfoSave.ico");
			this.toolBarButtonImageListM.Images.SetKeyName(44, "ToolBarButton_44_UserFavoriteMechaInfoLoad.ico");
			this.toolBarButtonImageListM.Images.SetKeyName(45, "ToolBarButton_45_NetworkMonitorBasic.ico");
			this.toolBarButtonImageListM.Images.SetKeyName(46, "ToolBarButton_46_NetworkMonitorTypeA.ico");
			this.toolBarButtonImageListM.Images.SetKeyName(47, "ToolBarButton_47_NetworkMonitorTypeB.ico");
			this.toolBarButtonImageListM.Images.SetKeyName(48, "ToolBarButton_48_NetworkMonitorTypeC.ico");
			this.toolBarButtonImageListM.Images.SetKeyName(49, "ToolBarButton_49_NetworkMonitorTypeD.ico");
			this.toolBarButtonImageListM.Images.SetKeyName(50, "ToolBarButton_50_NetworkMonitorTypeE.ico");
			this.toolBarButtonImageListM.Images.SetKeyName(51, "ToolBarButton_51_NetworkMonitorTypeF.ico");
			this.toolBarButtonImageListM.Images.SetKeyName(52, "ToolBarButton_52_NetworkMonitorTypeG.ico");
			this.toolBarButtonImageListM.Images.SetKeyName(53, "ToolBarButton_53_NetworkMonitorTypeH.ico");
			this.toolBarButtonImageListM.Images.SetKeyName(54, "ToolBarButton_54_NetworkMonitorTypeI.ico");
			this.toolBarButtonImageListM.Images.SetKeyName(55, "ToolBarButton_55_NetworkMonitorTypeJ.ico");
			this.toolBarButtonImageListM.Images.SetKeyName(56, "ToolBarButton_56_NetworkMonitorTypeK.ico");
			this.toolBarButtonImageListM.Images.SetKeyName(57, "ToolBarButton_57_NetworkMonitorTypeL.ico");
			this.toolBarButtonImageListM.Images.SetKeyName(58, "ToolBarButton_58_NetworkMonitorTypeM.ico");
			this.toolBarButtonImageListM.Images.SetKeyName(59, "ToolBarButton_59_NetworkMonitorTypeN.ico");
			this.toolBarButtonImageListM.Images.SetKeyName(60, "ToolBarButton_60_NetworkMonitorTypeO.ico");
			this.toolBarButtonImageListM.Images.SetKeyName(61, "ToolBarButton_61_NetworkMonitorTypeP.ico");
			this.toolBarButtonImageListM.Images.SetKeyName(62, "ToolBarButton_62_NetworkMonitorTypeQ.ico");
			this.toolBarButtonImageListM.Images.SetKeyName(63, "ToolBarButton_63_NetworkMonitorTypeR.ico");
			this.toolBarButtonImageListM.Images.SetKeyName(64, "ToolBarButton_64_NetworkMonitorTypeS.ico");
			this.toolBarButtonImageListM.Images.SetKeyName(65, "ToolBarButton_65_NetworkMonitorTypeT.ico");
			this.toolBarButtonImageListM.Images.SetKeyName(66, "ToolBarButton_66_NetworkMonitorTypeU.ico");
			this.toolBarButtonImageListM.Images.SetKeyName(67, "ToolBarButton_67_NetworkMonitorTypeV.ico");
			this.toolBarButtonImageListM.Images.SetKeyName(68, "ToolBarButton_68_NetworkMonitorTypeW.ico");
			this.toolBarButtonImageListM.Images.SetKeyName(69, "ToolBarButton_69_NetworkMonitorTypeX.ico");
			this.toolBarButtonImageListM.Images.SetKeyName(70, "ToolBarButton_70_NetworkMonitorTypeY.ico");
			this.toolBarButtonImageListM.Images.SetKeyName(71, "ToolBarButton_71_NetworkMonitorTypeZ.ico");
			this.toolBarButtonImageListM.Images.SetKeyName(72, "ToolBarButton_72_Launcher.ico");
			// 
			// toolBarButtonImageListL
			// 
			this.toolBarButtonImageListL.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("toolBarButtonImageListL.ImageStream")));
			this.toolBarButtonImageListL.TransparentColor = System.Drawing.Color.Transparent;
			this.toolBarButtonImageListL.Images.SetKeyName(0, "ToolBarButton_00_NewDocument.ico");
			this.toolBarButtonImageListL.Images.SetKeyName(1, "ToolBarButton_01_Open.ico");
			this.toolBarButtonImageListL.Images.SetKeyName(2, "ToolBarButton_02_Save.ico");
			this.toolBarButtonImageListL.Images.SetKeyName(3, "ToolBarButton_03_Print.ico");
			this.toolBarButtonImageListL.Images.SetKeyName(4, "ToolBarButton_04_DriverDataRead.ico");
			this.toolBarButtonImageListL.Images.SetKeyName(5, "ToolBarButton_05_DriverDataLoad.ico");
			this.toolBarButtonImageListL.Images.SetKeyName(6, "ToolBarButton_06_Copy.ico");
			this.toolBarButtonImageListL.Images.SetKeyName(7, "ToolBarButton_07_Paste.ico");
			this.toolBarButtonImageListL.Images.SetKeyName(8, "ToolBarButton_08_Undo.ico");
			this.toolBarButtonImageListL.Images.SetKeyName(9, "ToolBarButton_09_Redo.ico");
			this.toolBarButtonImageListL.Images.SetKeyName(10, "ToolBarButton_10_OnlineModeEnable.ico");
			this.toolBarButtonImageListL.Images.SetKeyName(11, "ToolBarButton_11_OnlineModeDisable.ico");
			this.toolBarButtonImageListL.Images.SetKeyName(12, "ToolBarButton_12_DriveDataSimulator.ico");
			this.toolBarButtonImageListL.Images.SetKeyName(13, "ToolBarButton_13_TeachingAndRemoteDrive.ico");
			this.toolBarButtonImageListL.Images.SetKeyName(14, "ToolBarButton_14_UnitInformationMonitor.ico");
			this.toolBarButtonImageListL.Images.SetKeyName(15, "ToolBarButton_15_StatusMonitor.ico");
			this.toolBarButtonImageListL.Images.SetKeyName(16, "ToolBarButton_16_DirectIoMonitor.ico");
			this.toolBarButtonImageListL.Images.SetKeyName(17, "ToolBarButton_17_InnerIoMonitor.ico");
			this.toolBarButtonImageListL.Images.SetKeyName(18, "ToolBarButton_18_WaveMonitor.ico");
			this.toolBarButtonImageListL.Images.SetKeyName(19, "ToolBarButton_19_IoTest.ico");
			this.toolBarButtonImageListL.Images.SetKeyName(20, "ToolBarButton_20_RS485StatusMonitor.ico");
			this.toolBarButtonImageListL.Images.SetKeyName(21, "ToolBarButton_21_RemoteIoMonitor.ico");
			this.toolBarButtonImageListL.Images.SetKeyName(22, "ToolBarButton_22_RemoteMonitor.ico");
			this.toolBarButtonImageListL.Images.SetKeyName(23, "ToolBarButton_23_RemoteRegistorMonitor.ico");
			this.toolBarButtonImageListL.Images.SetKeyName(24, "ToolBarButton_24_GainTuning.ico");
			this.toolBarButtonImageListL.Images.SetKeyName(25, "ToolBarButton_25_TestOperation.ico");
			this.toolBarButtonImageListL.Images.SetKeyName(26, "ToolBarButton_26_Verify.ico");
			this.toolBarButtonImageListL.Images.SetKeyName(27, "ToolBarButton_27_ConectedProductInfomation.ico");
			this.toolBarButtonImageListL.Images.SetKeyName(28, "ToolBarButton_28_SettingConection.ico");
			this.toolBarButtonImageListL.Images.SetKeyName(29, "ToolBarButton_29_UnitSetting.ico");
			this.toolBarButtonImageListL.Images.SetKeyName(30, "ToolBarButton_30_WaveMonitorSetting.ico");
			this.toolBarButtonImageListL.Images.SetKeyName(31, "ToolBarButton_31_AlarmInformation.ico");
			this.toolBarButtonImageListL.Images.SetKeyName(32, "ToolBarButton_32_InnerInputMonitor.ico");
			this.toolBarButtonImageListL.Images.SetKeyName(33, "ToolBarButton_33_InnerOutputMonitor.ico");
			this.toolBarButtonImageListL.Images.SetKeyName(34, "ToolBarButton_34_WarningMonitor.ico");
			this.toolBarButtonImageListL.Images.SetKeyName(35, "ToolBarButton_35_InformationMonitor.ico");
			this.toolBarButtonImageListL.Images.SetKeyName(36, "ToolBarButton_36_IoMonitor.ico");
			this.toolBarButtonImageListL.Images.SetKeyName(37, "ToolBarButton_37_Option.ico");
			this.toolBarButtonImageListL.Images.SetKeyName(38, "ToolBarButton_38_Rs485History.ico");
			this.toolBarButtonImageListL.Images.SetKeyName(39, "ToolBarButton_39_Rs485CommuError.ico");
			this.toolBarButtonImageListL.Images.SetKeyName(40, "ToolBarButton_40_ResetFactoryDefault.ico");
			this.toolBarButtonImageListL.Images.SetKeyName(41, "ToolBarButton_41_RemoteIoDriverCont.ico");
			this.toolBarButtonImageListL.Images.SetKeyName(42, "ToolBarButton_42_RemoteIoMotorCont.ico");
			this.toolBarButtonImageListL.Images.SetKeyName(43, "ToolBarButton_43_UserFavoriteMechaInfoSave.ico");
			this.toolBarButtonImageListL.Images.SetKeyName(44, "ToolBarButton_44_UserFavoriteMechaInfoLoad.ico");
			this.toolBarButtonImageListL.Images.SetKeyName(45, "ToolBarButton_45_NetworkMonitorBasic.ico");
			this.toolBarButtonImageListL.Images.SetKeyName(46, "ToolBarButton_46_NetworkMonitorTypeA.ico");
			this.toolBarButtonImageListL.Images.SetKeyName(47, "ToolBarButton_47_NetworkMonitorTypeB.ico");
			this.toolBarButtonImageListL.Images.SetKeyName(48, "ToolBarButton_48_NetworkMonitorTypeC.ico");
			this.toolBarButtonImageListL.Images.SetKeyName(49, "ToolBarButton_49_NetworkMonitorTypeD.ico");
			this.toolBarButtonImageListL.Images.SetKeyName(50, "ToolBarButton_50_NetworkMonitorTypeE.ico");
			this.toolBarButtonImageListL.Images.SetKeyName(51, "ToolBarButton_51_NetworkMonitorTypeF.ico");
			this.toolBarButtonImageListL.Images.SetKeyName(52, "ToolBarButton_52_NetworkMonitorTypeG.ico");
			this.toolBarButtonImageListL.Images.SetKeyName(53, "ToolBarButton_53_NetworkMonitorTypeH.ico");
			this.toolBarButtonImageListL.Images.SetKeyName(54, "ToolBarButton_54_NetworkMonitorTypeI.ico");
			this.toolBarButtonImageListL.Images.SetKeyName(55, "ToolBarButton_55_NetworkMonitorTypeJ.ico");
			this.toolBarButtonImageListL.Images.SetKeyName(56, "ToolBarButton_56_NetworkMonitorTypeK.ico");
			this.toolBarButtonImageListL.Images.SetKeyName(57, "ToolBarButton_57_NetworkMonitorTypeL.ico");
			this.toolBarButtonImageListL.Images.SetKeyName(58, "ToolBarButton_58_NetworkMonitorTypeM.ico");
			this.toolBarButtonImageListL.Images.SetKeyName(59, "ToolBarButton_59_NetworkMonitorTypeN.ico");
			this.toolBarButtonImageListL.Images.SetKeyName(60, "ToolBarButton_60_NetworkMonitorTypeO.ico");
			this.toolBarButtonImageListL.Images.SetKeyName(61, "ToolBarButton_61_NetworkMonitorTypeP.ico");
			this.toolBarButtonImageListL.Images.SetKeyName(62, "ToolBarButton_62_NetworkMonitorTypeQ.ico");
			this.toolBarButtonImageListL.Images.SetKeyName(63, "ToolBarButton_63_NetworkMonitorTypeR.ico");
			this.toolBarButtonImageListL.Images.SetKeyName(64, "ToolBarButton_64_NetworkMonitorTypeS.ico");
			this.toolBarButtonImageListL.Images.SetKeyName(65, "ToolBarButton_65_NetworkMonitorTypeT.ico");
			this.toolBarButtonImageListL.Images.SetKeyName(66, "ToolBarButton_66_NetworkMonitorTypeU.ico");
			this.toolBarButtonImageListL.Images.SetKeyName(67, "ToolBarButton_67_NetworkMonitorTypeV.ico");
			this.toolBarButtonImageListL.Images.SetKeyName(68, "ToolBarButton_68_NetworkMonitorTypeW.ico");
			this.toolBarButtonImageListL.Images.SetKeyName(69, "ToolBarButton_69_NetworkMonitorTypeX.ico");
			this.toolBarButtonImageListL.Images.SetKeyName(70, "ToolBarButton_70_NetworkMonitorTypeY.ico");
			this.toolBarButtonImageListL.Images.SetKeyName(71, "ToolBarButton_71_NetworkMonitorTypeZ.ico");
			this.toolBarButtonImageListL.Images.SetKeyName(72, "");
			// 
			// waveFavoriteTreeImageList
			// 
			this.waveFavoriteTreeImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("waveFavoriteTreeImageList.ImageStream")));
			this.waveFavoriteTreeImageList.TransparentColor = System.Drawing.Color.Transparent;
			this.waveFavoriteTreeImageList.Images.SetKeyName(0, "WaveFavoriteTreeImage_00.ico");
			this.waveFavoriteTreeImageList.Images.SetKeyName(1, "WaveFavoriteTreeImage_01.ico");
			// 
			// jogImageList32Pixel
			// 
			this.jogImageList32Pixel.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("jogImageList32Pixel.ImageStream")));
			this.jogImageList32Pixel.TransparentColor = System.Drawing.Color.Transparent;
			this.jogImageList32Pixel.Images.SetKeyName(0, "JogButton_hidari2_32pixel.ico");
			this.jogImageList32Pixel.Images.SetKeyName(1, "JogButton_hidari_32pixel.ico");
			this.jogImageList32Pixel.Images.SetKeyName(2, "JogButton_mainasu_32bit.ico");
			this.jogImageList32Pixel.Images.SetKeyName(3, "JogButton_purasu_32pixel.ico");
			this.jogImageList32Pixel.Images.SetKeyName(4, "JogButton_migi_32pixel.ico");
			this.jogImageList32Pixel.Images.SetKeyName(5, "JogButton_migi2_32pixel.ico");
			this.jogImageList32Pixel.Images.SetKeyName(6, "JogButton_teishi_32pixel.ico");
			// 
			// jogImageList64Pixel
			// 
			this.jogImageList64Pixel.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("jogImageList64Pixel.ImageStream")));
			this.jogImageList64Pixel.TransparentColor = System.Drawing.Color.Transparent;
			this.jogImageList64Pixel.Images.SetKeyName(0, "SpeedUp.ico");
			this.jogImageList64Pixel.Images.SetKeyName(1, "SpeedDown.ico");
			this.jogImageList64Pixel.Images.SetKeyName(2, "FWDinit.ico");
			this.jogImageList64Pixel.Images.SetKeyName(3, "REVinit.ico");
			this.jogImageList64Pixel.Images.SetKeyName(4, "NormalStop.ico");
			this.jogImageList64Pixel.Images.SetKeyName(5, "ImmediateStop.ico");
			// 
			// JogFwdAnimationImageList64Pixel
			// 
			this.JogFwdAnimationImageList64Pixel.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("JogFwdAnimationImageList64Pixel.ImageStream")));
			this.JogFwdAnimationImageList64Pixel.TransparentColor = System.Drawing.Color.Transparent;
			this.JogFwdAnimationImageList64Pixel.Images.SetKeyName(0, "FWDanim1.ico");
			this.JogFwdAnimationImageList64Pixel.Images.SetKeyName(1, "FWDanim2.ico");
			this.JogFwdAnimationImageList64Pixel.Images.SetKeyName(2, "FWDanim3.ico");
			this.JogFwdAnimationImageList64Pixel.Images.SetKeyName(3, "FWDanim4.ico");
			this.JogFwdAnimationImageList64Pixel.Images.SetKeyName(4, "FWDanim5.ico");
			this.JogFwdAnimationImageList64Pixel.Images.SetKeyName(5, "FWDanim6.ico");
			// 
			// JogRevAnimationImageList64Pixel
			// 
			this.JogRevAnimationImageList64Pixel.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("JogRevAnimationImageList64Pixel.ImageStream")));
			this.JogRevAnimationImageList64Pixel.TransparentColor = System.Drawing.Color.Transparent;
			this.JogRevAnimationImageList64Pixel.Images.SetKeyName(0, "REVanim1.ico");
			this.JogRevAnimationImageList64Pixel.Images.SetKeyName(1, "REVanim2.ico");
			this.JogRevAnimationImageList64Pixel.Images.SetKeyName(2, "REVanim3.ico");
			this.JogRevAnimationImageList64Pixel.Images.SetKeyName(3, "REVanim4.ico");
			this.JogRevAnimationImageList64Pixel.Images.SetKeyName(4, "REVanim5.ico");
			this.JogRevAnimationImageList64Pixel.Images.SetKeyName(5, "REVanim6.ico");
			// 
			// SplashB
			// 
			this.SplashB.Image = ((System.Drawing.Image)(resources.GetObject("SplashB.Image")));
			this.SplashB.Location = new System.Drawing.Point(8, 84);
			this.SplashB.Name = "SplashB";
			this.SplashB.Size = new System.Drawing.Size(48, 32);
			this.SplashB.TabIndex = 2;
			this.SplashB.TabStop = false;
			// 
			// SplashC
			// 
			this.SplashC.Image = ((System.Drawing.Image)(resources.GetObject("SplashC.Image")));
			this.SplashC.Location = new System.Drawing.Point(8, 122);
			this.SplashC.Name = "SplashC";
			this.SplashC.Size = new System.Drawing.Size(48, 32);
			this.SplashC.TabIndex = 3;
			this.SplashC.TabStop = false;
			// 
			// SplashK
			// 
			this.SplashK.Image = ((System.Drawing.Image)(resources.GetObject("SplashK.Image")));
			this.SplashK.Location = new System.Drawing.Point(8, 160);
			this.SplashK.Name = "SplashK";
			this.SplashK.Size = new System.Drawing.Size(48, 32);
			this.SplashK.TabIndex = 4;
			this.SplashK.TabStop = false;
			// 
			// ApplicationLauncherJ
			// 
			this.ApplicationLauncherJ.Image = ((System.Drawing.Image)(resources.GetObject("ApplicationLauncherJ.Image")));
			this.ApplicationLauncherJ.Location = new System.Drawing.Point(148, 8);
			this.ApplicationLauncherJ.Name = "ApplicationLauncherJ";
			this.ApplicationLauncherJ.Size = new System.Drawing.Size(48, 32);
			this.ApplicationLauncherJ.TabIndex = 5;
			this.ApplicationLauncherJ.TabStop = false;
			// 
			// launcerFunctionButtonList
			// 
			this.launcerFunctionButtonList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("launcerFunctionButtonList.ImageStream")));
			this.launcerFunctionButtonList.TransparentColor = System.Drawing.Color.Transparent;
			this.launcerFunctionButtonList.Images.SetKeyName(0, "Button_00_NewDocument.ico");
			this.launcerFunctionButtonList.Images.SetKeyName(1, "Button_01_Open.ico");
			this.launcerFunctionButtonList.Images.SetKeyName(2, "Button_02_DriverDataRead.ico");
			this.launcerFunctionButtonList.Images.SetKeyName(3, "Button_03_ConectedProductInfomation.ico");
			this.launcerFunctionButtonList.Images.SetKeyName(4, "Button_04_SettingConection.ico");
			// 
			// ApplicationLauncherE
			// 
			this.ApplicationLauncherE.Image = ((System.Drawing.Image)(resources.GetObject("ApplicationLauncherE.Image")));
			this.ApplicationLauncherE.Location = new System.Drawing.Point(148, 46);
			this.ApplicationLauncherE.Name = "ApplicationLauncherE";
			this.ApplicationLauncherE.Size = new System.Drawing.Size(48, 32);
			this.ApplicationLauncherE.TabIndex = 6;
			this.ApplicationLauncherE.TabStop = false;
			// 
			// ApplicationLauncherB
			// 
			this.ApplicationLauncherB.Image = ((System.Drawing.Image)(resources.GetObject("ApplicationLauncherB.Image")));
			this.ApplicationLauncherB.Location = new System.Drawing.Point(148, 84);
			this.ApplicationLauncherB.Name = "ApplicationLauncherB";
			this.ApplicationLauncherB.Size = new System.Drawing.Size(48, 32);
			this.ApplicationLauncherB.TabIndex = 7;
			this.ApplicationLauncherB.TabStop = false;
			// 
			// ApplicationLauncherC
			// 
			this.ApplicationLauncherC.Image = ((System.Drawing.Image)(resources.GetObject("ApplicationLauncherC.Image")));
			this.ApplicationLauncherC.Location = new System.Drawing.Point(148, 122);
			this.ApplicationLauncherC.Name = "ApplicationLauncherC";
			this.ApplicationLauncherC.Size = new System.Drawing.Size(48, 32);
			this.ApplicationLauncherC.TabIndex = 8;
			this.ApplicationLauncherC.TabStop = false;
			// 
			// ApplicationLauncherK
			// 
			this.ApplicationLauncherK.Image = ((System.Drawing.Image)(resources.GetObject("ApplicationLauncherK.Image")));
			this.ApplicationLauncherK.Location = new System.Drawing.Point(148, 160);
			this.ApplicationLauncherK.Name = "ApplicationLauncherK";
			this.ApplicationLauncherK.Size = new System.Drawing.Size(48, 32);
			this.ApplicationLauncherK.TabIndex = 9;
			this.ApplicationLauncherK.TabStop = false;
			// 
			// BitmapManager
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(208, 208);
			this.Controls.Add(this.ApplicationLauncherK);
			this.Controls.Add(this.ApplicationLauncherC);
			this.Controls.Add(this.ApplicationLauncherB);
			this.Controls.Add(this.ApplicationLauncherE);
			this.Controls.Add(this.ApplicationLauncherJ);
			this.Controls.Add(this.SplashK);
			this.Controls.Add(this.SplashC);
			this.Controls.Add(this.SplashB);
			this.Controls.Add(this.SplashE);
			this.Controls.Add(this.SplashJ);
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Name = "BitmapManager";
			this.Text = "BitmapManager";
			((System.ComponentModel.ISupportInitialize)(this.SplashJ)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.SplashE)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.SplashB)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.SplashC)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.SplashK)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ApplicationLauncherJ)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ApplicationLauncherE)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ApplicationLauncherB)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ApplicationLauncherC)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ApplicationLauncherK)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion
		

		#region 外部アクセス系クラスメソッド

		/// <summary>
		/// クラスのシングルトンを返す
		/// </summary>
		public static BitmapManager GetBitmapManager()
		{
			// The instance comes from the static field initializer, so the constructor and all
			// resource loading run once, before the first use of the class's statics.
			return BitmapManager.singleton;
		}

		/// <summary>
		/// 画像を返す
		/// </summary>
		/// <param name="groupName">　グループ名</param>
		/// <param name="idx">　添え字番号</param>
		/// <returns>　画像ファイル</returns>
		public System.Drawing.Bitmap GetImage(string groupName, int idx)
		{
			Bitmap image = null;

			if(imageListTable.ContainsKey(groupName))
			{
				ImageList imList = (ImageList)imageListTable[groupName];

				// The bound check uses Images.Count, so a negative or too-large index returns null
				// instead of throwing.
				if((idx >= 0) && (idx < imList.Images.Count))
				{
					image = (Bitmap)imList.Images[idx];
				}
			}

			return image;
		}

		/// <summary>
		/// 画像を返す
		/// </summary>
		/// <param name="groupName">　グループ名</param>
		/// <param name="key">　キー</param>
		/// <returns>　画像ファイル</returns>
		public System.Drawing.Bitmap GetImageEx(string groupName, string key)
		{
			Bitmap image = null;

			if (imageListTable.ContainsKey(groupName))
			{
				//保持するデーターがイメージリストの為、旧APIを参照
				if (imageListTable[groupName] is ImageList)
				{
					// Every group the constructor registers is an ImageList, so this branch is
					// always taken for them. The key must be a decimal index string: "2" becomes
					// GetImage(groupName, 2). A non-numeric key makes Convert.ToInt32 throw
					// FormatException.
					image = GetImage(groupName, Convert.ToInt32(key));
					return image;
				}

				// Reached only when a group's value is not an ImageList; the cast then expects a
				// Hashtable keyed by string.
				Hashtable hsList = (Hashtable)imageListTable[groupName];

				if (hsList != null)
				{
					image = (Bitmap)hsList[key];
				}
			}

			return image;
		}

		/// <summary>
		/// イメージリストを返す
		/// </summary>
		/// <param name="groupName">　グループ名</param>
		/// <returns>　イメージリスト</returns>
		public System.Windows.Forms.ImageList GetImageList(string groupName)
		{
			ImageList image = null;
			// Returns the shared ImageList itself, so any change a caller makes to it is seen by
			// every other user of the manager.
			if(imageListTable.ContainsKey(groupName))
			{
				image = (ImageList)imageListTable[groupName];
			}
			return image;
		}

		/// <summary>
		/// 画像を返す
		/// </summary>
		/// <param name="groupName">　グループ名</param>
		/// <param name="keyName">　キー名</param>
		/// <returns>　画像ファイル</returns>
		public System.Drawing.Bitmap GetImage(string groupName, string keyName)
		{
			Bitmap image = null;

			// Looks only in imageStrListTable, so only "Splash" and "ApplicationLauncher" match.
			// Image-list groups such as "JogButton" return null here. For example,
			// GetImage("Splash", "English") returns the SplashE picture.
			if(imageStrListTable.ContainsKey(groupName))
			{
				Hashtable imList = (Hashtable)imageStrListTable[groupName];

				if(imList.ContainsKey(keyName))
				{
					image = (Bitmap)imList[keyName];
				}
			}

			// Null when the group or the language key is missing; both are matched
			// case-sensitively.
			return image;
		}

		#endregion
	
	}
}
