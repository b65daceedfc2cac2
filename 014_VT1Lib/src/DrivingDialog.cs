/*
 * Shows a small modal dialog with a Stop button while a remote drive runs, and tells a waiting
 * caller through a ManualResetEvent when driving may go on. The caller sets ParentObject (a
 * RemoteDrivingLogic) and the event, then calls SetStartDrive before showing the form. The next
 * Activated or Shown event then either signals the event at once or, when a registry option
 * enables it, starts a timer that checks whether its own ticks arrive at steady intervals. The
 * dialog ends with OK, Cancel or Abort, and isDialogResultSet tells the Closing handler whether an
 * end has already been chosen.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using MEXE02CommonLib;
using System.Threading;

namespace VT1Lib
{
	/// <summary>
	/// 徐々に前後進ドライビングダイアログクラス
	/// </summary>
	public class DrivingDialog : System.Windows.Forms.Form, IErrorMessageCode, ILastError, IResourceData, IMemoryRelease
	{
		#region "winProc Define"
		/// <summary>
		/// Windows sends this message when the session is ending; WndProc turns it into a cancelled
		/// drive.
		/// </summary>
		const int WM_QUERYENDSESSION = 0x0011;
		#endregion

		#region "Components"
		private System.Windows.Forms.Button button1;
		private System.Windows.Forms.Label label1;
		private System.ComponentModel.Container components = null;

		#endregion

		#region "Value"
		/// <summary>
		/// Holds a value already encoded by GetLastError; only AddResource failures set it.
		/// </summary>
		private	int			lastError;				// 最終エラー情報
		/// <summary>
		/// Becomes true once a close path has chosen a DialogResult, so OnClosing does not send a
		/// second stop; OnActivate resets it to false for each drive.
		/// </summary>
		private	bool		isDialogResultSet;		// ダイアログ終了フラグ
		/// <summary>
		/// Filled by AddResource and applied to the controls in OnLoad, so entries must be added
		/// before the form loads.
		/// </summary>
		private	Hashtable	resourceTable = new Hashtable();	// リソース保存テーブル
		/// <summary>
		/// One-shot switch: OnActivate acts only while it is true and clears it at once.
		/// </summary>
		private	bool		startDrive;				// ドライブ開始フラグ
		/// <summary>
		/// Cast to RemoteDrivingLogic in CancelClose and SendCmdErrorClose; any other type makes
		/// those casts throw.
		/// </summary>
		private	object		parentObj;				// 親オブジェクト
		/// <summary>
		/// Supplied by the caller through SetManualResetEvent; this class only calls Set on it,
		/// when driving may continue.
		/// </summary>
		private	System.Threading.ManualResetEvent	pcStabilityWaitManualEvent;		// 待機・信号受信イベント変数
		private	System.Threading.Timer		pcStabilityWaitTimer;	// 監視タイマ
		/// <summary>
		/// These four defaults stay in effect unless SetViewWaitParameter replaces them; the cycle
		/// and margin are milliseconds, the other two are tick counts.
		/// </summary>
		private	int			pcStabilityCheckTime = 30;			// 監視周期
		private	int			pcStabilityMargin = 2;				// 監視時のマージン
		private	int			pcStabilityOkCount = 3;				// 安定判定回数
		private	int			pcStabilityCountMax = 20;			// 最大待機回数
		private	int			drivingErrorCode;		// エラーコード
		const	int			T1WindowId = 4456448;	// T1用のウインドウID
		private	System.Diagnostics.Stopwatch	stopwatch=new System.Diagnostics.Stopwatch();			// 監視ストップウオッチ変数
		/// <summary>
		/// okCount counts consecutive steady ticks, totalCount counts all ticks, and lastElapsed
		/// and lastElapsedTime hold the previous tick's stopwatch time and interval.
		/// </summary>
		private	int			okCount;				// OK判定カウンタ
		private	int			totalCount;				// 監視合計カウンタ
		private	long		lastElapsed;			// 前回経過時間
		private	long		lastElapsedTime;		// 今回経過時間
		#endregion

		#region "Public/Protected Method"
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public DrivingDialog()
		{
			//
			// デザイナ サポートに必要です。
			//
			InitializeComponent();
			
			//
			// コンストラクタの追加部分
			//
			
			// 監視タイマ生成
			pcStabilityWaitTimer = new System.Threading.Timer(new System.Threading.TimerCallback(ViewWaitTimeUp), null, Timeout.Infinite, Timeout.Infinite);
		}
		/// <summary>
		/// リソースの破棄を行います。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows フォーム デザイナで生成されたコード
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。
		/// </summary>
		private void InitializeComponent()
		{
			this.button1 = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// button1
			// 
			this.button1.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.button1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.button1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.button1.Location = new System.Drawing.Point(58, 51);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(132, 38);
			this.button1.TabIndex = 1;
			this.button1.Text = "Stop";
			this.button1.Click += new System.EventHandler(this.OnStopClick);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.label1.Location = new System.Drawing.Point(20, 20);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(35, 13);
			this.label1.TabIndex = 0;
			this.label1.Text = "label1";
			// 
			// DrivingDialog
			// 
			this.CancelButton = this.button1;
			this.ClientSize = new System.Drawing.Size(242, 102);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.label1);
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DrivingDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "DrivingDialog";
			this.Activated += new System.EventHandler(this.OnActivate);
			// Mono raises no Activated for a dialog when no window manager runs; OnActivate acts once per SetStartDrive.
			this.Shown += new System.EventHandler(this.OnActivate);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.OnClosing);
			this.Load += new System.EventHandler(this.OnLoad);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		/// <summary>
		/// エラーメッセージコードを設定する
		/// </summary>
		public int ErrorMessageCode
		{
			// Stored raw and encoded by GetLastError only when the stability wait times out.
			set
			{
				drivingErrorCode = value;
			}
		}
		/// <summary>
		/// 最終エラー情報を取得する
		/// </summary>
		public int			LastError
		{
			// Reads 0 until an AddResource failure stores an encoded code.
			get
			{
				return lastError;
			}
		}
		/// <summary>
		/// リソースをテーブルに追加する
		/// </summary>
		/// <param name="keyName">キー名称</param>
		/// <param name="resource">リソース</param>
		/// <returns>True 成功/False  失敗</returns>
		public bool AddResource(string keyName,object resource)
		{
			// 引数の確認
			if (keyName.Equals("") || resource == null)
			{
				// "DrivingDialogでエラー。
				// AddResource(keyName或いはresourceがNULL。"
				SetLastError(896);
				
				return false;
			}

			// キーが登録済みの場合
			if (resourceTable.ContainsKey(keyName))
			{
				// "DrivingDialogでエラー。
				// AddResource(keyNameが登録済み。"
				SetLastError(302);
				
				// A duplicate key is refused, and the first resource stored under that key is
				// kept.
				return false;
			}
		
			// リソースをテーブルに追加
			resourceTable.Add(keyName, resource);

			return true;
		}

		/// <summary>
		/// ビュー監視のタイムアップ
		/// </summary>
		private void ViewWaitTimeUp(Object obj)
		{
			// 今回経過時間
			long elapsed = stopwatch.ElapsedMilliseconds;
			// 今回経過時間
			long elapsedDiff = elapsed - lastElapsed;

			// マージンを超えてないか
			if (Math.Abs(elapsedDiff - lastElapsedTime) < pcStabilityMargin)
			{
				// OK回数増加
				okCount++;
			}
			else
			{
				// マージンを超えた場合、OK回数初期化
				okCount = 0;
			}

			// OK回数が連続した場合
			if (okCount == pcStabilityOkCount)
			{
				// タイマ停止
				pcStabilityWaitTimer.Change(Timeout.Infinite, Timeout.Infinite);
				// ダイアログ終了結果が未設定の場合
				if(DialogResult == DialogResult.None)
				{
					// コマンド完了通知(正常)
					pcStabilityWaitManualEvent.Set();
				}
			}

			// PC状態監視回数インクリメント
			totalCount ++;

			// 状態監視回数がMax回数を超えた場合
			if(totalCount == pcStabilityCountMax)
			{
				// Time-out path: after pcStabilityCountMax ticks without enough steady ones, the
				// error is reported and ErrorClose is posted to the form's thread through
				// BeginInvoke, because this callback runs on a timer thread.
				pcStabilityWaitTimer.Change(Timeout.Infinite, Timeout.Infinite);
				// エラーメッセージ送信
				MEXE02CommonLib.ErrorMessageManager.GetErrorMessageManager().SetError
                    (GetLastError(this.drivingErrorCode), MessageBoxButtons.OK);
				// 異常終了
				BeginInvoke(new MethodInvoker(ErrorClose));
			}

			// 経過時間保存
			lastElapsed = elapsed;	
			// The interval just measured becomes the reference for the next tick. Example with
			// cycle 30 and margin 2: ticks at 30, 61 and 91 ms give intervals 31 and 30, and since
			// |30-31| = 1 < 2 the tick counts as steady.
			lastElapsedTime = elapsedDiff;	
		}
		/// <summary>
		/// 異常終了処理
		/// </summary>
		public void ErrorClose()
		{
			// タイマ停止
			pcStabilityWaitTimer.Change(Timeout.Infinite, Timeout.Infinite);
			
			// The flag is set before DialogResult because assigning DialogResult closes the modal
			// form, and OnClosing would otherwise call CancelClose and send a remote stop.
			isDialogResultSet = true;
			
			// ドライビングを中断
			DialogResult = DialogResult.Abort;
		}

		/// <summary>
		/// リモートコマンドによる異常終了処理
		/// </summary>
		public void SendCmdErrorClose()
		{
			// タイマ停止
			pcStabilityWaitTimer.Change(Timeout.Infinite, Timeout.Infinite);

			// 親へ異常終了を通知
			((RemoteDrivingLogic)this.parentObj).SendRemoteStopNoChkError();
			
			// Unlike CancelClose, the parent is told with SendRemoteStopNoChkError, and the result
			// is Abort rather than Cancel.
			isDialogResultSet = true;
			
			// ドライビングを中断
			DialogResult = DialogResult.Abort;
		}

		/// <summary>
		/// ダイアログクローズ中の処理
		/// </summary>
		private void OnClosing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// A close with no result chosen, such as from the title bar, is handled as a user
			// cancel, which also stops the remote drive.
			if (!isDialogResultSet)
			{
				CancelClose();
			}
		}

		/// <summary>
		/// Stopボタンクリック
		/// </summary>
		private void OnStopClick(object sender, System.EventArgs e)
		{
			// The stop is sent through CancelClose, which marks the result as set before the form
			// closes.
			CancelClose();
		}

		/// <summary>
		/// ストップボタンの無効化
		/// </summary>
		public void SetStopDisable()
		{
			// Only the button is disabled; a close from the title bar still reaches CancelClose
			// through OnClosing.
			button1.Enabled = false;
		}

		/// <summary>
		/// ダイアログ閉じて成功終了
		/// </summary>
		public void SuccessClose()
		{	
			// ダイアログ終了フラグを成功にセット
			isDialogResultSet = true;
			
			// ダイアログ終了結果に成功を設定する。
			DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// ダイアログ閉じてキャンセル終了
		/// </summary>
		public void CancelClose()
		{
			// タイマ停止
			pcStabilityWaitTimer.Change(Timeout.Infinite, Timeout.Infinite);

			// ドライビングDLLのStopを実行する
			((RemoteDrivingLogic)(this.parentObj)).SendRemoteStop();
			
			// ダイアログ終了フラグをキャンセルにセット
			isDialogResultSet = true;
			
			// ダイアログ終了結果にキャンセルを設定する
			DialogResult = DialogResult.Cancel;
		}

		/// <summary>
		/// ダイアログ初期化
		/// </summary>
		private void OnLoad(object sender, System.EventArgs e)
		{
			// リソースをセット
			IEnumerator ie = Controls.GetEnumerator();	// ダイアログに含まれるコントロール取得

			// Applies the resources registered with AddResource to the dialog's controls.
			ResourceUtil.ResourceSet(this, ie, resourceTable);
		}

		/// <summary>
		/// 待機・信号送信イベントを設定する
		/// </summary>
		/// <param name="manualEvent">待機・信号送信イベント</param>
		public void SetManualResetEvent(System.Threading.ManualResetEvent manualEvent)
		{
			// Must be set before activation, because both OnActivate paths can call Set on it.
			pcStabilityWaitManualEvent = manualEvent;
		}

		/// <summary>
		/// PC状態監視モードの設定を行う
		/// </summary>
		/// <param name="cycle">状態監視周期(msec)</param>
		/// <param name="cnt">安定判定回数</param>
		/// <param name="margin">監視時のマージン時間</param>
		/// <param name="maxcnt">最大待機回数</param>
		/// <returns>True 成功/False  失敗</returns>
		public bool SetViewWaitParameter(int cycle, int cnt, int margin, int maxcnt)
		{
			// 監視周期を設定する
			pcStabilityCheckTime = cycle;
			
			// 安定判定回数を設定する
			pcStabilityOkCount = cnt;
			
			// マージン時間を設定する
			pcStabilityMargin = margin;
			
			// 最大待機回数を設定する
			pcStabilityCountMax = maxcnt;
			// Always returns true; no value is range-checked.
			return true;
		}

		/// <summary>
		/// ダイアログフォーカスを取得したときに動作を開始する
		/// </summary>
		private void OnActivate(object sender, System.EventArgs e)
		{	
			// ドライブ開始フラグがFALSEの場合
			if (!startDrive)
			{
				// 終了
				return;
			}
		
			// ドライブ開始フラグをFALSEに設定
			startDrive = false;
			// isDialogResultFLGをFALSEに設定
			isDialogResultSet = false;
   
			// PC状態監視モードの場合
			if (IsPcStabikityCheck)
			{
				// 監視変数初期化
				okCount = 0;
				// Counters restart for every drive, so a new drive is never judged by an earlier
				// one's ticks.
				totalCount = 0;
				lastElapsed = 0;
				lastElapsed = pcStabilityCheckTime;

				// The stopwatch restarts from zero, so the first tick's elapsed time is close to
				// one cycle.
				stopwatch.Reset();
				
				// 監視タイマプロパティ設定
				pcStabilityWaitTimer.Change(pcStabilityCheckTime, pcStabilityCheckTime);
				// 経過時間カウンタスタート
				stopwatch.Start();
			}
			else
			{
				// 通信コマンド待ち
				// 成功通知
				pcStabilityWaitManualEvent.Set();
			}
		}

		/// <summary>
		/// ドライブ開始フラグをセットする
		/// </summary>
		public void SetStartDrive()
		{
			// Arms the next Activated or Shown event to start the wait; later activations do
			// nothing until this is called again.
			startDrive = true;
		}

		/// <summary>
		/// 親オブジェクトプロパティ設定
		/// </summary>
		public object ParentObject
		{
			set
			{
				this.parentObj = value;
			}
		}
		#endregion

		#region "private method"
		/// <summary>
		/// 状態監視モードの有無を取得する
		/// </summary>
		private bool IsPcStabikityCheck
		{
			// Reads ComOption/PcStabilityCheckEnable; bool.Parse accepts "true" or "false" in any
			// case, and a missing or unparsable value gives false.
			get{
				bool iswait = false;
				try
				{
					// PC状態監視モードの有無取得
					string waitMode = RegistryManager.GetRegistryManager().GetRegistryValue("ComOption", "PcStabilityCheckEnable");

					if (waitMode != null)
					{
						// "有効、無効、に合わせて設定
                        iswait = bool.Parse(waitMode);
					}
				}
				catch
				{}
				// Any exception from the registry read or the parse is swallowed, so the check is
				// simply off.
				return iswait;
			}
		}
		/// <summary>
		/// 最終エラー情報を変換する
		/// </summary>
		/// <param name="errorCode">エラーコード</param>
		/// <returns>変換後のエラーコード</returns>
		private int GetLastError(int errorCode)
		{
			// タイプ(0x18000000) + ウインドウID(0x440000) + エラーコード
			return (errorCode + 402653184 + T1WindowId );
		}

		/// <summary>
		/// 最終エラー情報を設定する
		/// </summary>
		/// <param name="errorCode">エラーコード</param>
		private void SetLastError(int	errorCode)
		{
			// 最終エラー情報に、エラーコードを設定する
			lastError = GetLastError(errorCode);
		}
		#endregion

		#region "Virtual Method"
		/// <summary>
		/// winProc
		/// システム終了時の処理（通常ドライブは3桁表示無しなので通常処理）
		/// </summary>
		protected override void WndProc(ref Message m)
		{
			// 受信メッセージがシステム終了の場合
			if (m.Msg == WM_QUERYENDSESSION)
			{		
				// システム終了中フラグをONにする
				ErrorMessageManager.GetErrorMessageManager().SystemShutDownSet();
			
				// ドライブ中のダイアログを終了させる
				this.CancelClose();

				// システム終了ブロックをさける
				m.Result = (IntPtr)1;
			}
			// The message still goes to the default handler after the drive is cancelled.
			base.WndProc(ref m);
		}
		#endregion

		#region "IMemoryRelease ﾒﾝﾊﾞ"
		/// <summary>
		/// リソース解放
		/// 
		/// 以下を必要に応じてリソースを解放する処理を記述すること。
		/// ・クラスで利用する独自オブジェクト
		/// ・クラスで利用するﾌｫｰﾑ
		/// ・クラスで利用するｺﾝﾄﾛｰﾙ
		/// ・クラスで利用する外部ｸﾗｽ
		/// ・クラスで利用するｺﾝﾎﾟｰﾈﾝﾄ
		/// 他
		/// </summary>
		public virtual void MemoryRelease() 
		{
			// メモリ解放
			MemoryRelease memoryRelease = new MemoryRelease();
			// Releasing is handed to the shared MemRelease helper with this form; nothing else is
			// freed here.
			memoryRelease.MemRelease(this);
		}

		#endregion
	
	}
}
