/*
 * Runs one batched read of a list of protocol command keys and blocks until every response or the
 * first error has arrived. Keys are kept per protocol version: AddCommandVersionTable creates or
 * selects the list for a version and makes it current, SetCmdKey appends to the current list, and
 * the ProtocolVersion setter switches the current list. ReadData snapshots the current list and
 * hands it to the protocol manager's WriteMulti with OnReadDataResponse as the callback. It then
 * waits on a ManualResetEvent that the callback sets. After the wait, error codes registered
 * through AddSwapMessageCode can replace the failure or turn it into success.
 */
using System.Collections;
using MEXE02CommonLib;
using System.Threading;

namespace VT1Lib
{
    public class CmdReadMultiLogic3 : IProtocolVersion, ILastError, ISwapMessageCode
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

        /// <summary>
        /// Maps an original error code, compared with the low 16 bits of a failure, to its
        /// replacement. A replacement of 0 makes ReadData treat that failure as success.
        /// </summary>
        protected Hashtable swapMessageCodeTbl = new Hashtable();
        protected string viewManName = "";

        public CmdReadMultiLogic3(IProtocolManager protMan, string viewManName)
        {
            this.protMan    = protMan;
            this.viewManName = viewManName;
        }

        #region ILastError メンバー

        public int LastError
        {
            get { return this.lastError; }
        }

        #endregion

        #region ISwapMessageCode メンバー

        public bool AddSwapMessageCode(int orgCode, int newCode)
        {
            // Each original code can be registered only once. A second registration keeps the
            // first mapping and reports 801 through GetLastError, which gives 0x58170000 + 0x321 =
            // 0x58170321.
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
				// A new version gets an empty list that becomes current, so the SetCmdKey calls
				// that follow land in it. Adding the same version again only reselects its
				// existing list and keeps its keys.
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
                // The Hashtable returns null for a version that was never passed to
                // AddCommandVersionTable, so a version must be added before it is selected here.
                this.commandKeyNameTable = (ArrayList)this.commandVersionTable[this.protocolVersion];
            }
        }

        public string ViewManName
        {
            get
            {
                return viewManName;
            }
        }

        /// <summary>
        /// コマンドキーリストにキーを登録
        /// </summary>
        /// <param name="key">
        /// コマンドキー（変換アドレスマップに登録してあるキー）
        /// ※1対のコマンドヘッダとレスポンスヘッダに対応
        /// </param>
        public virtual void SetCmdKey(string key)
        {
            // Appends to whichever version list is current. Duplicates are kept, so a key set
            // twice is sent twice.
            this.commandKeyNameTable.Add(key);
        }

        /// <summary>
        /// 指定対象軸のに対応して、データの読み処理を実施する
        /// </summary>
        /// <returns></returns>true:成功
        public virtual bool ReadData()
        {
            this.lastError = 0;
            this.resCount = 0;
            // Snapshot of the current version's keys. The callback compares its count of responses
            // with the length of this array.
            this.cmdKey = (string[])this.commandKeyNameTable.ToArray(typeof(string));

            // Reset before sending, so that a signal left from the previous read cannot release
            // the wait early.
            this.manualEvent.Reset();

            SendDataIdItem sendId;
            sendId = this.protMan.WriteMulti(this.cmdKey,
                new CommandRequestResponseHandler(this.OnReadDataResponse));
            // A null id means nothing was queued, so there is nothing to wait for or delete, and
            // the manager's own error is returned unchanged.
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
                // Only the low 16 bits are looked up. For example, a failure 0x12340321 matches an
                // entry registered for 0x0321 (801). A failure whose low half is not registered
                // keeps its raw code.
                if (swapMessageCodeTbl.ContainsKey(lastError & 0xffff))
                {
                    int newCode = (int)swapMessageCodeTbl[lastError & 0xffff];
                    // A replacement of 0 clears ResData of every command that was sent and reports
                    // success with lastError 0. Any other replacement is offset by GetLastError,
                    // and the read still fails.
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
            if ( this.resCount >= this.cmdKey.Length )
            {
                this.manualEvent.Set();
                return;
            }
        }

        private int GetLastError(int errorCode)
        {
            // Adds the fixed offset 0x58170000 to a small code, so 801 becomes 0x58170321.
            return errorCode + 0x58000000 + 0x170000;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }

    }
}
