/*
 * Hosts two child views in a split container: the top panel shows the view made by childViewMan2,
 * and the bottom group box shows the view made by childViewMan, which is enabled only while
 * communication runs. A check box with AutoCheck off drives the work: a click runs Start (optional
 * Yes/No dialog, the "StartFunction" function, then the child's Start), or PreStop followed by
 * Stop. Stop, ErrorStop and StopCore share stopflg, stopDo and errorStopDo, so a stop runs once
 * per started session and nested calls return early. Errors are kept first-wins in lastError, with
 * commuFuncError as the message code, and the click handler shows them at the end.
 * SetClientWindowManager must be called before the check box is clicked or focused, because the
 * handlers use clientWinMan without a null check.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BitmapResourceLib;

namespace MEXE02CommonLib
{
	/// <summary>
	/// TeachingViewクラスの概要の説明です。
	/// </summary>
	public class TeachingView : UserControl, IUserControlEx, IReleaseObject, IConfirmingMessageCode, ISetToolTip
	{
		// 必要なデザイナ変数です。
		private System.ComponentModel.IContainer components=null;
		private System.Windows.Forms.SplitContainer splitContainer1;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.CheckBox CommuViewCheckBox;
		private System.Windows.Forms.GroupBox CommuViewGroupBox;

		/// <summary>
		/// Set for the whole click handler, so a click that arrives during it, for example through
		/// Application.DoEvents, returns at once.
		/// </summary>
		private bool checkBoxBusyFlg=false;	// チェックボックス処理中フラグ
		/// <summary>
		/// Starts true, so Stop and ErrorStop do nothing until Start has cleared it.
		/// </summary>
		private bool stopflg=true;			//通信停止処理実行済みフラグ

		private bool stopDo=false;			// 通信停止処理実行中フラグ
		private bool errorStopDo=false;		// 強制停止処理実行中フラグ
		private bool messageShowFlg=false;	// エラーメッセージ表示済みフラグ
		/// <summary>
		/// True only while the click handler runs Start; callers read it through StartActive.
		/// </summary>
		private bool startActive=false;		// IsStartActive処理実行タイプフラグ

		private ErrorMessageManager errorMan=ErrorMessageManager.GetErrorMessageManager();

		private IViewManager viewMan=null;					// 通信ビュー管理
		private IViewManager childViewMan=null;				// 通信ビュー子管理オブジェクト
		private IViewManager childViewMan2=null;			// 教示側通信ビュー子管理オブジェクト

		private TeachingViewDataManager vdataMan=null;
		private BasicDataManager dataMan=null;				// 基本データー管理オブジェクト
		private int lastError=0;
		
		private ResourceManager resMan=null;				// リソースマネージャ
		private ClientWindowManager clientWinMan=null;		// クライアントウインドウ管理オブジェクト

		/// <summary>
		/// The values are the same LocalErrorNumber objects held in the four fields below, so
		/// SetErrorResource updates those fields through the table.
		/// </summary>
		Hashtable errorResTable=new Hashtable();			// エラー番号、エラー番号
		private LocalErrorNumber commuEnableFailError;		// 通信起動不能エラー
		private LocalErrorNumber commuDisabledError;		// 通信接続不能エラー
		private LocalErrorNumber commuDisableFailError;		// 停止処理エラー
		private LocalErrorNumber commuPrestopFailError;		// 停止前処理エラー
		/// <summary>
		/// Zero means Start shows no confirmation dialog.
		/// </summary>
		private int confirmingMessageCode;					// 確認ダイアログコード
		/// <summary>
		/// Message code paired with lastError when the click handler reports an error.
		/// </summary>
		private int commuFuncError;

		/// <summary>
		/// True during the constructor so that the Panel1 resize handler does not write the
		/// registry while layout is being built.
		/// </summary>
		private bool initializingFlg;

		/// <summary>
		/// Carries the code from Stop(int) to ErrorStopCore, which takes no parameters because it
		/// may be called through Invoke.
		/// </summary>
		private int tmpCode;

		/// <summary>
		/// A mutable holder, so an error number replaced from resources is seen both through
		/// errorResTable and through the named field.
		/// </summary>
		private class LocalErrorNumber{
			private int errorNo;
			
			public LocalErrorNumber(int errorNo){
				this.errorNo=errorNo;
			}
			public int ErrorNo{
				get{
					return errorNo;
				}
				set{
					errorNo=value;
				}
			}
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="viewMan">this生成→ビュー管理者</param>
		/// <param name="resMan">this生成→リソースマネージャ</param>
		/// <param name="dataMan">this生成→基本データ管理者</param>
		/// <param name="childViewMan">this生成→通信ビュー子管理者</param>
		public TeachingView(IViewManager viewMan,ResourceManager resMan,BasicDataManager dataMan,TeachingViewDataManager vdataMan,IViewManager childViewMan,IViewManager childViewMan2){

			// Set before InitializeComponent, because the designer layout can raise the Panel1
			// Resize event.
			this.initializingFlg=true;

			InitializeComponent();

			this.SuspendLayout();

			// ビュー管理オブジェクトインスタンス設定
			this.viewMan=viewMan;

			// ビュー子管理設定
			this.childViewMan=childViewMan;
			this.childViewMan2=childViewMan2;

			this.vdataMan=vdataMan;

			int preferredWidth = 0;

			// 優先使用で登録ウインドウを表示する場合、通信開始ボタン下に余分な空間ができることからサイズ調整を行う
			   
			UserControl dispView = this.childViewMan.CreateView();
			// Uses the child view's current size as its minimum scroll size, so docking scrolls it
			// instead of shrinking it.
			dispView.AutoScrollMinSize = new System.Drawing.Size(dispView.Size.Width, dispView.Size.Height);

			// Measured before the view is added and docked, since Dock Fill would then change its
			// size. With the designer values (panel1 810 wide, group box 788 wide at left 11),
			// this is 33 plus the view's width.
			int minWidth = panel1.Width
							- CommuViewGroupBox.Width
							+ CommuViewGroupBox.Left
							+ dispView.AutoScrollMinSize.Width;
			int minHeight = panel1.Height
							- CommuViewGroupBox.Height
							+ CommuViewGroupBox.Top
							+ dispView.AutoScrollMinSize.Height;

			CommuViewGroupBox.Controls.Add(dispView);
			dispView.Dock = DockStyle.Fill;

			// Split panel 2 shows scroll bars once it is smaller than the bottom view plus its
			// margins.
			splitContainer1.Panel2.AutoScrollMinSize = new Size( minWidth + dispView.Left, minHeight + dispView.Top);

			preferredWidth = panel1.AutoScrollMinSize.Width;
			preferredWidth += SystemInformation.VerticalScrollBarWidth;

			// ビューフラグを立てる
			this.childViewMan2.IsCurrentView=true;
			// ビュークラスの取得
			dispView = this.childViewMan2.CreateView();
			dispView.AutoScroll = false;
			panel2.Controls.Add(dispView);
			dispView.Dock=DockStyle.Fill;
			// The width grows only when the top view needs more. A scroll bar and two 3D borders
			// are added only if the view's widest size is larger than this control.
			if(preferredWidth < dispView.AutoScrollMinSize.Width)
			{
				preferredWidth = dispView.AutoScrollMinSize.Width;

				int viewWidth = 0;

				if (dispView is IUserControlEx2)
				{
					viewWidth = ((IUserControlEx2)dispView).ControlSizeMax.Width;
				}
				else
				{
					viewWidth = dispView.AutoScrollMinSize.Width;
				}

				if (viewWidth > this.Width)
				{
					preferredWidth += SystemInformation.VerticalScrollBarWidth;
					preferredWidth += SystemInformation.Border3DSize.Width * 2;
				}
			}
			// The minimum height is two thirds of the current height; with the designer height 676
			// that is 450.
			this.AutoScrollMinSize=new System.Drawing.Size(preferredWidth,this.Height*2/3);

			//オートファンクションのための初期化処理実行
			if(this.childViewMan2 is IGridEditViewMan){
				((IGridEditViewMan)this.childViewMan2).InitializeAutoExecFunction();
			}
			
			// リソースマネージャオブジェクト設定
			this.resMan=resMan;

			// 基本データー管理オブジェクト設定
			this.dataMan=dataMan;

			//エラー設定
			commuEnableFailError=new LocalErrorNumber(GetLastError(Int32ParseHex("0xA21")));
			// Default error numbers come from fixed codes plus the GetLastError offset, and
			// resource entries with the table keys may replace them.
			commuDisabledError=new LocalErrorNumber(GetLastError(Int32ParseHex("0xA22")));
			commuDisableFailError=new LocalErrorNumber(GetLastError(Int32ParseHex("0xA23")));
			commuPrestopFailError=new LocalErrorNumber(GetLastError(Int32ParseHex("0xA24")));
			errorResTable.Add("COMMU_ENABLE_FAIL",commuEnableFailError);		// 通信チェック起動エラー
			errorResTable.Add("COMMU_DISABLED",commuDisabledError);				// 通信接続失敗エラー
			errorResTable.Add("COMMU_DISABLE_FAIL",commuDisableFailError);		// 通信チェック終了エラー
			errorResTable.Add("COMMU_PRESTOP_FAIL",commuPrestopFailError);		// 通信チェック終了前処理エラー

			// Must follow the table setup, because it only looks up keys already in errorResTable.
			SetErrorResource();

			//ビューを初期化
			InitializeView();

			this.ResumeLayout();

			this.initializingFlg=false;
		}

		/// <summary>
		///ビューを初期化
		/// </summary>
		private void InitializeView(){

			// Runs first so the check box has its resource text before that text is measured
			// below.
			UpdateResource();

			//RS-232Cへ接続チェックボックスのテキストの長さを設定する。
			Label tmpLabel = new Label();
			tmpLabel.AutoSize = true;
			tmpLabel.Font = CommuViewCheckBox.Font;
			tmpLabel.Text = CommuViewCheckBox.Text;
			// The designer width of 20 covers only the box; the text's width as TextRenderer draws it
			// is added to it (Mono's Label.PreferredWidth is a few pixels short, and the check box then
			// wraps its last word out of sight).
			CommuViewCheckBox.Width = CommuViewCheckBox.Width + TextRenderer.MeasureText(tmpLabel.Text, tmpLabel.Font).Width;
			// The height is taken from the measuring label plus one border.
			CommuViewCheckBox.Height = tmpLabel.PreferredHeight + SystemInformation.BorderSize.Height;
			tmpLabel.Dispose();

			// The view must be handed to vdataMan before its InitializeView and ReadRegistry,
			// which work on it.
			vdataMan.SetView(this);

			vdataMan.InitializeView();
			if (vdataMan.LastError != 0)
			{
				// On failure the error is reported and the registry is not read.
				errorMan.SetError(Int32ParseHex("0xAA6"), vdataMan.LastError ,MessageBoxButtons.OK);
				return;
			}

			vdataMan.ReadRegistry();

			if (vdataMan.LastError != 0)
			{
				errorMan.SetError(Int32ParseHex("0xAA6"), vdataMan.LastError ,MessageBoxButtons.OK);
				return;
			}
		}

		/// <summary>
		/// リソースを更新
		/// </summary>
		/// <returns>処理結果(true:成功,false:失敗)</returns>
		public virtual bool UpdateResource(){
			// Without a resource manager nothing changes; the method returns true in every case.
			if(resMan != null){
				IEnumerator enumerator = this.Controls.GetEnumerator();
				Hashtable resourceSet = resMan.ResourceTable;
				ResourceUtil.ResourceSet(CommuViewCheckBox, enumerator, resourceSet);
				ResourceUtil.SetImage(this.Controls, resourceSet);
			}
			return true;
		}

		/// <summary>
		/// エラー設定をリソースから読み込み
		/// </summary>
		private void SetErrorResource(){
			// resMan is used here without a null check, so the constructor needs a non-null
			// resource manager. Keys that have no resource keep their default numbers.
			Hashtable hashtable=resMan.ResourceTable;
			// Only the held objects change, not the table, so enumerating the keys stays valid. A
			// value that is not a number makes Int32.Parse throw.
			foreach(string key in errorResTable.Keys){
				string val=(string)hashtable[key];
				if(val!=null){
					((LocalErrorNumber)errorResTable[key]).ErrorNo=GetLastError(Int32ParseHex(val));
				}
			}
		}

		/// <summary>
		/// 使用されているリソースに、すべてのリソースをクリーンアップします。
		/// </summary>
		protected override void Dispose( bool disposing ){
			if( disposing ){
				if(components != null){
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region コンポーネント デザイナで生成されたコード 
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.splitContainer1 = new System.Windows.Forms.SplitContainer();
			this.panel2 = new System.Windows.Forms.Panel();
			this.panel1 = new System.Windows.Forms.Panel();
			this.CommuViewCheckBox = new System.Windows.Forms.CheckBox();
			this.CommuViewGroupBox = new System.Windows.Forms.GroupBox();
			((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.Panel2.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// splitContainer1
			// 
			this.splitContainer1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
			this.splitContainer1.Location = new System.Drawing.Point(0, 0);
			this.splitContainer1.Name = "splitContainer1";
			this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
			// 
			// splitContainer1.Panel1
			// 
			this.splitContainer1.Panel1.Controls.Add(this.panel2);
			this.splitContainer1.Panel1.Resize += new System.EventHandler(this.OnSplitContainer1Pnel1Resize);
			// 
			// splitContainer1.Panel2
			// 
			this.splitContainer1.Panel2.Controls.Add(this.panel1);
			this.splitContainer1.Size = new System.Drawing.Size(814, 676);
			this.splitContainer1.SplitterDistance = 315;
			this.splitContainer1.TabIndex = 2;
			this.splitContainer1.TabStop = false;
			// 
			// panel2
			// 
			this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel2.Location = new System.Drawing.Point(0, 0);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(810, 311);
			this.panel2.TabIndex = 1;
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.CommuViewCheckBox);
			this.panel1.Controls.Add(this.CommuViewGroupBox);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Name = "panel1";
			this.panel1.Padding = new System.Windows.Forms.Padding(11);
			this.panel1.Size = new System.Drawing.Size(810, 353);
			this.panel1.TabIndex = 7;
			// 
			// CommuViewCheckBox
			// 
			this.CommuViewCheckBox.AutoCheck = false;
			this.CommuViewCheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.CommuViewCheckBox.Location = new System.Drawing.Point(19, 8);
			this.CommuViewCheckBox.Name = "CommuViewCheckBox";
			this.CommuViewCheckBox.Size = new System.Drawing.Size(20, 20);
			this.CommuViewCheckBox.TabIndex = 8;
			this.CommuViewCheckBox.Text = "checkBox1";
			this.CommuViewCheckBox.Click += new System.EventHandler(this.OnCommuViewCheckBoxClick);
			this.CommuViewCheckBox.Enter += new System.EventHandler(this.OnCheckBoxEnter);
			// 
			// CommuViewGroupBox
			// 
			this.CommuViewGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.CommuViewGroupBox.Enabled = false;
			this.CommuViewGroupBox.Location = new System.Drawing.Point(11, 11);
			this.CommuViewGroupBox.Name = "CommuViewGroupBox";
			this.CommuViewGroupBox.Size = new System.Drawing.Size(788, 331);
			this.CommuViewGroupBox.TabIndex = 9;
			this.CommuViewGroupBox.TabStop = false;
			// 
			// TeachingView
			// 
			this.Controls.Add(this.splitContainer1);
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Name = "TeachingView";
			this.Size = new System.Drawing.Size(814, 676);
			this.splitContainer1.Panel1.ResumeLayout(false);
			this.splitContainer1.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
			this.splitContainer1.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Only a lowercase "0x" prefix followed by at least one more character is read as hex:
		/// "0x1F" gives 31, "42" gives 42. "0X1F" or a bare "0x" goes to decimal parsing and
		/// throws.
		/// </summary>
		private int Int32ParseHex(string num){
			if(num.Length>2 && num.Substring(0,2).Equals("0x")){
				return Int32.Parse(num.Substring(2),System.Globalization.NumberStyles.AllowHexSpecifier);
			}else{
				return Int32.Parse(num);
			}
		}

		/// <summary>
		/// 通信開始か終了かチェックする
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void OnCommuViewCheckBoxClick(object sender, System.EventArgs e){

			// 一時停止中はイベントを発生させない
			if(checkBoxBusyFlg)return;
			// Because AutoCheck is off, Checked still holds the state from before the click.
			checkBoxBusyFlg=true;
			
			// オンラインチェック中フラグをセット
			this.clientWinMan.IsCommuCheck=true;

			// Reset so the first error of this click is the one that gets recorded.
			lastError=0;
			commuFuncError=0;

			//マウスカーソルを砂時計にする
			Cursor.Current = Cursors.WaitCursor;

			if(!CommuViewCheckBox.Checked){
				// 通信開始

				messageShowFlg=false;
				startActive=true;
				bool rc=Start();
				startActive=false;
				if(rc){
					// The box is checked only on success; on failure the online-check flag is
					// cleared again.
					CommuViewCheckBox.Checked=true;
				}else{
					clientWinMan.IsCommuCheck=false;
				}

			}else{
				// 通信終了
				if(PreStop(false)){
					// Stop runs only if PreStop agrees.
					Stop();
				}

			}
				
			// Pending messages are processed while checkBoxBusyFlg is still set, so clicks queued
			// during the work are dropped.
			Application.DoEvents();
			Cursor.Current = Cursors.Default;

			//エラーが発生したら、エラーを表示する
			if(lastError != 0 && !messageShowFlg){
				errorMan.SetError(commuFuncError,lastError,MessageBoxButtons.OK);
			}

			checkBoxBusyFlg=false;
		}

		/// <summary>
		/// 通信開始
		/// </summary>
		/// <returns>処理結果(true:成功,false:失敗)</returns>
		public bool Start(){

			// Cleared before the dialog, so from here on Stop and ErrorStop will run.
			lastError=0;
			stopflg=false;

			// 通信の開始確認ダイアログを表示する。
			if(confirmingMessageCode !=0)
			{
				DialogResult dr = errorMan.SetError(confirmingMessageCode,MessageBoxButtons.YesNo);
				if(dr != DialogResult.Yes)
				{
					return false;
				}

			}

			// 子コントロールを操作可能にする
			this.CommuViewGroupBox.Enabled = true;

			// 通信起動機能の呼び出し
			if(this.LoadDoFunction("StartFunction",commuEnableFailError.ErrorNo,false)){

				// 子ビュー通信開始メソッドの実行
				if(!this.childViewMan.Start()){
					// Keeps any earlier error; the child's error is recorded only if nothing has
					// failed yet.
					if(lastError==0){
						commuFuncError=commuEnableFailError.ErrorNo;
						lastError=childViewMan.LastError;
					}
					// stopflg is false here, so Stop undoes whatever StartFunction began.
					Stop();
					this.CommuViewGroupBox.Enabled = false;
					return false;
				}
			}else{
				this.CommuViewGroupBox.Enabled = false;
				return false;
			}

			return true;
		}

		/// <summary>
		///停止前処理
		/// </summary>
		/// <param name="shutdown">Windowsの終了かどうかのフラグ</param>
		/// <returns></returns>
		public bool PreStop(bool shutdown){

			// Cleared so the first failure in this stop sequence is the one recorded.
			lastError=0;

			// 子ビュー停止前処理メソッドの実行
			bool rc=this.childViewMan.PreStop(shutdown);
			// The child's error is recorded even when PreStop returns true.
			if(childViewMan.LastError != 0 && lastError==0){
				commuFuncError=commuPrestopFailError.ErrorNo;
				lastError=childViewMan.LastError;
			}

			if(!rc){
				return rc;
			}

			// 停止前処理の呼び出し
			string key="PreStopFunction";
			// A shutdown uses its own pre-stop function key.
			if(shutdown){
				key="ShutDownPreStopFunction";
			}
			rc=LoadDoPreStopFunction(key,commuPrestopFailError.ErrorNo);

			return rc;
		}

		/// <summary>
		/// 通信終了
		/// </summary>
		public void Stop()
		{
			// 通信停止処理が実行済みならば、処理を飛ばす。
			if(stopflg){
				return;
			}

			//通信停止処理実行中ならば、処理を飛ばす。
			if(stopDo){
				return;
			}

			// Guards against a nested Stop during the child stop or StopFunction.
			stopDo=true;

			//子ビューの通信停止メソッドの実行
			this.childViewMan.Stop();
			if(this.childViewMan.LastError !=0){
				if(lastError==0){
					commuFuncError=commuDisableFailError.ErrorNo;
					lastError=childViewMan.LastError;
				}
				//通信ポートエラーの場合、強制停止
				if(dataMan.CheckPortError(lastError)){
					stopDo=false;
					return;
				}
			}

			//通信停止機能の処理の呼び出し
			bool rc=LoadDoFunction("StopFunction",commuDisableFailError.ErrorNo,true);

			// 通信停止の後処理
			this.StopCore();

			// stopflg is set only on success, so a failed stop can be tried again; the controls
			// are reset by StopCore either way.
			if(rc){
				this.stopflg=true;
			}
			stopDo=false;
		}

		/// <summary>
		/// Forced stop followed by the message for the given code. lastError is set after
		/// ErrorStop, so the message shows errorCode, not an error from the stop itself.
		/// </summary>
		public void Stop(int errorCode)
		{
			tmpCode = errorCode;

			//ErrorStop処理実行
			ErrorStop();

			//エラー表示
			//表示するコードを指定します。
			lastError = errorCode;
			errorMan.SetError(commuDisabledError.ErrorNo, lastError,MessageBoxButtons.OK);
			messageShowFlg=true;
		}

		/// <summary>
		/// 強制停止イベントハンドラ
		/// </summary>
		public void ErrorStop(){

			#region 検査ウィンドウのエラー通知で使用しているスレッドIDと強制停止(起動)ボタンで使用しているスレッドIDが異なるので BgDoFontionManager.RunningFunctionListのスレッドIDが異なるデーターが入ってしまう対策

			// Called from other threads, so the work is moved to the UI thread with Invoke, which
			// waits until ErrorStopCore has finished.
			if (this.InvokeRequired)
			{
				ErrorStopDelegate errorStopDelegate = new ErrorStopDelegate(ErrorStopCore);
				this.Invoke(errorStopDelegate);
				return;
			}

			ErrorStopCore();
			#endregion
		}

		/// <summary>
		/// Checks errorStopDo but not stopDo, so it can run while Stop is running, for example
		/// after Stop returned early on a port error.
		/// </summary>
		private void ErrorStopCore(){

			//通信停止処理が実行済みならば、処理を飛ばす。
			if(stopflg){
				return;
			}

			//強制停止処理実行中ならば、処理を飛ばす。
			if(errorStopDo){
				return;
			}
			errorStopDo=true;

			//子ビューの強制停止メソッドの実行
			if(this.childViewMan is IViewManagerEx){
				((IViewManagerEx)this.childViewMan).ErrorStop(tmpCode);
			}else{
				this.childViewMan.ErrorStop();
			}

			//強制停止機能の処理の呼び出し
			LoadDoFunction("CommuErrorStopFunction",commuDisableFailError.ErrorNo,false);

			// 通信停止の後処理
			this.StopCore();

			// Set whatever CommuErrorStopFunction returned, so a forced stop is never repeated.
			this.stopflg=true;
			errorStopDo=false;
		}

		/// <summary>
		/// 通信停止の後処理
		/// </summary>
		private void StopCore()
		{

			// 子コントロールを操作不可能にする
			this.CommuViewGroupBox.Enabled = false;

			// 通信ボタンの状態を戻す
			this.CommuViewCheckBox.Checked = false;

			// オンラインチェック中フラグをセット
			this.clientWinMan.IsCommuCheck=false;
		}

		/// <summary>
		/// 機能インスタンスの機能を実行
		/// </summary>
		/// <param name="key">エラー番号キー</param>
		/// <param name="errorCode">エラー時の表示名番号</param>
		/// <param name="errorNotifyCheck">エラー時にビューにエラーを送るかどうか</param>
		private bool LoadDoFunction(string key, int errorCode, bool errorNotifyCheck){
			// A function that is not configured counts as success.
			IFunction function=dataMan.GetFunction(key);
			if(function==null){
				return true;
			}
			bool rc=function.DoFunction();
			if(!rc){
				if(lastError==0){
					commuFuncError=errorCode;
					lastError=function.LastError;
				}
				// Only functions called with errorNotifyCheck true forward port errors to the view
				// manager.
				if(errorNotifyCheck && dataMan.CheckPortError(function.LastError)){
					viewMan.ErrorNotify(function.LastError);
				}
			}
			return rc;
		}

		/// <summary>
		/// 停止前処理
		/// </summary>
		/// <param name="key">設定名</param>
		/// <param name="errorCode">エラーコード</param>
		/// <returns></returns>
		private bool LoadDoPreStopFunction(string key, int errorCode){
			// Unlike LoadDoFunction, success is judged by the function's LastError. A nonzero
			// LastError gives false even when DoFunction returned true, and port errors are always
			// forwarded.
			IFunction function=dataMan.GetFunction(key);
			if(function==null){
				return true;
			}
			bool rc=function.DoFunction();
			if(function.LastError!=0){
				if(lastError==0){
					commuFuncError=errorCode;
					lastError=function.LastError;
				}

				//通信ポートエラーの場合、強制停止
				if(dataMan.CheckPortError(function.LastError)){
					viewMan.ErrorNotify(function.LastError);
				}

				rc=false;
			}
			return rc;
		}

		/// <summary>
		/// 更新ビュー作成
		/// </summary>
		public void CreateUpdateView(){
			childViewMan2.CreateView();
		}

		/// <summary>
		/// 全ビューを更新
		/// </summary>
		/// <returns>処理結果(true:成功,false:失敗)</returns>
		public bool UpdateAllView()
		{
			// If childViewMan now returns a view not yet in the group box, it replaces the old one
			// and no update runs. Otherwise the top view updates first, then the bottom, stopping
			// at the first failure.
			bool rc=true;
			UserControl dispView=childViewMan.CreateView();
			if(CommuViewGroupBox.Controls.Contains(dispView)==false){
				this.SuspendLayout();
				CommuViewGroupBox.Controls.Clear();	
				dispView.Dock=DockStyle.Fill;
				CommuViewGroupBox.Controls.Add(dispView);
				this.ResumeLayout(true);
			}else{
				rc=childViewMan2.UpdateView();
				if(!rc){
					lastError=childViewMan2.LastError;
					return rc;
				}
				rc=childViewMan.UpdateView();
				if(!rc){
					lastError=childViewMan.LastError;
				}
			}
			return rc;
		}

		/// <summary>
		/// クライアントウィンドウ管理オブジェクトを設定
		/// </summary>
		/// <param name="clientWinMan"></param>
		public void SetClientWindowManager(ClientWindowManager clientWinMan){
			this.clientWinMan=clientWinMan;
		}

		private void OnEnter(object sender, System.EventArgs e)
		{
			// ビューマネージャを設定
			this.clientWinMan.ActiveViewManagerName = viewMan.ViewManagerName;
		}

		/// <summary>
		/// Focus on the check box makes this view's manager the active one in the client window.
		/// </summary>
		private void OnCheckBoxEnter(object sender, System.EventArgs e){

			// ビューマネージャを設定
			this.clientWinMan.ActiveViewManagerName = viewMan.ViewManagerName;
		}

		private void OnSplitContainer1Pnel1Resize(object sender, System.EventArgs e)
		{
			// The splitter position is saved only after construction, and only while the control
			// is visible.
			if(vdataMan != null && this.Visible && !this.initializingFlg)
			{
				vdataMan.WriteRegistry(this.splitContainer1.Name);
			}

		}

		/// <summary>
		/// Adds a fixed offset: 0x10 becomes 0x690010.
		/// </summary>
		private int GetLastError(int errorCode){
			return errorCode+0x690000;
		}

		private void SetLastError(int errorCode){
			lastError=GetLastError(errorCode);
		}

		public int LastError{
			get{
				return lastError;
			}
		}

		public bool StartActive{
			get{
				return startActive;
			}
		}

		#region IUserControlEx メンバ

		/// <summary>
		/// ビューのサイズを変更
		/// <param name="width">サイズ決定前の横幅</param>
		/// <param name="height">サイズ決定前の高さ</param>
		/// </summary>
		public void UpdateSize(int width, int height)
		{
			// Sets the bounds directly at the origin with the given size.
			this.UpdateBounds(0,0,width,height);
		}

		/// <summary>
		/// タブストップを利用しないようにする
		/// </summary>
		public void DisableTabStop()
		{
			//TabStopプロパティをfalseにする
			this.TabStop = false;
			//Enabledプロパティを変更する
			this.Enabled = false;
			this.Enabled = true;
		}

		/// <summary>
		/// タブストップを利用するようにする
		/// </summary>
		public void EnableTabStop()
		{
			//TabStopプロパティをtrueにする
			this.TabStop = true;
		}

		#endregion

		#region IReleaseObject メンバ

		/// <summary>
		/// オブジェクトの解放を指示
		/// </summary>
		public void ReleaseObject()
		{
			// Each child manager is released only if it implements IReleaseObject.
			if(this.childViewMan is IReleaseObject){
				((IReleaseObject)this.childViewMan).ReleaseObject();
			}
			if(this.childViewMan2 is IReleaseObject){
				((IReleaseObject)this.childViewMan2).ReleaseObject();
			}
		}

		#endregion

		#region IConfirmingMessage メンバ

		/// <summary>
		///確認ダイアログコードを設定
		/// </summary>
		public int ConfirmingMessageCode
		{
			set
			{
				// Read by Start; a nonzero value makes it ask Yes/No before starting.
				this.confirmingMessageCode = value;
			}
		}

		#endregion

		#region ISetToolTip メンバ
		/// <summary>
		/// Only direct children of the group box and the top panel that implement ISetToolTip get
		/// the controller.
		/// </summary>
		public virtual void SetToolTip(ToolTipController toolTipController)
		{
			if(resMan != null){
				ResourceUtil.SetToolTip(toolTipController.SetToolTip, this.Controls, resMan);
			}
			// The child views share the window's controller too (the grid needs one).
			foreach(Control view in new Control[]{CommuViewGroupBox, panel2})
				foreach(Control child in view.Controls)
					if(child is ISetToolTip)
						((ISetToolTip)child).SetToolTip(toolTipController);
		}
		#endregion

		#region Delegate

		/// <summary>
		/// Matches ErrorStopCore so that ErrorStop can pass it to Invoke.
		/// </summary>
		private delegate void ErrorStopDelegate();
		#endregion
	}
}
