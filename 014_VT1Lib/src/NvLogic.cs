/*
 * Runs non-volatile memory read, write and initialize sequences through the protocol manager while
 * a modal progress dialog blocks the caller. AddRangeCmdkey, called during parsing, fills three
 * tables that map a range number to an array of command keys. ReadNv, WriteNv and InitializeNv
 * choose an array, reset the sequence fields and call TransferNv, which starts NVstatus polling
 * and shows the dialog. Each poll response runs OnAdvancedPolingMultiResponse, which alternates
 * between sending the next key through NVWriteMulti and watching NVstatus until that step ends,
 * then advances the dialog. The dialog must be supplied through AddLogic before any sequence runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// 指令のNVアクセスを管理するクラスです。
	/// </summary>
	public class NvLogic : DataCommunicationLogic, ICancelLogic
	{
		protected delegate void SetLogic(object o);

		#region メンバー

		protected const string STATUS				= "Status";
		protected const string NVSTATUS				= "NVstatus";

		protected const string READNVAPPLICATIONDATA	= "ReadNVApplicationData";
		protected const string READNVSYSTEMDATA			= "ReadNVSystemData";
		protected const string READNVDRIVEDATA  		= "ReadNVDriveData";
		protected const string READNVGAINDATA			= "ReadNVGainData";

		protected const string WRITENVAPPLICATIONDATA	= "WriteNVApplicationData";
		protected const string WRITENVSYSTEMDATA		= "WriteNVSystemData";
		protected const string WRITENVDRIVEDATA			= "WriteNVDriveData";
		protected const string WRITENVGAINDATA			= "WriteNVGainData";

		protected const string CLEARNVAPPLICATIONDATA	= "ClearNVApplicationData";
		protected const string CLEARNVSYSTEMDATA		= "ClearNVSystemData";
		protected const string CLEARNVDRIVEDATA			= "ClearNVDriveData";

		/// <summary>
		/// The number of polls that may miss the expected status before the NV busy state is seen;
		/// after that the step is treated as finished.
		/// </summary>
		protected const int checkCountMax = 3;

		protected int checkCount			= 0;	// チェック回数
		/// <summary>
		/// The NVstatus value being waited for: 1 until the busy state is seen, then 0.
		/// </summary>
		protected int checkStatus			= 0;	// チェックを行うステータスの数値
		/// <summary>
		/// Selects the handler phase: false means the next key is sent on the next poll, true means
		/// NVstatus is being watched for the current key.
		/// </summary>
		protected bool isCmdWrite			= false;// コマンドを書き込む状態か？
		protected bool NVBusyFlg			= false;// NV開始のステータス判定
		protected string[] cmdKeyList		= null;	// コマンドキーのリストを作る
		protected IEnumerator enumCmdList	= null;	// 要素数を数える
		/// <summary>
		/// The index of the key currently being processed; NvLogicEx starts it at -1.
		/// </summary>
		protected int cmdListCnt			= 0;	// コマンドキーの要素数を数える
		protected SendDataIdItem sendDataIdItemPolling = null;	// ポーリングコマンドを管理
		protected DialogResult retDialogResult = DialogResult.None;	// ダイアログ結果を格納する
		protected bool shutdownStatus = false;	// シャットダウンのステータス判定
		protected LoginLogoutLogic loginLgc = null;		// ログイン、ログアウト機能
		// 初期化指令用
		protected Hashtable initRangeCmdkeyTable	= new Hashtable();
		// 読み込み指令用
		protected Hashtable readRangeCmdkeyTable	= new Hashtable();
		// 書き込み指令用
		protected Hashtable writeRangeCmdkeyTable	= new Hashtable();
		/// <summary>
		/// Holds every NVWriteMulti send item of a run so TransferNv can delete them after the
		/// dialog closes.
		/// </summary>
		protected ArrayList sendDataIdItemWriteMulti = new ArrayList();	// マルチライトの送信管理オブジェクト

		#endregion メンバー

		#region 初期化

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="protocolMan">プロトコルマネージャを指定する</param>
		public NvLogic(IProtocolManager protocolMan)
		{
			this.protocolMan	= protocolMan;
		}

		/// <summary>
		/// 機能生成後に呼ばれます
		/// </summary>
		/// <param name="key">キー</param>
		/// <param name="o">任意のオブジェクト（設定する側がキャストを行う）</param>
		/// <returns>結果</returns>
		public override bool AddLogic(string key, object o)
		{
			// Only these two keys are accepted. The dialog must not be null, while a null
			// LoginLogoutLogic is stored and later skipped. Any other key fails with 832
			// (0x18680340).
			if (key == "NvProgressDialog")
			{
				if (o == null)
				{
					SetLastError(832);
					return false;
				}
				progressDlg = (ProgressDialog)o;
				return true;
			}
			if (key == "LoginLogoutLogic")
			{
				loginLgc = (LoginLogoutLogic)o;
				return true;
			}
			SetLastError(832);
			return false;
		}

		/// <summary>
		/// 各種ロジックの設定がセットされているかのチェック
		/// </summary>
		/// <returns>true:チェックOK</returns>
		public override bool CheckSetLogic()
		{
			bool ret = true;
			// Only the dialog is required, so CheckSetLogic succeeds without a LoginLogoutLogic.
			if (progressDlg == null)
			{
				SetLastError(836);
				ret = false;
			}
			return ret;
		}

		#endregion 初期化

		#region バッファ制御
		/// <summary>
		/// キャンセルされたときの処理を行います。
		/// </summary>      
		public virtual void Cancel()
		{
			// A result already set on the dialog is not overwritten, and a hidden dialog is left
			// alone.
			if (	   progressDlg.Visible					// 表示中で結果未設定の場合は閉じる
					&& progressDlg.DialogResult == DialogResult.None)
			{
				progressDlg.DialogResult = DialogResult.Cancel;
			}
		}

		#endregion バッファ制御

		#region インターフェース

		/// <summary>
		/// 送信データを削除する
		/// </summary>		
		public virtual void ShutDownClearSendData()
		{
			// リセットステータスまでポーリングを送るので転送をクリア
			protocolMan.ClearSendData();
			
			// ログアウトする
			if (loginLgc != null)
			{
				// The current lastError is handed to Logout.
				loginLgc.Logout(lastError);
			}
		}

		/// <summary>
		/// 終了時の処理
		/// </summary>
		public virtual void CancelProcess()
		{
			// 特に何もしない
		}

		/// <summary>
		/// シャットダウン終了の処理
		/// </summary>
		public virtual void ShutDownCancelProcess()
		{
			// 特に何もしない
		}

		/// <summary>
		/// 範囲指定をして読み込む対象のコマンドを追加する
		/// </summary>
		/// <param name="type">処理方法の種類</param>
		/// <param name="range">範囲</param>
		/// <param name="cmdkey">コマンドキー</param>
		/// <returns>正常に登録できた場合には true を返します。</returns>
		public virtual bool AddRangeCmdkey(string type, int range, string[] cmdkey)
		{
			if (cmdkey == null)
			{
				SetLastError(834);
				return false;
			}

			Hashtable tmpTable;

			// These strings are the "type" values the parser reads from rangeinfo elements. Any
			// other value, including null, fails with 834.
			if (type == "Initialize")
			{
				tmpTable = initRangeCmdkeyTable;
			}
			else if (type == "Write")
			{
				tmpTable = writeRangeCmdkeyTable;
			}
			else if (type == "Read")
			{
				tmpTable = readRangeCmdkeyTable;
			}
			else
			{
				SetLastError(834);
				return false;
			}

			// The first registration for a range is kept, and a duplicate fails with 302
			// (0x1868012E).
			if (tmpTable.ContainsKey(range))
			{
				// 既に書き込まれている場合は抜ける
				SetLastError(302);
				return false;
			}
			// 書き込み
			tmpTable.Add(range, cmdkey);

			return true;
		}

		/// <summary>
		/// リブート要求の確認を行う
		/// </summary>
		/// <param name="isRebootCheck">リブート要求のステータス</param>
		/// <returns>正常に処理が行われた場合は True を返す</returns>
		public virtual bool CheckReboot(out bool isRebootCheck)
		{
			// リブート要求を初期化する
			isRebootCheck = false;
			
			// リブート要求のチェックを行う
			int ret = protocolMan.Write(STATUS);
			
			// A nonzero result from writing STATUS is stored unchanged. On success, bit 0 of
			// ResData0 decides the flag: for example 0x0003 sets it and 0x0002 does not.
			if (ret != 0)
			{
				// エラー番号を渡して終了する
				lastError = ret;
				return false;
			}

			// リブート要求のビットをチェックする
			if ((protocolMan.GetCommandData(STATUS).ResData0 & 0x0001) != 0)
			{
				// リブート要求に切り替わっていれば trueにする
				isRebootCheck = true;
			}
			return true;
		}
		
		/// <summary>
		///  NVの書き込みと読み込み時にコールされる
		/// </summary>
		/// <param name="result">結果</param>
		public virtual void OnAdvancedPolingMultiResponse(int result)
		{
			// A failed poll stops the run by recording the code and discontinuing the dialog, so
			// the calling ReadNv, WriteNv or InitializeNv returns false.
			if (result != 0)
			{
				lastError = result;
				progressDlg.Discontinu();
				return;
			}

			try
			{
				// Send phase: the key at cmdListCnt is sent alone, and the watch fields are reset
				// so the next polls wait for that key's busy-then-idle cycle.
				if (!isCmdWrite)
				{
					// コマンドキーを最後まで送ったら抜ける
					if (cmdListCnt >= cmdKeyList.Length)
					{
						return;
					}
					// NVアクセスを書き込んだことをチェック
					string[] cmdKeys = { cmdKeyList[cmdListCnt] };
					SendDataIdItem sendData =  protocolMan.NVWriteMulti(cmdKeys, new CommandRequestResponseHandler(OnWriteMultiResponse));
					// The item is kept so TransferNv can delete it after the dialog closes.
					sendDataIdItemWriteMulti.Add(sendData); // 例外時削除用
					isCmdWrite	   = true;		// コマンドを書き込んだステータスにする
					checkCount	   = 0;			// リトライ回数
					checkStatus	   = 1;			// チェックのステータス(Notやシステムエラー検出に使用)
					NVBusyFlg	   = false;		// 初期状態にして開始を待つようにする
				}
				else
				{
					bool isSeqEnd = false;
					// Watch phase example: the first poll showing 1 sets NVBusyFlg and switches
					// checkStatus to 0, and a later poll showing 0 ends the step. If 1 is not seen
					// within 3 polls, the step also ends. After busy is seen, nonzero values keep
					// waiting with no count.
					ICommandData tmpCommandData = protocolMan.GetCommandData(NVSTATUS);

					// NVのステータス切り替え待ち
					if (tmpCommandData.ResData == checkStatus)
					{
						// Not or ?を検出した場合は完了
						if (tmpCommandData.ResData == 0)
						{
							isSeqEnd = true;
						}
						// NV処理開始を検出した場合
						if (!NVBusyFlg)
						{
							NVBusyFlg = true;	// 1回スルーされたのを確認したので Trueにする
							checkStatus = 0;	// 値が Not or ?を検出できる状態にする
						}
					}
					else if (!NVBusyFlg)	// 結果が1以外　かつ　NVBusyFlgがFalseの場合
					{
						checkCount++;
						if (checkCount >= checkCountMax)
						{
							isSeqEnd = true;
						}
					}

					// N.Oter か 　システムエラー　が来たら抜ける
					if (isSeqEnd)
					{
						isCmdWrite  = false;		// 1個前のコマンドを待つステータスにする
						// 一個目のコマンドの場合はイレギュラーな処理なのでパスする
						if (cmdListCnt >= 0)
						{
							// Skipped when cmdListCnt is -1, the start value NvLogicEx uses when
							// it begins in the watch phase, so that first wait is not counted as a
							// progress step.
							progressDlg.Continue();
						}
						// Moving to the next index makes the next poll send the following key.
						cmdListCnt++;
					}
				}
			}
			catch (Exception ex)
			{
				// Exceptions are only written to debug output, and the poll handler returns
				// normally.
				System.Diagnostics.Debug.WriteLine(ex.Message, ex.StackTrace);
			}
		}

		/// <summary>
		///  マルチライト終了時に呼ばれる
		/// </summary>
		/// <param name="result">結果</param>
		public virtual void OnWriteMultiResponse(int result)
		{
			// Only a failure matters here; completion of the step is detected by the NVstatus
			// polling instead.
			if (result != 0)
			{
				lastError = result;
				progressDlg.Discontinu();
				return;
			}
		}

		/// <summary>
		///  NVの読み込み
		/// </summary>
		/// <param name="range">範囲</param>
		public virtual bool ReadNv(int range)
		{
			// Every field the poll handler reads is set before TransferNv, because responses start
			// arriving as soon as polling begins.
			lastError = 0;

			// コマンドキーのリストを作る
			cmdKeyList = (string[])readRangeCmdkeyTable[range];
			// プログレスバーの初期化
			progressDlg.DialogResult = DialogResult.None;
			// 要素数を数える変数を初期化
			cmdListCnt = 0;
			// コマンドの要素数を数える
			enumCmdList = cmdKeyList.GetEnumerator();
			// NVの書き込み系のコマンドは false
			isCmdWrite	 = false;	 
			// プログレスバーの最大値を設定
			progressDlg.SetMaxCount(cmdKeyList.Length);
			// プログレスバーにメッセージを設定
			progressDlg.SetResource((Hashtable)resourceTable["Read"]);
			// 読み込みを実行する
			TransferNv();
			// TransferNv returns only after the dialog closes, so lastError now holds whatever the
			// callbacks recorded during the run.
			if (lastError != 0)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		///  NVの書き込み
		/// </summary>
		/// <param name="range">範囲</param>
		public virtual bool WriteNv(int range)
		{
			// Same sequence as ReadNv, but it uses the "Write" table and resource entry.
			lastError = 0;
			
			// プログレスバーの初期化
			progressDlg.DialogResult = DialogResult.None;

			// コマンドキーのリストを作る
			cmdKeyList = (string[])writeRangeCmdkeyTable[range];
			// 要素数を数える変数を初期化
			cmdListCnt = 0;
			// コマンドの要素数を数える
			enumCmdList = cmdKeyList.GetEnumerator();
			// NVの書き込み系のコマンドは False
			isCmdWrite	 = false;	 
			// プログレスバーの最大値を設定
			progressDlg.SetMaxCount(cmdKeyList.Length);
			// プログレスバーにメッセージを設定
			progressDlg.SetResource((Hashtable)resourceTable["Write"]);
			// 書き込みを実行する
			TransferNv();
			if (lastError != 0)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		///  初期化処理
		/// </summary>
		/// <param name="range">範囲</param>
		public virtual bool InitializeNv(int range)
		{
			// Same sequence as ReadNv, but it uses the "Init" table and resource entry.
			lastError = 0;
			
			// プログレスバーの初期化
			progressDlg.DialogResult = DialogResult.None;

			// コマンドキーのリストを作る
			cmdKeyList = (string[])initRangeCmdkeyTable[range];

			// 要素数を数える変数を初期化
			cmdListCnt = 0;
			// コマンドの要素数を数える
			enumCmdList = cmdKeyList.GetEnumerator();
			// NVの書き込み系のコマンドは False
			isCmdWrite	 = false;	 
			// プログレスバーの最大値を設定
			progressDlg.SetMaxCount(cmdKeyList.Length);
			// プログレスバーにメッセージを設定
			progressDlg.SetResource((Hashtable)resourceTable["Init"]);
			// 初期化を実行する
			TransferNv();
			if (lastError != 0)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// ダイアログを表示してNVの指令を送る
		/// </summary>
		protected virtual void TransferNv()			// ダイアログを表示して指令を送る
		{
			// The flag is cleared first so a value from an earlier run is not reported if this run
			// is not a shutdown.
			shutdownStatus = false;

			// NVの状態を獲得するポーリングを作る
			string[] cmdKeys = { NVSTATUS  };
			CommandRequestResponseHandler poRes = new CommandRequestResponseHandler(OnAdvancedPolingMultiResponse);
			// Polling is started before ShowDialog, so every step of the sequence runs inside the
			// poll callbacks while the dialog is modal.
			sendDataIdItemPolling = protocolMan.NvPollingMulti(cmdKeys, poRes);

			progressDlg.ControlBoxDisable();
			// Closing and cancelling from the dialog are disabled, so the dialog closes only
			// through the sequence or Discontinu.
			progressDlg.SetCancelDisable();					// キャンセル禁止
			// プログレスバーを表示して終了を待つ
			retDialogResult = progressDlg.ShowDialog(ErrorMessageManager.GetErrorMessageManager().OwnerWindow);
			// Read after ShowDialog returns, so it reflects how the dialog ended.
			shutdownStatus = progressDlg.ShutDownStatus;

			// ポーリングを終了する
			if (sendDataIdItemWriteMulti.Count != 0)
			{
				// All write sends of the run are deleted and the list is cleared, so the next run
				// starts empty.
				foreach (SendDataIdItem tmpSendDataIdItem in sendDataIdItemWriteMulti)
				{
					protocolMan.DeleteSendData(tmpSendDataIdItem);
				}
				sendDataIdItemWriteMulti.Clear();
			}

			if (sendDataIdItemPolling != null)
			{
				// Deleting the polling item stops further calls to OnAdvancedPolingMultiResponse
				// for this run.
				protocolMan.DeleteSendData(sendDataIdItemPolling);
			}
		}
		
		/// <summary>
		/// ダイアログの戻り値
		/// </summary>
		public virtual DialogResult Result
		{
			get{return retDialogResult;}
		}

		/// <summary>
		/// シャットダウンの起動状態。
		/// T:シャットダウンでの起動、F:通常の起動
		/// </summary>
		public virtual bool ShutDownStatus
		{
			get{return shutdownStatus;}
		}

		#endregion インターフェース

		#region エラー番号

		private int GetLastError(int errorCode)
		{
			// For example, 832 becomes 0x18680340 and 836 becomes 0x18680344.
			return errorCode + 0x18000000 + 0x00680000;
		}
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}

		#endregion エラー番号
	}
}
