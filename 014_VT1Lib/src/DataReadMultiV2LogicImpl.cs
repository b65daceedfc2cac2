using System;
using System.Collections;
using System.Threading;

using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
	/// <summary>
	/// 複数指示を使用した一般データ読み込みロジック実装クラス
	/// </summary>
	/// <remarks>
	/// 複数指示を使用して複数のコマンドを使用できるようにします。
	/// </remarks>
	public class DataReadMultiV2LogicImpl : IProtocolVersion, ILastError
	{
		/// <summary>最後に検出したエラーの値</summary>
		protected int lastError = 0;

		/// <summary> 通信で使用するプロトコルマネージャ</summary>
		protected IProtocolManager protMan;

		/// <summary>受け取ったコマンドプロトコルの数</summary>
		protected int resCount = 0;

		/// <summary>複数指示で使用するコマンドキー名一覧</summary>
		protected string[] cmdKey;

		/// <summary>応答受信確認待機に使用する待機オブジェクト</summary>
		protected ManualResetEvent manualEvent = new ManualResetEvent (false);

		/// <summary>使用コマンドキー名一覧</summary>
		protected ArrayList commandKeyNameTable = new ArrayList ();

		/// <summary>コマンドバージョンテーブル</summary>
		protected Hashtable commandVersionTable = new Hashtable ();

		/// <summary>プロトコルバージョン</summary>
		protected string protocolVersion = "";



		/// <summary>個別読み込み値</summary>
		protected ArrayList getData = new ArrayList ();

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="protMan">プロトコルマネージャへの参照値</param>
		public DataReadMultiV2LogicImpl (IProtocolManager protMan)
		{
			this.protMan = protMan;
		}

		
		/// <summary>
		/// lastError プロパティ
		/// </summary>
		/// <remarks>
		/// LastError の値を用いたロジッククラスが作成されている場合は、対象となるロジッククラスの LastError プロパティへ値を書き込まなければいけません。
		/// </remarks>
		public int LastError
		{
			get
			{
				return lastError;
			}
		}

		/// <summary>
		///  プロトコルバージョンに対するコマンドバージョンテーブルを追加する
		/// </summary>
		/// <param name="versionNo">プロトコルバージョン</param>
		/// <returns>
		/// true : 成功
		/// false : 失敗 
		/// </returns>
		public virtual bool AddCommandVersionTable (string versionNo)
		{
			// The first call for a version creates an empty key list. Repeated calls reselect the
			// existing list, so keys from each protocol tag go into that version's list.
			if (!commandVersionTable.ContainsKey (versionNo))
			{
				ArrayList protVerArray = new ArrayList ();
				commandVersionTable.Add (versionNo, protVerArray);
				commandKeyNameTable = protVerArray;
			}
			else
			{
				commandKeyNameTable = (ArrayList) commandVersionTable[versionNo];
			}
			return true;
		}

		/// <summary>
		/// プロトコルバージョンを決定するプロパティ
		/// </summary>
		/// <remarks>設定されたバージョンに対応するコマンドキー名一覧を使用します</remarks>
		public string ProtocolVersion
		{
			get
			{
				return protocolVersion;
			}
			set
			{
				protocolVersion = value;
				// If the version has no table, this sets commandKeyNameTable to null, and
				// SetCmdKey or ReadData would then throw.
				commandKeyNameTable = (ArrayList) commandVersionTable[ protocolVersion];
			}
		}

		/// <summary>
		/// 送信データを登録するメソッド
		/// </summary>
		/// <param name="key">送信データキー</param>
		public virtual void SetCmdKey (string key)
		{
			commandKeyNameTable.Add (key);
		}

		/// <summary>
		/// コマンドの送信データを読み込みます。
		/// </summary>
		public virtual bool ReadData ()
		{
			// Counters, the error, the read values and the event are reset for each read.
			resCount = 0;
			lastError = 0;
			getData = new ArrayList ();

			// The key array is built before sending; its length is the number of successful
			// responses OnReadDataResponse waits for.
			cmdKey = (string []) commandKeyNameTable.ToArray (typeof(string));

			manualEvent.Reset ();

			// 応答内容を抽出するためのデリゲート
			MEXE02CommonLib.SaveRequestResponseHandler sendDataHandler
				= new MEXE02CommonLib.SaveRequestResponseHandler (OnSaveDataResponse);
			// 応答確認を行うためのデリゲート
			MEXE02CommonLib.CommandRequestResponseHandler sendResponseHandler
				= new MEXE02CommonLib.CommandRequestResponseHandler (OnReadDataResponse);

			// 複数指示のコマンドを送信する
			SendDataIdItem sendID = protMan.WriteMulti (cmdKey, sendResponseHandler, sendDataHandler);
			// A null send id means nothing was queued, so there is no wait, and the error comes
			// from the manager.
			if (sendID == null)
			{
				lastError = (protMan as ILastError).LastError;
				return false;
			}

			// 送信完了の待機
			manualEvent.WaitOne();

			bool result = true;
			// An error recorded during this read makes it return false.
			if (lastError != 0)
			{
				// 送信中にエラーが発生した場合は処理結果フラグを FALSE に設定
				result = false;
			}

			// 送信時に生成した情報を削除する
			protMan.DeleteSendData (sendID);

			return result;

		} //public virtual bool ReadData ()

		/// <summary>
		/// 応答内容を抽出するためのデリゲートです。
		/// </summary>
		/// <param name="result">
		/// receive == true 受信したバイト数：受信した response の長さ
		/// receive == false エラーコードを返します。
		/// </param>
		/// <param name="commandKey">送受信完了時に返る処理を特定するための文字列</param>
		/// <param name="response">応答を受け取るバイト配列</param>
		public virtual void OnSaveDataResponse (int result, string commandKey, byte [] response)
		{
			// Failed responses are skipped here; the error itself is recorded by
			// OnReadDataResponse.
			if (result != 0)
			{
				return;
			}

			try 
			{
				// In V1 the command key is the global ID as a decimal string. Any protocol version
				// other than V1 or V2 stores nothing.
				if (protocolVersion == "V1")
				{
                    // V1 は1種類のプロトコルのみ
					int gid = System.Convert.ToInt32 (commandKey);
					DataCommandProtocolFormatterImpl formatter = (DataCommandProtocolFormatterImpl) ((CommandData) protMan.GetCommandData ("DataReadWrite")).Protocol;
					DataItem temp = new DataItem ();
					temp.Gid = gid;
					temp.Val = formatter.ExtractData (response);
					getData.Add (temp);
				}
				else if (protocolVersion == "V2")
                {
                    // V2 は複数のプロトコルに対応している
					CommandData2 cmdData = ((ProtocolManager2Impl) protMan).GetCommandData2 (commandKey);

					ArrayList addressArray = new ArrayList ();
					// コマンドオブジェクトのアドレスマップテーブル一覧を取得する
					ArrayList addressKeyArray = cmdData.GetMapAddressKeyArray ();
					// マップテーブルの数カウント
					for (int j = 0; j < addressKeyArray.Count; j++)
					{
						AddressItem addressItem = ((ProtocolManager2Impl) protMan).GetAddressItem ((string) addressKeyArray [j]);
						addressArray.Add (addressItem);
					}

					// The formatter fills each AddressItem's Data in place, and those values are
					// copied out below.
					cmdData.PacketFormatter.ExtractData (response, addressArray);
					
					for (int j = 0; j < addressArray.Count; j++)
					{
						AddressItem added = (AddressItem) addressArray [j];
						DataItem temp = new DataItem ();
						temp.Gid = added.Address;
						temp.Val = added.Data;
						getData.Add (temp);
					}
				}
			}
			catch 
			{
				SetLastError (258);
			}
		} //public virtual void OnSaveDataResponse (int result, string commandKey, byte [] response)

		/// <summary>
		/// 送信の応答確認を行うデリゲートです。
		/// </summary>
		/// <param name="result">エラーコード</param>
		protected virtual void OnReadDataResponse (int result)
		{
			// The first error response releases the waiter at once, so later responses are not
			// counted.
			if (result != 0)
			{
				lastError = result;

				// 待機を解除
				manualEvent.Set();
				return ;
			}
			resCount++;

			// For example, with three keys the waiter is released on the third successful
			// response.
			if (resCount >= cmdKey.Length)
			{
				//シーケンス完了したら待機を解除
				manualEvent.Set();
			}
		}

		/// <summary>
		/// 読み込んだデータ
		/// </summary>
		/// <returns>一度に送受信したデータを返します。</returns>
		public virtual ArrayList GetReadData ()
		{
			return getData;
		}

		// ////////////////////////////////////////////////////////////////
		// 非公開メソッド
		// ////////////////////////////////////////////////////////////////

		/// <summary>
		/// lastError に記録する値を算出する
		/// </summary>
		/// <param name="errorCode">加工前エラーコード値</param>
		/// <returns>lastError に記録する値</returns>
		private int GetLastError (int errorCode)
		{
			// For example, 290 becomes 290 + 402653184 + 36569088 = 439222562.
			return errorCode + 402653184 + 36569088;
		}

		/// <summary>
		/// 指定したエラーコードを lastError に記録させる
		/// </summary>
		/// <param name="errorCode">加工前エラーコード値</param>
		private void SetLastError (int errorCode)
		{
			lastError = GetLastError (errorCode);
		}
	}
}
