/*
 * Sends history-related commands through the protocol manager, using command keys set beforehand
 * through the properties. ReadCode and ResetHistory each do one synchronous Write and treat a
 * nonzero return as the error. ReadHistory sends every history key in one WriteMulti. It then
 * blocks the calling thread on a ManualResetEvent until OnHistoryResponse has counted one success
 * per key or received a failure. lastError is shared between the caller and that callback.
 */
using MEXE02CommonLib;

namespace VT1Lib
{
	//------------------------------*
	//		History logic class		*
	//------------------------------*
	public class HistoryLogicImpl : ICodeLogic, ILastError
	{
		private int	  lastError;		// lastErrorコード
		IProtocolManager protMan;
		private int		resCount;
		private string[] updateHistoryCmdKeys;
		private string updateCodeCmdKey = "";
		private string historyClearCmdKey = "";
		/// <summary>
		/// Starts unsignaled, and ReadHistory resets it before each send.
		/// </summary>
		System.Threading.ManualResetEvent manualEvent = new System.Threading.ManualResetEvent(false);

		//--------------------------*
		//		Constructor			*
		//--------------------------*
		public HistoryLogicImpl(IProtocolManager protMan)
		{	
			this.protMan = protMan;
		}

		//--------------------------*
		//		Public members		*
		//--------------------------*
		public string UpdateCodeCommandKey
		{
			set { updateCodeCmdKey = value; }
		}
		public string[] UpdateHistoryCommandKeys
		{
			set { updateHistoryCmdKeys = value; }
		}
		public string HistryClearCommandKey
		{
			set { historyClearCmdKey = value; }
		}

		// ラスタエラーコードを返す
		public int LastError { get { return lastError; } }


		// アラーム履歴を読み出す
		public bool ReadCode()
		{
			return CommandWrite(updateCodeCmdKey);
		}

		public bool ReadHistory()
		{
			lastError = 0;
			resCount = 0;
			// The reset and counter clear must precede the send, or a signal left from the
			// previous read would release the wait at once.
			manualEvent.Reset();
			// If this returns null, nothing was queued and the protocol manager's error is
			// returned without waiting.
			SendDataIdItem item = protMan.WriteMulti(updateHistoryCmdKeys, new CommandRequestResponseHandler(OnHistoryResponse));
			if(item == null)
			{
				lastError = ((ILastError)protMan).LastError;
				return false;
			}
			// Has no timeout; it returns only after OnHistoryResponse calls Set.
			manualEvent.WaitOne();
			// The queued send data is removed only after all responses, or the first failure, have
			// arrived.
			protMan.DeleteSendData(item);
			if(lastError != 0) { return false; }
			return true;
		}

		// アラーム履歴をリセットする
		public bool ResetHistory()
		{
			return CommandWrite(historyClearCmdKey);
		}

		// コマンドライトを行い、returnコードをチェックし、結果を返す
		private bool CommandWrite( string command )
		{
			// 戻りコード
			int	 rCode;

			lastError=0;

			rCode = protMan.Write( command );
			if( 0 != rCode )
				{ lastError = rCode;  return false; }

			return true;
		}
		public void OnHistoryResponse(int result)
		{
			// The first nonzero result records the error and releases the waiting caller
			// immediately.
			if(result != 0)
			{
				lastError = result;
				manualEvent.Set();
				return;
			}
			resCount ++;
			// With keys "a|b|c" the length is 3, so the third successful response releases the
			// wait.
			if(resCount >= updateHistoryCmdKeys.Length)
			{
				manualEvent.Set();
			}
		}

		//--------------------------*
		//	Error Handler(private)	*
		//--------------------------*
		private int GetLastError( int errorCode )
		{
			// Example: local code 290 gives 402653184 + 16056320 + 290 = 418709794.
			return 402653184 + errorCode + 16056320;
		}
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
