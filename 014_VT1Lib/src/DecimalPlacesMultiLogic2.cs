using System.Collections;
using MEXE02CommonLib;
using System.Threading;

namespace VT1Lib
{
	/// <summary>
	/// 「ReadDecimalPlacesMulti」に n 文字列ごと追加するクラス
	/// </summary>
	public class DecimalPlacesMultiLogic2 : DecimalPlacesLogic
	{
		private int resCount;
		private string[] cmdKey;
		private static ManualResetEvent manualEvent = new ManualResetEvent(false);

		/// <summary>一度に送信する文字列数</summary>
		private int length;
		/// <summary>登録したコマンドキーリスト</summary>
		private ArrayList cmdList = new ArrayList();

		/// <summary>
		/// プロトコルマネージャをセットする
		/// </summary>
		/// <param name="protMan"></param>
		public DecimalPlacesMultiLogic2(IProtocolManager protMan) : base(protMan)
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
			lastError = 0;
			// The array is sized by Length, or by the key count when fewer keys are registered
			// or Length is not set.
			cmdKey = new string[(length > 0 && length < cmdList.Count) ? length : cmdList.Count];

			IEnumerator enu = cmdList.GetEnumerator();
			while (enu.MoveNext())
			{
				string stk = (string)enu.Current;
				cmdKey[i++] = stk;
				// Only the first Length keys are taken; e.g. with Length 4 and six keys, the last
				// two are ignored.
				if (i == length)
				{
					break;
				}
			}

			manualEvent.Reset();
			SendDataIdItem id = protMan.WriteMulti(cmdKey, new CommandRequestResponseHandler(OnReadDecimalResponse));
			if (id == null) 
			{
				lastError = protMan.LastError;
				return false;
			}
			// Blocks with no timeout until all responses or one error arrive; the static event is
			// shared by every instance.
			manualEvent.WaitOne();
			protMan.DeleteSendData(id);

			// False when a response reported an error; the code is in lastError.
			retb = (lastError == 0);
			return retb;
		}

		/// <summary>
		/// レスポンス時処理
		/// </summary>
		/// <param name="result">結果</param>
		public void OnReadDecimalResponse(int result)
		{
			if (result != 0)
			{
				lastError = result;
				manualEvent.Set();
			}
			else
			{
				resCount++;
				// The expected response count equals the array length, which is the number of
				// keys sent.
				if (resCount >= cmdKey.Length)
				{
					manualEvent.Set();
				}
			}
		}

		/// <summary>長さプロパティ</summary>
		/// <remarks>書込専用プロパティ</remarks>
		public int Length
		{
			set
			{
				length = value;
			}
		}

		/// <summary>
		/// 最終エラー取得
		/// </summary>
		/// <param name="errorCode">元々のエラーコード</param>
		/// <returns></returns>
		private int GetLastError(int errorCode){ 
			return errorCode + 402653184 + 19464192;
		}

		/// <summary>
		/// 最終エラー設定
		/// </summary>
		/// <param name="errorCode"></param>
		private void SetLastError(int errorCode){ 
			lastError = GetLastError(errorCode);
		}
	}
}
