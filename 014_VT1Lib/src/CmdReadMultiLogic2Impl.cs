/*
 * Sends one multi-command read that covers only the target axes, and waits for its responses.
 * SetAxisOrder supplies one command key per axis position, and SetCommandKeyName can map a key to
 * several '|'-separated keys. ReadData filters the positions by the axis manager's target flags
 * and expands the keys through that map when it is non-empty. It then sends them with
 * protMan.WriteMulti, blocks on manualEvent, remaps the error code and deletes the send record.
 * SetAxisOrder has to have run before ReadData, which iterates axisOrderTable directly.
 */
using System.Collections;
using System.Collections.Generic;
using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// CmdReadMultiLogicに複数軸対応を行った関数です。
	/// </summary>
    public class CmdReadMultiLogic2Impl : CmdReadMultiLogic, ICommandKeyName2
	{
		/// <summary>
		/// コマンド文字列のexvtをキーとして、2個以上のコマンドが返って来る場合のdictionaryです。
		/// </summary>
		protected Hashtable commandKey2NameTable = new Hashtable();
		/// <summary>
		/// 軸情報定義クラス
		/// </summary>
		protected AxisBankInfoManagerImpl axisInfoMan;
		/// <summary>
		/// 軸並び順
		/// </summary>
		protected string[] axisOrderTable;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="protMan"></param>
        /// <param name="axisInfoMan"></param>
        public CmdReadMultiLogic2Impl(IProtocolManager protMan, AxisBankInfoManagerImpl axisInfoMan)
            : base(protMan)
		{
			this.axisInfoMan = axisInfoMan;
		}

		/// <summary>
		/// 各コマンドのデータを一括で取得する
		/// </summary>
		/// <returns></returns>
		public override bool ReadData()
		{
			// エラーを初期化
			lastError = 0;

			// 対象軸を取得
			List<bool> targetAxis = axisInfoMan.GetTargetAxis();

			ArrayList cmdKeyList = new ArrayList();
			ArrayList cmdKeyOrderList = new ArrayList();

			// Position i of axisOrderTable pairs with targetAxis[i], so targetAxis needs at least
			// as many entries. Order "X|Y|Z" with flags {true,false,true} selects X and Z.
			for (int i = 0; i < axisOrderTable.Length; i++)
			{
				if (targetAxis[i] && (axisOrderTable[i] != ""))
				{
					// 軸別コマンドをセット
					cmdKeyOrderList.Add(axisOrderTable[i]);
				}
			}

			// With an empty map every selected key is sent as it is. Once any mapping exists, each
			// selected key needs one; X mapped to "X1|X2" sends X1 and X2.
			if (commandKey2NameTable.Count == 0)
			{
				cmdKeyList = cmdKeyOrderList;
			}
			else
			{
				foreach (string cmdKey in cmdKeyOrderList)
				{
					string tmpCmdKey = (string)commandKey2NameTable[cmdKey];
					// 複数の場合は区切り文字で分けてやる。
					string[] commands = tmpCmdKey.Split('|');
					cmdKeyList.AddRange(commands);
				}
			}
			// cmdKey keeps the keys actually sent, and the zeroing loop below walks that same
			// list.
			cmdKey = (string[])(cmdKeyList.ToArray(typeof(string)));

			// 初期化
			resCount = 0;
			// resCount and manualEvent are reset before sending, so an earlier read cannot count
			// toward this one or release it.
			manualEvent.Reset();

			SendDataIdItem sendDataIdItem = protMan.WriteMulti(cmdKey, new CommandRequestResponseHandler(this.OnReadDataResponse));

			// A null send record returns the protocol manager's error before any wait on
			// manualEvent.
			if (sendDataIdItem == null)
			{
				lastError = ((ILastError)protMan).LastError;
				return false;
			}

			// WaitOne with no argument blocks the calling thread without a timeout until
			// manualEvent is set.
			manualEvent.WaitOne();

			// 全体エラー条件の判定
			bool result = true;
			// Only the low 16 bits of lastError are looked up, so 0x12340005 is looked up as 5.
			// Unmapped codes are returned unchanged with false.
			if (lastError != 0)
			{
				result = false;
				// エラーメッセージを振替える
				if (swapMessageCodeTbl.ContainsKey(lastError & 0xffff))
				{
					// A mapped value of 0 turns the failure into success and zeroes ResData of
					// every sent command.
					int swappedErrorCode = (int)(swapMessageCodeTbl[lastError & 0xffff]);

					// 0のときはエラー扱いにしない
					if ((swappedErrorCode == 0))
					{
						// マップ情報を0に初期化
						for (int i = 0; i < cmdKey.Length; i++)
						{
							protMan.GetCommandData(cmdKey[i]).ResData = 0;
						}
						lastError = swappedErrorCode;
						result = true;
					}
					else
					{
						// A mapped value of 5 becomes 5 + 402653184 + 63242240 = 465895429.
						lastError = GetLastError(swappedErrorCode);
					}
				}
			}

			// 送信IDの削除
			protMan.DeleteSendData(sendDataIdItem);

			// The send record has been deleted on both result paths once the wait completed.
			return (result);
		}

		#region ICommandKeyName2 メンバ

		/// <summary>
		/// commandKeyNameを追加する
		/// </summary>
		/// <param name="name"></param>
		/// <param name="addrMapKey"></param>
		/// <returns></returns>
		public virtual bool SetCommandKeyName(string name, string addrMapKey)
		{
			// 古い情報が残っている場合は上書き
			if (commandKey2NameTable.ContainsKey(name))
			{
				// An existing name is overwritten, so ReadData expands the latest mapping for that
				// key.
				commandKey2NameTable[name] = addrMapKey;
			}
			else
			{
				commandKey2NameTable.Add(name, addrMapKey);
			}
			return true;
		}

		/// <summary>
		/// 軸順番を指定する。
		/// </summary>
		/// <param name="command"></param>
		/// <returns></returns>
		public virtual bool SetAxisOrder(string command)
		{
			try
			{
				// Split keeps empty segments, which ReadData skips. A null command throws and
				// returns false without setting lastError.
				axisOrderTable = command.Split('|');
				return true;
			}
			catch
			{
				// 分割できない場合はエラー
				return false;
			}
		}

		#endregion

		/// <summary>
		/// エラーコードをセットする
		/// </summary>
		/// <param name="errorCode"></param>
		/// <returns></returns>
		private int GetLastError(int errorCode)
		{
			// Rebases a local code with two constants, for example 5 + 402653184 + 63242240 =
			// 465895429.
			return (errorCode + 402653184 + 63242240);
		}

		/// <summary>
		/// エラーコードをセットする
		/// </summary>
		/// <param name="errorCode"></param>
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
