/*
 * Axis-specific WaveSamplingLogic2V2 in which each V2 command name is looked up in commandTable
 * under the axis name plus the generic name. The parser fills the table through SetCommandKeyName
 * and sets the prefix through SetAxisName before Sampling runs. Sampling writes the mapped start
 * command and polls the mapped keys until OnPollingMultiResponse sees an error or a zero continue
 * flag, then writes the mapped time command. Cancel, called while Sampling waits, stops the
 * polling, writes the mapped stop command and releases the wait. With protocol version "V1" both
 * paths use the inherited code.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
	/// <summary>
	/// WaveSamplingMultiBankLogic2V2Impl の概要の説明です。
	/// </summary>
	public class WaveSamplingMultiBankLogic2V2Impl : WaveSamplingLogic2V2, ICommandKeyName2, ILastError
	{
		/// <summary>
		/// Hashtable of axis command
		/// </summary>
		protected Hashtable commandTable = new Hashtable();

		/// <summary>
		/// axis name
		/// </summary>
		protected string axisName = "";

		/// <summary>
		/// WaveSamplingMultiBankLogic2V2Impl constructor
		/// </summary>
		/// <param name="protMan">IProtocolManager instance</param>
		/// <param name="timer">Polling timer (msec)</param>
		public WaveSamplingMultiBankLogic2V2Impl(IProtocolManager protMan, int timer) : base(protMan, timer)
		{
		}

		/// <summary>
		/// 処理状態に依存した処理終了処理を行う。
		/// </summary>
		public override void Cancel() 
		{
			// In the INIT state no sampling is running, so there is nothing to stop.
			if(processState == PROCESS_INIT)
			{
				return;
			}
			else if(processState == PROCESS_PRE)
			{
				// In PRE, polling has not started yet; this waits up to cancelTimeout for Sampling
				// to set cancelEvent, which happens once polling runs and the state is IN.
				cancelEvent.Reset();
				cancelEvent.WaitOne(cancelTimeout, false);
			}

			//すべてのポーリングを停止する
			protMan.DeleteSendData( sendDataIdItem );
			
			//サンプリング停止を行う
			if(processState == PROCESS_IN)
			{
				// The stop command is sent only while sampling is in progress; for axis "X" the
				// key is "X" + WAVECONTSTOP.
				string trigCmd = (string)commandTable[axisName + WAVECONTSTOP];
				lastError = protMan.Write( trigCmd );
			}
			// Setting manualEvent releases Sampling from WaitOne so it can send its end command
			// and return.
			manualEvent.Set();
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
			if(protocolVersion == "V1")
			{
				// V1
				return base.Sampling();
			}
			
			// V2
			processState = PROCESS_PRE;		// 処理状態
			lastError = 0;		// 最終エラーコード
			
			//サンプリング開始
			string trigCmd = (string)commandTable[axisName + WAVETRIGGERSTART];
			// For axis "X" the key is "XWaveContStart", and the table value is the command that
			// gets written.
			lastError = protMan.Write( trigCmd );
			if(	lastError != CommClassLibErrCode.NO_ERROR )
			{
				processState = PROCESS_INIT;		// 処理状態
				return false;
			}

			//Polling connect
			manualEvent.Reset();
			CommandRequestResponseHandler crrHandle = new CommandRequestResponseHandler(
				this.OnPollingMultiResponse);
			// Each polling key that has a mapping for this axis is replaced in place in cmdKeys; a
			// key with no mapping is polled under its generic name.
			for(int i=0; i<cmdKeys.Length; i++)
			{
				string key = axisName + cmdKeys[i];
				if( commandTable.Contains(key) )
				{
					cmdKeys[i] = (string)commandTable[key];
				}
			}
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
			
			// The polling error is saved so the time command is written anyway. If that write
			// fails, its error wins; otherwise the polling error decides the result.
			int pollError = lastError;
			trigCmd = (string)commandTable[axisName + WAVETRIGGERTIME];
			lastError = protMan.Write( trigCmd );
			if(	lastError != CommClassLibErrCode.NO_ERROR )
			{
				processState = PROCESS_INIT;		// 処理状態
				return false;
			}
			
			lastError = pollError;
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
			if(protocolVersion == "V1")
			{
				//V1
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
			string CONT = (string)commandTable[axisName + WAVECONTCONTINUE];
			// The continue flag is the first map address of the axis-mapped WAVECONTCONTINUE
			// command, and 0 ends the wait. The check also runs after an error result.
			ArrayList keys = ((ProtocolManager2Impl)protMan).GetCommandData2(CONT).GetMapAddressKeyArray();
			if( ((ProtocolManager2Impl)protMan).GetAddressItem((string)keys[0]).Data == 0 )
			{	// 条件が成立したのでポーリングを終了する
				manualEvent.Set();
			}
		}

		/// <summary>
		/// ParserImpl側から登録時に呼び出されるメソッド
		/// コマンド用キーをMapAddressクラスのキーに変換するのに使用する。
		/// </summary>
		/// <param name="name">キー情報</param>
		/// <param name="addrMapKey">登録するコマンド用キー</param>
		/// <returns>成功したとき <c>true</c></returns>
		public virtual bool	SetCommandKeyName( string name, string addrMapKey )
		{
			// Each name can be registered only once; a repeat is rejected with error 833, and the
			// first mapping stays.
			if( commandTable.Contains(name) )
			{
				SetLastError( 833 );
				return false;
			}
			commandTable.Add( name, addrMapKey );
			return true;
		}

		/// <summary>
		/// ParserImpl側から呼び出されるメソッド
		/// 軸名の設定を行う。
		/// </summary>
		/// <param name="name">軸名</param>
		public virtual void SetAxisName( string name )
		{
			this.axisName = name;
		}

		/// <summary>
		/// ドキュメントエラーコードからライブラリの最終エラーへ変換します。
		/// </summary>
		/// <param name="errorCode">ドキュメントのエラーコード</param>
		private int GetLastError(int errorCode)
		{
			return errorCode + (int)ErrorMessageManager.ID.CmdList + (int)ErrorMessageManager.AccessPoint.WaveSamplingMultiBankLogic2V2;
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
