/*
 * Runs a batched read like CmdReadMultiLogic3, but rebuilds the key list on each call from the
 * axes that the axis-bank manager currently targets. SetAxisOrder stores pipe-separated per-axis
 * key strings, and SetCommandKey2Name maps an address key to one or more command keys. ReadData
 * combines the two: for each stored order it picks the entries of targeted axes and expands each
 * through the name map. It then sends the result through WriteMulti and waits for
 * OnReadDataResponse to signal. Error swapping after the read works as in CmdReadMultiLogic3, with
 * this class's own error offset.
 */
using System;
using System.Collections;
using MEXE02CommonLib;
using System.Threading;
using System.Collections.Generic;

namespace VT1Lib
{
    public class CmdReadMultiLogic4 : IProtocolVersion, ILastError, ISwapMessageCode
    {
        /// <summary>
        /// エラーコード
        /// </summary>
        protected int	lastError;

        /// <summary>
        /// プロトコルマネージャ
        /// </summary>
        protected IProtocolManager protMan;

        /// <summary>
        /// レスポンスを受け取った数
        /// </summary>
        protected int resCount;

        /// <summary>
        /// 設定されたコマンドキー
        /// </summary>
        protected string[] cmdKey;

        protected string[] axisOrderTable;

        /// <summary>
        /// Source of the per-axis target flags that each ReadData call reads.
        /// </summary>
        protected AxisBankInfoManagerImpl axisInfoMan;

        public CmdReadMultiLogic4(IProtocolManager protMan, string viewManName, AxisBankInfoManagerImpl axisInfoMan)
        {
            this.protMan = protMan;
            this.viewManName = viewManName;
            this.axisInfoMan = axisInfoMan;
        }
       

        /// <summary>
        /// スレッド間通信用クラス
        /// </summary>
        protected ManualResetEvent manualEvent = new ManualResetEvent(false);

        /// <summary>
        /// バージョン毎のコマンドキーを格納するテーブル
        /// </summary>
        protected ArrayList commandKeyNameTable = new ArrayList();

        /// <summary>
        /// バージョン毎のコマンドキーを格納するテーブル同士をさらに格納するテーブル
        /// </summary>
        /// <remarks>
        /// キーにはバージョン名が格納され、
        /// ArrayListには、commandKeyNameTableが格納される
        /// </remarks>
		protected Hashtable commandVersionTable = new Hashtable();

        /// <summary>
        /// 使用するコマンドの型を示すバージョン名
        /// </summary>
        protected string protocolVersion = "";

        protected Hashtable swapMessageCodeTbl = new Hashtable();
        protected string viewManName = "";

        /// <summary>
        /// Maps an address key to command keys. The value is pipe-separated, and each part is sent
        /// as a separate key.
        /// </summary>
        protected Hashtable commandKey2NameTable = new Hashtable();

        /// <summary>
        /// Maps a whole order string to its pipe-split parts, one part per axis position. An empty
        /// part means that axis has no key.
        /// </summary>
        protected Hashtable axisOrderKey = new Hashtable();



        #region ILastError メンバー

        public int LastError
        {
            get { return this.lastError; }
        }

        #endregion

        #region ISwapMessageCode メンバー

        /// <summary>
        /// A second registration of the same original code fails with 801, which gives 0x58190321.
        /// </summary>
        public bool AddSwapMessageCode(int orgCode, int newCode)
        {
            if (swapMessageCodeTbl.ContainsKey(orgCode))
            {
                SetLastError(801);
                return false;
            }

            swapMessageCodeTbl.Add(orgCode, newCode);

            return true;
        }

        #endregion

        /// <summary>
        /// ユージャンリストのバージョン分だけ内部に持つ
        /// </summary>
        /// <param name="versionNo">
        /// ユージャンリストのバージョン番号
        /// </param>
        /// <returns></returns>true:処理成功
        public virtual bool AddCommandVersionTable(string versionNo)
        {
            //もし、登録されていなければ、リストを作成して格納する
			if(!this.commandVersionTable.ContainsKey(versionNo))
			{
				// A new version gets an empty list that becomes current. A known version only
				// reselects its existing list.
				ArrayList commandNameTbl = new ArrayList();
				this.commandVersionTable.Add(versionNo, commandNameTbl);
                this.commandKeyNameTable = commandNameTbl;
			}
            //登録されていれば、アクセスする
			else
			{
				this.commandKeyNameTable = (ArrayList)this.commandVersionTable[versionNo];
			}

            return true;
        }

        /// <summary>
        /// プロトコルのバージョンを使用するバージョンに合わせる
        /// </summary>
        public string ProtocolVersion
        {
            get
            {
                return this.protocolVersion;
            }
            set
            {
                this.protocolVersion = value;
                // Null if the version was never passed to AddCommandVersionTable.
                this.commandKeyNameTable = (ArrayList)this.commandVersionTable[this.protocolVersion];
            }
        }


        public virtual void SetCmdKey(string key)
        {
        }

        public string ViewManName
        {
            get
            {
                return viewManName;
            }
        }

        public virtual bool SetAxisOrder(string command)
        {
            try
            {
                // For example, "A||C" splits into ["A", "", "C"], one entry per axis. Storing the
                // same string twice makes Hashtable.Add throw. The method then returns false
                // without setting lastError.
                string[] orders  = command.Split('|');

                axisOrderKey.Add(command, orders);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 指定対象軸のに対応して、データの読み処理を実施する
        /// </summary>
        /// <returns></returns>true:成功
        public virtual bool ReadData()
        {
            this.lastError = 0;
            // Index i of this list says whether axis i is targeted. Each order string must have no
            // more parts than this list has entries, or the index below throws.
            List<bool> list = axisInfoMan.GetTargetAxis();

            ArrayList readCmdKy = new ArrayList();


            ArrayList key = new ArrayList();

            // Hashtable enumeration order is not defined, so with several order strings the keys
            // from different strings are not guaranteed to follow the order in which they were
            // registered.
            foreach (object cd in axisOrderKey.Keys)
            {
                string[] orders = (string[])axisOrderKey[cd];
                for (int loop = 0; loop < orders.Length; loop++)
                {
                    // For example, order ["A", "", "C"] with targets [true, true, false] adds only
                    // "A": the second axis has no key and the third is not targeted.
                    if (list[loop] && orders[loop] != "")
                    {
                        key.Add(orders[loop]);
                    }

                }
            }

            // When no key was selected, this branch and the loop below both leave an empty list.
            // Otherwise each selected address key is expanded.
            if (commandKey2NameTable.Count == 0 && key.Count == 0)
            {
                readCmdKy = key;
            }
            else
            {

                foreach (string addr in key)
                {
                    // For example, with "A" mapped to "X|Y", "A" becomes the two keys "X" and "Y".
                    // An unmapped key is sent under its own name.
                    if (commandKey2NameTable.ContainsKey(addr))
                    {
                        string ky = (string)commandKey2NameTable[addr];
                        readCmdKy.AddRange(ky.Split('|'));
                    }
                    else
                    {
                        readCmdKy.Add(addr);
                    }

                }
            }

            // Rebuilt on every call, so a change in the targeted axes between calls changes what
            // is read. The callback counts responses against this array.
            this.cmdKey = (string[])readCmdKy.ToArray(typeof(string));

            this.resCount = 0;

            // Reset before sending, so that a signal left from the previous read cannot release
            // the wait early.
            this.manualEvent.Reset();

            SendDataIdItem sendId;
            sendId = this.protMan.WriteMulti(this.cmdKey,
                new CommandRequestResponseHandler(this.OnReadDataResponse));
            if (sendId == null)
            {
                this.lastError = this.protMan.LastError;
                return false;
            }


            //ローカルイベント受信待ち
            this.manualEvent.WaitOne();

            bool ret = true;
            //エラーコードチェック
            if (this.lastError != 0)
            {
                ret = false;
                // Only the low 16 bits of the failure are looked up. A replacement of 0 clears
                // every ResData and reports success; any other replacement is offset and the read
                // fails.
                if (swapMessageCodeTbl.ContainsKey(lastError & 0xffff))
                {
                    int newCode = (int)swapMessageCodeTbl[lastError & 0xffff];
                    if (newCode == 0)
                    {
                        for (int cnt = 0; cnt < this.cmdKey.Length; cnt++)
                        {
                            protMan.GetCommandData(this.cmdKey[cnt]).ResData = 0;
                        }
                        this.lastError = newCode;
                        ret = true;
                    }
                    else
                    {
                        this.lastError = GetLastError(newCode);
                    }
                }
            }
            // Runs after the wait on both the success path and the failure path.
            this.protMan.DeleteSendData(sendId);
            return ret;
        }

        /// <summary>
        /// プロトコルマネージャのコールバック関数
        /// 送信完了のコールバック
        /// </summary>
        /// <param name="result"></param>
        protected virtual void OnReadDataResponse(int result)
        {
            //エラー時
            if (result != 0)
            {
                // The first error releases the waiting reader at once; errors that arrive after
                // the reader is released are ignored.
                if (!this.manualEvent.WaitOne(0, false))
                {
                    this.lastError = result;
                    this.manualEvent.Set();
                }
                return;
            }

            // Counts successes only. The event is set once the count reaches the number of keys
            // sent.
            this.resCount++;
            if (this.resCount >= this.cmdKey.Length)
            {
                this.manualEvent.Set();
                return;
            }
        }

        /// <summary>
        /// commandKeyNameTableに OpenCommand.dsp(registerexcommand.ioex.mc)
        /// で、定義したキー名前を設定する
        /// </summary>
        /// <param name="name">キー名前</param>
        /// <returns></returns>
        public virtual bool SetCommandKeyName(string name)
        {



            // Adds the name to the current version list once. Repeated names are ignored, and the
            // result is always true.
            if (!this.commandKeyNameTable.Contains(name))
            {
                this.commandKeyNameTable.Add(name);
            }

            return true;


        }

        public virtual bool SetCommandKey2Name(string name, string addrMapKey)
        {
            // A repeated name replaces the earlier mapping, so the last definition wins. The
            // result is always true.
            if (commandKey2NameTable.ContainsKey(name))
            {
                commandKey2NameTable[name] = addrMapKey;
            }
            else
            {
                commandKey2NameTable.Add(name, addrMapKey);
            }

            return true;
        }

        private int GetLastError(int errorCode)
        {
            // For example, 801 gives 0x58190000 + 0x321 = 0x58190321.
            return errorCode + 0x58000000 + 0x190000;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }

    }
}
