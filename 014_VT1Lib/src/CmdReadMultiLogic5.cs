/*
 * Sends a set of command keys to the protocol manager in one multi-write and blocks the caller
 * until every command has answered or the first error arrives. Keys are kept per protocol version:
 * AddCommandVersionTable or the ProtocolVersion setter picks the list that SetCmdKey appends to
 * and ReadData sends. After the wait, ReadData turns the recorded error into its result and can
 * remap it through the table filled by AddSwapMessageCode.
 */
using System.Linq;
using System.Collections;
using System.Threading;
using System.Windows.Forms;

using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
    public class CmdReadMultiLogic5 : IProtocolVersion, ILastError, ISwapMessageCode
    {
        protected int lastError;
        public int LastError { get { return lastError; } }

        protected IProtocolManager protMan;
        /// <summary>
        /// Starts unsignalled. ReadData resets it before each send and OnReadDataResponse sets it,
        /// which carries completion from the response callback back to the waiting ReadData.
        /// </summary>
        protected ManualResetEvent manualEvent = new ManualResetEvent(false);
        protected string viewManName = "";
        /// <summary>
        /// Counts successful responses in the current ReadData; it is reset at the start of each
        /// call and compared with the number of keys sent.
        /// </summary>
        protected int resCount;
        /// <summary>
        /// Snapshot of the active key list taken by ReadData, so the response handler compares
        /// against the keys actually sent.
        /// </summary>
        protected string [] cmdKey;

        //多変数ラダー実装追加パラメータ
        protected ArrayList commandKeyNameTable = new ArrayList();
        /// <summary>
        /// Maps a version string to its own key list. After AddCommandVersionTable,
        /// commandKeyNameTable is the list stored here for that version; keys added before any
        /// version is registered go to the initial list, which no version refers to.
        /// </summary>
        protected Hashtable commandVersionTable = new Hashtable();
        protected string protocolVersion = "";

        /// <summary>
        /// Registers a remap from the low 16 bits of an error code to a replacement. A second entry
        /// for the same original code is refused with ERROR_LV_23, and the first entry stays.
        /// </summary>
        public bool AddSwapMessageCode(int orgCode, int newCode) {
            if (swapMessageCodeTbl.ContainsKey(orgCode)) {
                SetLastError(ErrorLevel.ERROR_LV_23);
                return false;
            }
            swapMessageCodeTbl.Add(orgCode, newCode);
            return true;
        }
        protected Hashtable swapMessageCodeTbl = new Hashtable();

        /// <summary>
        /// Creates an empty key list for a new version or reuses the existing one, and in both
        /// cases makes it the list SetCmdKey fills. Calling it twice for one version keeps
        /// appending to the same list.
        /// </summary>
        public virtual bool AddCommandVersionTable(string versionNo) {
            if (!commandVersionTable.ContainsKey(versionNo)) {
                ArrayList table = new ArrayList();
                commandVersionTable.Add(versionNo, table);
                commandKeyNameTable = table;
            } else {
                commandKeyNameTable = (ArrayList)commandVersionTable[versionNo];
            }
            return true;
        }

        public string ProtocolVersion {
            get { return protocolVersion; }
            set {
                protocolVersion = value;
                // The version must already be registered through AddCommandVersionTable; for an
                // unknown version the Hashtable indexer yields null and the active list becomes
                // null.
                commandKeyNameTable = (ArrayList)commandVersionTable[protocolVersion];
            }
        }
        
        // コンストラクタ
        // 変数名：viewManName追加
        public CmdReadMultiLogic5(IProtocolManager protMan,string viewManName) {
            this.protMan = protMan;
            this.viewManName = viewManName;
        }

        // ビューマネージャ名取得プロパティ
        public string ViewManName {
            get {
                return viewManName;
            }
        }

        public virtual void SetCmdKey(string key) {
            commandKeyNameTable.Add(key);
        }



        public virtual bool ReadData() {
            resCount = 0;
            lastError = (int)MEXE02ErrorCode.Success;
            // Copying to an array fixes the key set and its order for this request.
            cmdKey = (string [])commandKeyNameTable.ToArray(typeof(string));
            manualEvent.Reset();
            SendDataIdItem sd = protMan.WriteMulti(cmdKey, OnReadDataResponse);
            if (sd == null) {
                lastError = ((ILastError)protMan).LastError;
                return false;
            }
            // Blocks with no timeout until OnReadDataResponse signals completion or the first
            // error.
            manualEvent.WaitOne();
            bool ret = true;
            if (lastError != (int)MEXE02ErrorCode.Success){
                ret = false;
                // Only the low 16 bits select a remap. A mapped value of 0 turns the failure into
                // success and zeroes ResData of every sent command; any other value becomes the
                // error, e.g. mapped 5 gives 5 + 0x58000000 + 0x1F0000 = 0x581F0005.
                if(swapMessageCodeTbl.ContainsKey(lastError & 0xffff)) {
                    int code = (int)swapMessageCodeTbl[lastError & 0xffff];
                    if (code == 0) {
                        for (int i = 0; i < cmdKey.Length; i++) {
                            protMan.GetCommandData(cmdKey[i]).ResData = 0;
                        }
                        lastError = code;
                        ret = true;
                    } else {
                        lastError = GetLastError(code);
                    }
                }
            }
            // The send item is deleted after a successful wait and after an error response alike,
            // but not when WriteMulti returned null.
            protMan.DeleteSendData(sd);
            return ret;
        }

        protected virtual void OnReadDataResponse(int result) {
            if (result != 0) {
                // Errors that arrive after the reader is released are ignored.
                if (!manualEvent.WaitOne(0, false)) {
                    lastError = result;
                    manualEvent.Set();
                }
                return;
            }
            // Successful responses are only counted; with three keys, the third success releases
            // ReadData.
            resCount++;
            if (resCount >= cmdKey.Length) { // 途中準正常になっても準正常終了はなし
                manualEvent.Set();
            }
        }

        // エラー監視：だめなら追加(マスタへ)
        #region "Error管理"
        private int GetLastError(int errorCode) {
            // Builds the code by adding a fixed level and a class-specific word, e.g. code 0x17
            // gives 0x581F0017.
            int level = 0x58000000;
            return errorCode + level + 0x1F0000;
        }

        private void SetLastError(int errorCode) {
            lastError = GetLastError(errorCode);
        }
        #endregion
    }
}
