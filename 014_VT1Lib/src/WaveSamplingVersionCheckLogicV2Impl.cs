/*
 * WaveSamplingLogic2 variant whose V2 Sampling first checks the target's version against a limit
 * on the sampling N value. AddSamplingNList builds an ordered list of version ranges, each with
 * its own maximum N. Sampling reads the CPU version through cpuVersionCommandKey and takes the
 * limit of the first range that contains it. If the current N read from WAVESOURCEN exceeds that
 * limit, it refuses to start; otherwise it runs the same start, poll and time-command sequence as
 * WaveSamplingLogic2V2. With protocol version "V1", Sampling and the response handler use the
 * inherited code.
 */
using	System;
using	System.Collections;
using	System.Windows.Forms;
using MEXE02CommonLib;
using	VTCommonLib;

namespace VT1Lib
{
	/// <summary>
	/// このクラスはバージョンチェック機能を実装したWaveSampleLogicのバージョンチェッククラスです。
	/// </summary>
	public class WaveSamplingVersionCheckLogicV2Impl : WaveSamplingLogic2, IProtocolVersion, ILastError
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
		/// WaveSampling N command
		/// </summary>
		protected const string WAVESOURCEN			= "waveSampleTm";

		/// <summary>
		/// 除外対象のN値 初期値は制御表で指定されたN値です
		/// </summary>
		protected short excludeSamplingMaxN			= 0;

		/// <summary>
		/// CPUバージョン取得用の通信コマンドとレスポンスキー
		/// </summary>
		protected string cpuVersionCommandKey = "";

		/// <summary>
		/// 通信プロトコルバージョン
		/// </summary>
		protected string protocolVersion = "";

		/// <summary>
		/// 制御表に対応するバージョン、N値のリストです。
		/// </summary>
		protected System.Collections.Generic.List<Tuple<int, int, int>> verSamplingNList = new System.Collections.Generic.List<Tuple<int,int,int>>();

		/// <summary>
		/// WaveSamplingVersionCheckLogicV2Impl constructor
		/// </summary>
		/// <param name="protMan">IProtocolManager instance</param>
		/// <param name="timer">Polling timer (msec)</param>
		/// <param name="maxN">除外対象のN値</param>
		/// <param name="commandkey">バージョン取得コマンド</param>
		public WaveSamplingVersionCheckLogicV2Impl(IProtocolManager protMan, int timer, short maxN, string commandkey) : base(protMan, timer)
		{
			// maxN is the starting limit. A matching range in Sampling overwrites it, and the
			// overwritten value stays for later calls that match no range.
			excludeSamplingMaxN = maxN;
			cpuVersionCommandKey = commandkey;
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
		///		3.完了(ユーザ強制停止含む)待ち。
		///		4.ポーリングを停止し、終了時コマンドを送信する。
		/// </summary>
		/// <returns>成功したとき<c>true</c></returns>
		public override bool Sampling()
		{ 
			if(protocolVersion == "V1")
			{
				// V1
				return base.Sampling();
			}

			// V2
			processState = PROCESS_PRE;			// 処理状態
			lastError = 0;			// 最終エラーコード

			// バージョンチェック
			// バージョン毎にチェックするかを判定してから指定出来る最大N値を確認する
			int ver_w = -1;
			// The read method follows the protocol manager's own version string, not the
			// protocolVersion property; for any other string ver_w stays -1.
			string ver_s = ((ProtocolManager2Impl)protMan).ProtocolVersion;
			if (ver_s == "V1")
			{
				// Ver1は引数のキーで登録されている通信ロジックを探す
				ICommandData cmd = protMan.GetCommandData(cpuVersionCommandKey);
				// In V1 the version is the ResData of the command data for cpuVersionCommandKey;
				// if that data is missing, the error is 5745.
				if ( cmd == null )
				{
					SetLastError(5745);
					return false;
				}
				if (ver_w != 0)
				{
					ver_w = cmd.ResData;
				}
			}
			else if (ver_s == "V2")
			{
				ArrayList keys = ((ProtocolManager2Impl)protMan).GetCommandData2(cpuVersionCommandKey).GetMapAddressKeyArray();
				// In V2 the command must map to exactly one address, and that address item's Data
				// is the version. No address, several addresses or a missing item all give 5745.
				if ( keys == null || keys.Count != 1 )
				{
					SetLastError(5745);
					return false;
				}

				AddressItem aitem = ((ProtocolManager2Impl)protMan).GetAddressItem((string)keys[0]);
				if( aitem == null )
				{
					SetLastError(5745);
					return false;
				}
				if (ver_w != 0)
				{
					ver_w = aitem.Data;
				}
			}


			// バージョンに対応する除外対象N値を取得する
			foreach( Tuple<int, int, int> sml in verSamplingNList )
			{
				int min = sml.Item1;
				int max = sml.Item2;
				int maxn = sml.Item3;
				// Ranges are inclusive at both ends, and the first match wins: with (0, 99, 4)
				// then (100, 199, 8), version 150 sets the limit to 8. The short cast keeps only
				// the low 16 bits of a larger maxN.
				if( min <= ver_w && ver_w <= max )
				{
					excludeSamplingMaxN = (short)maxn;
					break;
				}
			}

			// 現在のN値が除外対象N値より大きい場合はコマンドを実行させない
			int waveN			= 0;
			AddressItem ai		= ((ProtocolManager2Impl)protMan).GetAddressItem(WAVESOURCEN);
			// When WAVESOURCEN has no address item, N counts as 0.
			if(ai != null)
			{
				waveN = ai.Data;
			}
			// With a limit of 8, an N of 10 stops here with error 5732 before any command is sent,
			// while an N of 8 is allowed.
			if( excludeSamplingMaxN < waveN )
			{
				SetLastError(5732);
				return false;
			}
			
			//sampling start
			lastError = protMan.Write( WAVETRIGGERSTART );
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

			// Switching to INIT before the polling is deleted makes any late response return early
			// in OnPollingMultiResponse.
			processState = PROCESS_INIT;		// 処理状態

			//polling stop
			if(	sendDataIdItem != null )
			{
				protMan.DeleteSendData( sendDataIdItem ); 
			}

			//終了時処理
			int pollingError = lastError;
			// The time command is written even after a polling error. Its own error takes
			// priority; otherwise the saved polling error decides the result.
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
			if (protocolVersion == "V1")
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
			// In V2 the run ends when the first address of the WAVECONTCONTINUE command holds 0.
			if( ((ProtocolManager2Impl)protMan).GetAddressItem((string)keys[0]).Data == 0 )
			{	// 条件が成立したのでポーリングを終了する
				manualEvent.Set();
			}
		}

		/// <summary>
		/// バージョン別サンプリング実行最大N値の登録を行う
		/// 本クラスでは登録リストのうち、バージョンが範囲内となる最初の項目の除外対象N値を採用する
		/// </summary>
		/// <param name="min">バージョン下限値</param>
		/// <param name="max">バージョン上限値</param>
		/// <param name="maxN">除外対象N値</param>
		/// <returns>成功したとき <c>true</c></returns>
		public virtual bool AddSamplingNList(int min, int max, int maxN)
		{
			// Entries keep insertion order, which is the order Sampling searches, so overlapping
			// ranges resolve to the earlier entry.
			verSamplingNList.Add(new Tuple<int, int, int>(min, max, maxN));
			return true;
		}

		/// <summary>
		/// ドキュメントエラーコードからライブラリの最終エラーへ変換します。
		/// </summary>
		/// <param name="errorCode">ドキュメントのエラーコード</param>
		private int GetLastError(int errorCode)
		{
			return errorCode + (int)ErrorMessageManager.ID.CmdList + (int)ErrorMessageManager.AccessPoint.VTWaveSamplingVersionCheckLogicV2;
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
