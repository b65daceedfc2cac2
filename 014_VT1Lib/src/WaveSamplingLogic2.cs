using System.Windows.Forms;
using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
	/// <summary>
	/// WaveSamplingLogic2 の概要の説明です。
	/// </summary>
	public class WaveSamplingLogic2 : WaveSamplingLogic
	{
		/// <summary>
		/// WaveSampling 1st source command
		/// </summary>
		protected const string WAVESOURCE1ST	= "WaveSource1st";
		/// <summary>
		/// WaveSampling 2nd source command
		/// </summary>
		protected const string WAVESOURCE2ND	= "WaveSource2nd";
		/// <summary>
		/// WaveSampling 3rd source command
		/// </summary>
		protected const string WAVESOURCE3RD	= "WaveSource3rd";
		/// <summary>
		/// WaveSampling 4th source command
		/// </summary>
		protected const string WAVESOURCE4TH	= "WaveSource4th";
		/// <summary>
		/// Pre Wave trigger command
		/// </summary>
		protected const string WAVETRIGGERPRE	= "WaveTriggerPre";
		/// <summary>
		/// Wave trigger command
		/// </summary>
		protected const string WAVETRIGGERGO	= "WaveTriggerGo";

		/// <summary>
		/// WaveSamplingLogic2 constructor
		/// </summary>
		/// <param name="protMan">IProtocolManager instance</param>
		/// <param name="timer">Polling timer (msec)</param>
		public WaveSamplingLogic2(IProtocolManager protMan, int timer) : base (protMan, timer)
		{
		}

		/// <summary>
		/// サンプリング処理を実行。
		/// 	1.Sampling開始コマンドを送信。
		///		2.ポーリング開始。１の送信に失敗、またはポーリング関数の引数不正に失敗したとき終了。
		///		3.完了(ユーザキャンセル含む)待ち。
		///		4.呼出し元に戻る前にポーリングを停止する。
		/// </summary>
		/// <returns>成功したとき <c>true</c></returns>
		public override bool Sampling()
		{
			// State moves PRE, then IN once polling is registered, then back to INIT; the polling
			// callback ignores responses while the state is INIT.
			processState = PROCESS_PRE;		// 処理状態
			lastError = 0;		// 最終エラーコード
			
			//sampling start
			lastError = protMan.Write(WAVESOURCE1ST);
			// Each of the six writes must succeed before the next is sent; the first failure
			// resets the state to INIT and returns with lastError holding the write's error code.
			if(	lastError != 0 )
			{
				processState = PROCESS_INIT;		// 処理状態
				return false;
			}
			
			//sampling start
			lastError = protMan.Write(WAVESOURCE2ND);
			if(	lastError != 0 )
			{
				processState = PROCESS_INIT;		// 処理状態
				return false;
			}
			
			//sampling start
			lastError = protMan.Write(WAVESOURCE3RD);
			if(	lastError != 0 )
			{
				processState = PROCESS_INIT;		// 処理状態
				return false;
			}
			
			//sampling start
			lastError = protMan.Write(WAVESOURCE4TH);
			if(	lastError != 0 )
			{
				processState = PROCESS_INIT;		// 処理状態
				return false;
			}
			
			//sampling start
			lastError = protMan.Write(WAVETRIGGERPRE);
			if(	lastError != 0 )
			{
				processState = PROCESS_INIT;		// 処理状態
				return false;
			}
			
			//sampling start
			lastError = protMan.Write(WAVETRIGGERGO);
			if(	lastError != 0 )
			{
				processState = PROCESS_INIT;		// 処理状態
				return false;
			}
			
			//polling start
			manualEvent.Reset();
			// The event is reset before polling is registered so that a response arriving at once
			// can still set it and is not lost.
			CommandRequestResponseHandler crrHandle = new CommandRequestResponseHandler(
				this.OnPollingMultiResponse);

			// A null result means polling could not be registered, so the error comes from the
			// protocol manager rather than from a write.
			sendDataIdItem = protMan.AdvancedPollingMulti(cmdKeys, crrHandle);
			if(	sendDataIdItem == null )
			{
				lastError = protMan.LastError;
				processState = PROCESS_INIT;		// 処理状態
				return false;
			}
			
			// cancelEvent is set only after polling is running; a cancel issued during the PRE
			// state waits on this event before it deletes the polling.
			processState = PROCESS_IN;		// 処理状態
			cancelEvent.Set();
			
			// This blocks until the polling callback or a cancel sets manualEvent; there is no
			// timeout here.
			manualEvent.WaitOne();
			
			// INIT is set before polling is deleted so that any late response is dropped by the
			// callback.
			processState = PROCESS_INIT;		// 処理状態

			//polling stop
			if(	sendDataIdItem != null )
			{
				protMan.DeleteSendData(sendDataIdItem);
			}

			// lastError may have been set by the callback from a nonzero polling result, so a
			// finished wait can still report failure.
			if (lastError != 0)
			{
				return false;
			}
			else
			{
				return true;
			}
		}


		/// <summary>
		/// ポーリング応答時、監視条件をチェックして条件一致時処理を終了する
		/// </summary>
		/// <param name="result">0:正常、0以外:エラーコード</param>
		protected override void OnPollingMultiResponse(int result)
		{
			// A response that arrives after the wait has ended is discarded so that it cannot
			// overwrite lastError or set the event again.
			if( processState == PROCESS_INIT )
			{
				// 終了要求後、ポーリング応答のイベントが来た場合。取消処理。
				return;
			}

			//エラー時
			if (result != 0)
			{
				// An error ends the wait, but the stop condition below is still read on the same
				// response.
				lastError = result;

				// 終了する。
				manualEvent.Set();
			}

			//サンプリング停止条件中:0
			if (protMan.GetCommandData(WAVECONTCONTINUE).ResOpt == 0)
			{	// 条件が成立したのでポーリングを終了する
				manualEvent.Set();
			}
		}

		/// <summary>
		/// ドキュメントエラーコードからライブラリの最終エラーへ変換します。
		/// </summary>
		/// <param name="errorCode">ドキュメントのエラーコード</param>
		private int GetLastError(int errorCode)
		{
			// The library error code is the document code plus the CmdList ID plus this class's
			// access point offset.
			return errorCode + (int)ErrorMessageManager.ID.CmdList + (int)ErrorMessageManager.AccessPoint.WaveSamplingLogic2;
		}

		/// <summary>
		/// ドキュメントエラーコードからライブラリの最終エラーへ変換して格納する。
		/// </summary>
		/// <param name="errorCode">ドキュメントのエラーコード</param>
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
