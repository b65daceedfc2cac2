/*
 * Owns one serial port shared by a reference count: each OpenPort increments a counter, and
 * ClosePort closes the port only when the count falls to zero. Opening may first run a timing
 * check, in which a periodic timer measures its own tick intervals with a stopwatch. A
 * ManualResetEvent releases the caller once enough steady ticks are seen or the attempt limit is
 * reached. After opening, a one-shot timer can hold the caller for waitTimeAfterOpen ms. The send
 * methods pass through to the Rs232c object and copy its LastError, and the error code table
 * filled during XML parsing is queried by CheckPortError.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Threading;
using MEXE02CommonLib;

namespace PortLib
{
	/// <summary>
	/// ポートマネージャクラス
	/// </summary>
	public class PortManagerImpl : IPortManager, ILastError
	{
		// 通信コンフィグレーション情報
		private Rs232cConfigImpl rs232cConfig;

		// COMポート
		private Rs232c comPort = new Rs232c();

		// 最終エラーコード
		private int lastError;

		// ポートエラー情報テーブル
		// キー：エラーコード　値：エラーメッセージ
		private Hashtable portCodeTbl = new Hashtable();

		// 送信待機用CrossThread制御機能イベント
		private ManualResetEvent portWaitEvent = new ManualResetEvent(false);

		// 送信待機用タイマ機能
		private Timer sendWaitTimer;

		// 通信ポート解放までの時間
		private int waitTimeAfterOpen;

		// ポート解放マネージャ
		private int portOpenManager;

		// PC安定性判定用CrossThread制御機能イベント
		private ManualResetEvent pcStabilityWaitManualEvent = new ManualResetEvent(false);

		// PC安定性判定用タイマ機能
		private Timer pcStabilityWaitTimer;

		// PC安定性判定周期[ms]
		private int pcStabilityCheckTime = 60;

		// PC安定性判定のマージン時間[ms]
		private int pcStabilityMargin = 20;
		
		// PC安定性判定時の合格回数
		private int pcStabilityOkCount = 3;

		// PC安定性判定の最大周期
		private int pcStabilityCountMax = 30;

		// 時間計測用[ms]
		private Stopwatch stopwatch = new Stopwatch();

		// レジストリマネージャ
		private RegistryManager regMan = RegistryManager.GetRegistryManager();

		/// <summary>
		/// PortManagerImplクラスの新しいインスタンスを初期化する。
		/// </summary>
		public PortManagerImpl(Rs232cConfigImpl rs232cConfig, int waitTimeAfterOpen){

			// PC安定性判定設定
			try{
				// 判定周期
				string pcStabilityCheckTimeStr = regMan.GetRegistryValue("ComOption", "PcStabilityCheckTime");
				// A missing registry value keeps its default. A value that int.Parse rejects
				// throws into the empty catch, so it and every setting read after it keep their
				// defaults. pcStabilityCountMax is never read from the registry.
				if(pcStabilityCheckTimeStr != null){
					pcStabilityCheckTime = int.Parse(pcStabilityCheckTimeStr);
				}

				// 合格回数
				string pcStabilityOkCountStr = regMan.GetRegistryValue("ComOption", "PcStabilityOkCount");
				if(pcStabilityOkCountStr != null){
					pcStabilityOkCount = int.Parse(pcStabilityOkCountStr);
				}

				// 判定のマージン時間
				string pcStabilityMarginStr = regMan.GetRegistryValue("ComOption", "PcStabilityMargin");
				if(pcStabilityMarginStr != null){
					pcStabilityMargin = int.Parse(pcStabilityMarginStr);
				}
			}
			catch{
			}

			this.rs232cConfig = rs232cConfig;		// 通信コンフィグレーション情報
			this.waitTimeAfterOpen = waitTimeAfterOpen;

			sendWaitTimer = new Timer(new TimerCallback(SetIntervalOK),null, Timeout.Infinite, Timeout.Infinite);
			pcStabilityWaitTimer = new Timer(new TimerCallback(PcStabilityJudgement), null, Timeout.Infinite, Timeout.Infinite);

			lastError = 0;
		}

		/// <summary>
		///指定された読み込み時間待機タイマ
		/// </summary>
		private void StartIntervalTimer()
		{
			// A period of -1 makes the timer fire once, waitTimeAfterOpen ms from now.
			sendWaitTimer.Change(waitTimeAfterOpen, -1);
		}
		
		/// <summary>
		///指定された読み込み時間経過後の処理
		/// </summary>
		private void SetIntervalOK(object obj)
		{
			portWaitEvent.Set();
		}

		private int okCount;		// 結果OK回数
		private int totalCount;		// 実施回数
		private long lastElapsed;	// 前回の経過時間[ms]
		private long lastElapsedTime; // 前回の経過時間差分

		/// <summary>
		/// PC安定性の判定用タイマ開始
		/// </summary>
		private void StartPcStabilityWaitTimer()
		{
			// 変数の初期化
			okCount = 0;
			totalCount = 0;
			lastElapsed = 0;
			// Seeding with the nominal period lets the first tick be compared with the expected
			// interval rather than with zero.
			lastElapsedTime = pcStabilityCheckTime;

			pcStabilityWaitManualEvent.Reset();
			stopwatch.Reset();	// 計測時間のリセット
			pcStabilityWaitTimer.Change(pcStabilityCheckTime, pcStabilityCheckTime);
			stopwatch.Start();	// 計測スタート
		}

		/// <summary>
		/// PC安定性判定の経過時間判定
		/// </summary>
		private void PcStabilityJudgement(object obj)
		{
			// 繰り返し実行時間の計測
			long currentElapsed = stopwatch.ElapsedMilliseconds;
			long currentElapsedTime = currentElapsed - lastElapsed;		//現在の経過時間差分

			// 予め指定された周期内に収まっているか判定
			if(Math.Abs(currentElapsedTime - lastElapsedTime) < pcStabilityMargin){
				okCount++;
			}
			else{
				// Passes must be consecutive; a single irregular tick starts the count again.
				okCount = 0;
			}

			// 指定回数OKだったとき
			if(okCount == pcStabilityOkCount){
				pcStabilityWaitTimer.Change(Timeout.Infinite, Timeout.Infinite);
				pcStabilityWaitManualEvent.Set();
			}

			// 指定回数OKにならなかったとき
			totalCount++;
			// After 30 ticks without success, error 4533 is recorded and the waiting caller is
			// still released, so OpenPort sees a nonzero lastError.
			if(totalCount == pcStabilityCountMax){
				pcStabilityWaitTimer.Change(Timeout.Infinite, Timeout.Infinite);
				SetLastError(4533);
				pcStabilityWaitManualEvent.Set();
			}

			// 次の処理のための記録
			lastElapsed = currentElapsed;
			lastElapsedTime = currentElapsedTime;
		}

		#region IPortManager メンバ

		/// <summary>
		/// ポートを開く。
		/// </summary>
		/// <returns>
		/// true　：成功
		/// false　：失敗
		/// </returns>
		public bool OpenPort()
		{
			lastError = 0;

			//PC安定性判定
			if(rs232cConfig.IsPcStabikityCheck){
				StartPcStabilityWaitTimer();
				// Blocks the calling thread until PcStabilityJudgement sets the event on a timer
				// thread.
				pcStabilityWaitManualEvent.WaitOne();
				stopwatch.Stop();		// 計測時間の停止

				// 最大周期内に実行できなかった場合、エラー終了
				if(lastError != 0){
					return false;
				}
			}

			// すでに開かれているときはカウントアップのみ
			portOpenManager++;

			if(comPort.IsOpen == true){
				return true;
			}

			// 通信コンフィグレーションを設定する。
			comPort.BaudRate = rs232cConfig.BaudRate;
			comPort.DataBit = rs232cConfig.DataBit;
			comPort.ParityBit = rs232cConfig.ParityBit;
			comPort.Port = rs232cConfig.Port;
			comPort.StopBit = rs232cConfig.StopBit;
			comPort.Dcb = rs232cConfig.DeviceControlBlock;
			comPort.BufferSize = 512;

			// ポートオープン
			if(comPort.Open() == false){
				lastError = comPort.LastError;
				// Undoes the count taken above, because this open did not succeed.
				portOpenManager--;
				return false;
			}

			// 通信開始待ち
			portWaitEvent.Reset();

			if(rs232cConfig.IsPortOpenWait == true){
				// 待機時間を更新する。
				StartIntervalTimer();
			}
			else{
				portWaitEvent.Set();
			}

			// 待機時間の完了を待つ
			portWaitEvent.WaitOne();
			
			return comPort.ClearBufferAll();
		}

		/// <summary>
		/// ポートを閉じる。
		/// </summary>
		/// <returns>
		/// true　：成功
		/// false　：失敗
		/// </returns>
		public bool ClosePort()
		{
			lastError = 0;

			// すでに閉じられているとき
			if(comPort.IsOpen == false){
				portOpenManager = 0;
				return true;
			}

			// もう一度開かれており、閉じられないとき
			if(--portOpenManager > 0){
				return true;
			}

			// ポートを閉じる。
			bool bres = true;
			bres = comPort.ClearBufferAll();
			comPort.Close();
			lastError = comPort.LastError;
			if(lastError != 0){
				bres = false;
			}
			return bres;
		}

		public string PortName
		{
			get{return rs232cConfig.PortName;}
		}

		/// <summary>
		/// ポートデータを送信のみ行う。
		/// </summary>
		/// <param name="command">送信データ</param>
		/// <returns>通信エラー結果</returns>
		public int SendOnly(byte[] command)
		{
			comPort.ReceivedBytes = 1;
			comPort.Write(command);
			lastError = comPort.LastError;
			return lastError;
		}

		/// <summary>
		/// 送受信を行う。
		/// </summary>
		/// <param name="command">送信データ</param>
		/// <param name="respons">受信データ格納領域</param>
		/// <param name="responseTimeout">受信タイムアウト時間</param>
		/// <returns>通信エラー結果</returns>
		public int SendRcv(byte[] command, ref byte[] respons, int responseTimeout)
		{
			// 受信バイト数を設定する。
			comPort.ReceivedBytes = respons.Length;

			// ポートデータを送信する。
			if(comPort.Write(command) == true){

				// ポートデータを受信する。
				comPort.Read(ref respons, responseTimeout);
			}

			// Reading is attempted only when the write succeeds; in either case the port's own
			// LastError is returned.
			lastError = comPort.LastError;
			return lastError;
		}

		/// <summary>
		/// ポートエラーチェック
		/// 1byteのコードで指定する
		/// </summary>
		public bool CheckPortError(int errorCode)
		{
			// Only the low 16 bits are compared; for example, 0x0C010005 gives the key 0x0005.
			if(portCodeTbl.ContainsKey(errorCode & 0xFFFF) == true){
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// ポートエラーチェック
		/// 1byteのコードで指定する
		/// </summary>
		public bool CheckPortError(int errorCode, bool timeoutCheck)
		{
			int codeData = errorCode & 0xFFFF;
			// With timeoutCheck false, CLOSE and TIMEOUT are never reported as port errors, even
			// if they are registered.
			if(timeoutCheck == false){
				if(codeData == (int)PORT_ERROR.CLOSE || 
					codeData == (int)PORT_ERROR.TIMEOUT){
					return false;
				}
			}

			if(portCodeTbl.ContainsKey(errorCode & 0xFFFF) == true){
				return true;
			}
			return false;
		}

		/// <summary>
		/// オープンポート全てのバッファをクリアする。
		/// </summary>
		/// <returns>true:成功/false:失敗</returns>
		public bool ClearBufferAll()
		{
			return comPort.ClearBufferAll();
		}

		/// <summary>
		/// ポートエラーコードをテーブルへ登録する。
		/// </summary>
		/// <param name="key">ポートエラーコード</param>
		/// <param name="o">設定情報</param>
		/// <returns>true:成功/false:失敗</returns>
		public bool AddPortErrCode(int key,object o)
		{
			// A duplicate key is rejected and the existing entry is left unchanged.
			if(portCodeTbl.ContainsKey(key)){
				return false;
			}
			portCodeTbl.Add(key, o);
			return true;
		}

		/// <summary>
		/// ポートが開かれているか返す。
		/// </summary>
		/// <value>
		/// true ポートが開かれている状態
		/// false ポートが閉じられている状態
		/// </value>
		public bool IsOpen
		{
			get {return comPort.IsOpen;}
		}

		/// <summary>
		/// ポートを返す。
		/// </summary>
		/// <value>ポート</value>
		public int Port
		{
			get	{return rs232cConfig.Port;}
		}
		#endregion

		#region ILastError メンバ

		private int GetLastError( int errorCode )
		{
			// Example: 4533 becomes 4533 + 201326592 + 65536 = 201396661.
			return errorCode + 201326592 + 65536;
		}
		private void SetLastError( int errorCode )
		{
			lastError = GetLastError(errorCode);
		}
		public int LastError
		{
			get	{return lastError;}
		}
		#endregion
	}
}
