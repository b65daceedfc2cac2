using System.Collections;
using System.Threading;
using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// 「ReadDecimalPlacesMulti」に 1 文字列追加するクラス
	/// </summary>
	public class DecimalPlacesMultiLogic : DecimalPlacesLogic
	{
		/// <summary>レスポンス数</summary>
		protected int resCount;
		/// <summary>送信するコマンドキー</summary>
		protected string[] cmdKey;
		/// <summary>登録したコマンドキーリスト</summary>
		protected ArrayList cmdList = new ArrayList();
		/// <summary>エラーレスポンス受信フラグ</summary>
		private bool responseError;

		/// <summary>
		/// プロトコルマネージャをセットする
		/// </summary>
		/// <param name="protMan"></param>
		public DecimalPlacesMultiLogic(IProtocolManager protMan) : base(protMan)
		{
		}

		/// <summary>
		/// コマンドキーを設定
		/// </summary>
		/// <param name="key">コマンドキー</param>
		public override void SetCmdKey(string key)
		{
			cmdList.Add(key);
		}

		/// <summary>
		/// 小数点桁数の読み込み
		/// </summary>
		/// <returns></returns>
		public override bool ReadDecimalPlaces()
		{
			// 送信
			bool retb = true;
			int i = 0;
			resCount = 0;
			responseError = false;
			cmdKey = new string[cmdList.Count];

			System.Collections.IEnumerator enu =  cmdList.GetEnumerator();
			while (enu.MoveNext())
			{
				string stk = (string)enu.Current;
				cmdKey[i++] = stk;
			}

			// The event is static, so every instance of this class shares it; two reads running at
			// once would release each other's waits.
			manualEvent.Reset();
			SendDataIdItem id = protMan.WriteMulti(cmdKey, new CommandRequestResponseHandler(OnReadDecimalResponse));
			if ( id == null)
			{
				lastError = protMan.LastError;
				return false;
			}
			// Blocks until the handler has counted one success per key or seen the first error;
			// there is no timeout, so a missing response waits forever.
			manualEvent.WaitOne();
			protMan.DeleteSendData(id);

			// False when the handler reported an error; the code is available through lastError.
			retb = !responseError;
			return retb;
		}

		/// <summary>
		/// レスポンス時処理
		/// </summary>
		/// <param name="result">結果</param>
		protected virtual void OnReadDecimalResponse(int result)
		{
			if (result != 0)
			{
				lastError = result;
				responseError = true;
				manualEvent.Set();
			}
			else 
			{
				resCount++;
				// Completes once the success count reaches the number of keys sent, e.g. three
				// keys need three zero results.
				if (resCount >= cmdKey.Length) 
				{
					manualEvent.Set();
				}
			}
		}
		
		/// <summary>
		/// 最終エラー取得
		/// </summary>
		/// <param name="errorCode">元々のエラーコード</param>
		/// <returns></returns>
		private int GetLastError(int errorCode){ return errorCode + 402653184 + 12779520; }

		/// <summary>
		/// 最終エラー設定
		/// </summary>
		/// <param name="errorCode"></param>
		private void SetLastError(int errorCode){ lastError = GetLastError(errorCode); }

		protected static ManualResetEvent manualEvent = new ManualResetEvent( false );
	}
}
