using System.Collections;
using System.Windows.Forms;
using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
	/// <summary>
	/// WaveSamplingLogic2V2 の概要の説明です。
	/// </summary>
	public class WaveSamplingLogic2V2 : WaveSamplingLogic2, IProtocolVersion, ILastError
	{
		/// <summary>
		/// WaveSampling Start command
		/// </summary>
		protected const string WAVETRIGGERSTART		= "WaveContStart";
		/// <summary>
		/// WaveSampling Time command
		/// </summary>
		protected const string WAVETRIGGERTIME		= "WaveTriggerTime";

		/// <summary>
		/// 通信プロトコルバージョン
		/// </summary>
		protected string protocolVersion = "";

		/// <summary>
		/// WaveSamplingLogic2V2 constructor
		/// </summary>
		/// <param name="protMan">IProtocolManager instance</param>
		/// <param name="timer">Polling timer (msec)</param>
		public WaveSamplingLogic2V2(IProtocolManager protMan, int timer) : base(protMan, timer)
		{
		}

		/// <summary>
		/// 通信プロトコルバージョン
		/// バージョン選択に対応したコマンド処理
		/// </summary>
		public string ProtocolVersion
		{
			get
			{
				return protocolVersion;
			}
			set
			{
				protocolVersion = value;
			}
		}

		/// <summary>
		/// サンプリング処理を実行。
		/// 	1.Sampling開始コマンドを送信。
		///		2.ポーリング開始。１の送信に失敗、またはポーリング関数の引数不正に失敗したとき終了。
		///		3.完了(ユーザキャンセル含む)待ち。
		///		4.ポーリングを停止し、終了時コマンドを送信する。
		/// </summary>
		/// <returns>成功したとき <c>true</c></returns>
		public override bool Sampling() 
		{
			// Only the exact string "V1" selects the older multi-command sequence; any other
			// value, including the empty default, runs the V2 path.
			if(protocolVersion == "V1")
			{
				// V1
				return base.Sampling();
			}
			
			// V2
			processState = PROCESS_PRE;		// 処理状態
			lastError = 0;		// 最終エラーコード
			
			//sampling start
			lastError = protMan.Write( WAVETRIGGERSTART );
			// V2 needs only the single start command, in place of the six source and trigger
			// writes of V1.
			if(	lastError != 0 )
			{
				processState = PROCESS_INIT;		// 処理状態
				return false;
			}
			
			
			//polling start
			manualEvent.Reset();
			CommandRequestResponseHandler crrHandle = new CommandRequestResponseHandler(
				this.OnPollingMultiResponse);

			sendDataIdItem = protMan.AdvancedPollingMulti( cmdKeys, crrHandle );
			if(	sendDataIdItem == null )
			{
				lastError = protMan.LastError;
				processState = PROCESS_INIT;		// 処理状態
				return false;
			}
			
			processState = PROCESS_IN;		// 処理状態
			cancelEvent.Set();
			
			manualEvent.WaitOne();
			
			processState = PROCESS_INIT;		// 処理状態

			//polling stop
			if(	sendDataIdItem != null )
			{
				protMan.DeleteSendData( sendDataIdItem );
			}

			//終了時処理
			int pollingError = lastError;
			lastError = protMan.Write( WAVETRIGGERTIME );
			if(	lastError != 0 )
			{
				processState = PROCESS_INIT;		// 処理状態
				return false;
			}
			lastError = pollingError;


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
			// V1 responses are checked through the base class's ResOpt test; V2 reads the register
			// mapped to the continue command instead.
			if(protocolVersion == "V1")
			{
				// V1
				base.OnPollingMultiResponse(result);
				return;
			}

			// V2
			if( processState == PROCESS_INIT )
			{
				// 終了要求後、ポーリング応答のイベントが来た場合。取消処理。
				return;
			}

			//エラー時
			if (result != 0)
			{
				lastError = result;

				// 終了する。
				manualEvent.Set();
			}

			//サンプリング停止条件中:0
			ArrayList keys = ((ProtocolManager2Impl)protMan).GetCommandData2(WAVECONTCONTINUE).GetMapAddressKeyArray();
			// Only the first mapped address key is checked; a value of 0 means sampling has
			// stopped.
			if( ((ProtocolManager2Impl)protMan).GetAddressItem((string)keys[0]).Data == 0 )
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
			return errorCode + (int)ErrorMessageManager.ID.CmdList + (int)ErrorMessageManager.AccessPoint.WaveSamplingLogic2V2;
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
