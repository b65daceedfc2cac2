/*
 * Writes edited electro-damper values to the device in one session and reports the outcome in
 * message boxes. AddLogic attaches login, system-check, serial, NV, update and per-value write
 * logic by key, and CheckSetLogic must confirm the required ones before DoFunction runs.
 * DoFunction asks for confirmation, opens the port, logs in and tests the three flags returned by
 * CheckSystem. It then sends one write per entry of cmdWriteLgcTable with the value read from
 * dataMan, sends the update command and logs out. Error codes carry the 0x1A9A0000 offset, and a
 * swap table can replace them by their low 16 bits before display.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using MEXE02CommonLib;

namespace VT1Lib
{
    public class ElectroDamperWriteCommandFunctionImpl : IFunction, IAddLogic, ILastError, ICancelLogic, ISwapMessageCode, IErrorMessageCode, IConfirmingMessageCode, ICompleteMessageCode, IMemoryRelease
    {
        /// <summary>
        /// The setter signature stored in LgcTbl, so that AddLogic can route an object by key to
        /// the matching field.
        /// </summary>
        protected delegate void SetLogic(object o);
        protected IDocument doc;
        protected int lastError;
        protected bool breakOperation;
        protected IProtocolManager protocolMan;
        protected PortLogic portLgc;
        protected LoginLogoutLogic loginoutLgc;
        protected CheckSystemLogic chkSysLgc;
        protected CommuCommonLogic commuCommonLgc;
        protected DriveManageLogic driveManLgc;
        protected SerialLogic seriLgc;
        protected NvLogic shDnNvLgc;
        protected int getRange;
        protected int chkMessageCode;
        protected int errorTitleCode;
        protected int completeMessageCode;

        protected ErrorMessageManager errMesManager = ErrorMessageManager.GetErrorMessageManager();
        protected StatusBarManager statusBarMan = StatusBarManager.GetStatusBarManager();
        /// <summary>
        /// Maps AddLogic keys to setter delegates; an object given under any other key is not
        /// stored in a field.
        /// </summary>
        protected Hashtable LgcTbl = new Hashtable();
        protected Hashtable resourceTable = new Hashtable();
        protected Hashtable chkMessageCodeTbl = new Hashtable();
        protected Hashtable swapMessageCodeTbl = new Hashtable();
        /// <summary>
        /// Holds the write logic for each data key. DoFunction writes one value for each entry,
        /// read from dataMan through that same key.
        /// </summary>
        protected Hashtable cmdWriteLgcTable = new Hashtable();
        protected IEditDataManager dataMan;
 

        protected CmdWriteLogicV2 upDateLgc;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="doc">Instance of IDocument interface which this class has</param>
        public ElectroDamperWriteCommandFunctionImpl(IDocument doc, IEditDataManager dataMan)
        {
            this.doc = doc;
 
            this.dataMan = dataMan;
            // set logic table
            LgcTbl.Add("LoginLogoutLogic", new SetLogic(SetLoginoutLgc));
            LgcTbl.Add("SerialLogic", new SetLogic(SetSeriLgc));
            LgcTbl.Add("CheckSystemLogic", new SetLogic(SetChkSysLgc));
            LgcTbl.Add("ShutDownNvLogic", new SetLogic(SetShutDownNvLgc));
            LgcTbl.Add("UpdateLogic", new SetLogic(SetUpdateLogic));

 
            // ProtocolManager must already be a document property. The port logic and common
            // communication logic are built here from the document, not through AddLogic.
            protocolMan = (IProtocolManager)doc.GetProperty("ProtocolManager");

            portLgc = new PortLogic(doc);
            commuCommonLgc = new CommuCommonLogic(protocolMan);

        }

        /// <summary>
        /// Cancel
        /// </summary>
        public virtual void ShutDownCancelProcess()
        {
            commuCommonLgc.Cancel();
            protocolMan.ClearSendData();
            // The NV logic is optional. When it is attached, it is reinitialized with getRange,
            // and a failure keeps its error.
            if (shDnNvLgc != null && !shDnNvLgc.InitializeNv(getRange))
            {
                lastError = shDnNvLgc.LastError;
            }
        }

        public virtual void ShutDownClearSendData()
        {
        }
        public virtual void CancelProcess()
        {
        }

        #region ISwapMessageCode メンバ
        public virtual bool AddSwapMessageCode(int orgCode, int newCode)
        {
            // Each original code can be swapped only once; a second mapping for the same code is
            // refused with 801.
            if (swapMessageCodeTbl.ContainsKey(orgCode))
            {
                SetLastError(801);
                return false;
            }
            else
            {
                swapMessageCodeTbl.Add(orgCode, newCode);
                return true;
            }
        }
        #endregion

        #region IAddLogic メンバ

        /// <summary>
        /// ロジックの追加
        /// </summary>
        /// <param name="key">プロパティの設定キー</param>
        /// <param name="o">プロパティに設定するオブジェクト</param>
        /// <returns>true:成功 false:失敗</returns>
        public bool AddLogic(string key, object o)
        {
            // An empty key or a null object fails with 800.
            if (key.Equals("") || o == null)
            {
                SetLastError(800);
                return false;
            }
            // A key found in LgcTbl stores the object in its field, and an unknown key is not an
            // error. The CmdWriteLogic2V2 check runs independently, so such an object also goes
            // into the write table under the same key.
            SetLogic setLgc = (SetLogic)LgcTbl[key];
            if (setLgc != null)
            {
                setLgc(o);
            }
            if ((o is CmdWriteLogic2V2))
            {
                SetCmdWriteLogicTable(key, (CmdWriteLogic2V2)o);
            }
            return true;
        }

        #endregion

        #region IFunction メンバ

        /// <summary>
        /// ロジックのチェック
        /// </summary>
        /// <returns>true:成功 false:失敗</returns>
        public virtual bool CheckSetLogic()
        {
            // Serial and NV logic are optional. The port, login, system-check and update logic are
            // required, together with at least one write logic.
            if (portLgc == null ||
                loginoutLgc == null ||
                chkSysLgc == null ||
                cmdWriteLgcTable.Count == 0 ||
                upDateLgc == null)
            {
                SetLastError(800);
                return false;
            }
            return true;
        }

        #region ICancelLogic メンバ

        /// <summary>
        /// 中止をチェックするフラグのセット/ゲッター
        /// このクラスでは不使用
        /// </summary>
        public virtual bool BreakOperation
        {
            get
            {
                return breakOperation;
            }
            set
            {
                breakOperation = value;
            }
        }
        #endregion

        /// <summary>
        /// ロジックの実行
        /// </summary>
        /// <returns>true:成功 false:失敗</returns>
        public virtual bool DoFunction()
        {
            lastError = 0;
            if (chkMessageCode != 0)
            {
                // When a confirmation code is set, any answer other than Yes ends the run and
                // returns true with no message shown.
                if (errMesManager.SetError(chkMessageCode, MessageBoxButtons.YesNo) != DialogResult.Yes)
                {
                    return true;
                }
            }
            // シリアルポートと通信パラメータの設定
            if (!portLgc.Open())
            {
                // A failed open keeps the port's error and skips login entirely, but it still
                // closes the port and sets the status bar offline.
                lastError = portLgc.LastError;
                portLgc.Close();
                statusBarMan.SetOffline();
            }
            else
            {
                // 無応答発生時実行メソッドのデリゲートを作る
                CommandRequestResponseHandler handler = new CommandRequestResponseHandler(OnErrorResponse);
                // OnErrorResponse is passed as the handler, so a code reported during the session
                // is written into lastError.
                if (!loginoutLgc.Login(handler))
                {
                    // 通信エラー処理
                    CommErrorProcess(loginoutLgc.LastError);
                }
                else
                {
                    bool isBitOn;
                    bool isWritable;
                    bool isMounting;
                    // The system check is cast to CheckSystemLogic2V2Impl. Its three out flags are
                    // tested in the order shown, and the first one that is false picks the error
                    // code.
                    if (!((CheckSystemLogic2V2Impl)chkSysLgc).CheckSystem(out isMounting, out isWritable, out isBitOn))
                    {
                        // The check's error is stored and also passed on, and then the session is
                        // logged out and the port closed.
                        CommErrorProcess(lastError = chkSysLgc.LastError);
                    }
                    else if (!isMounting)
                    {
                        // 16進編集中断エラー            
                        SetLastError(5648);
                        CommErrorProcess();
                    }
                    else if (!isWritable)
                    {
                        // ドライブの書込み禁止エラー
                        SetLastError(5649);
                        CommErrorProcess();
                    }
                    else if (!isBitOn)
                    {
                        // エラー状態を見て下さいエラー
                        SetLastError(5657);
                        CommErrorProcess();
                    }
                    else
                    {
                        #region Write Normal Element
                        // Hashtable enumeration does not follow insertion order, so the order of
                        // writes among keys is not fixed. The first failed write stops the loop
                        // with its error.
                        foreach (string logicName in cmdWriteLgcTable.Keys)
                        {
                            CmdWriteLogic2V2 writeLgc = (CmdWriteLogic2V2)cmdWriteLgcTable[logicName];
                            // The variable named gid holds the value read from dataMan at the
                            // local-data id mapped from the logic key. It is sent as decimal text,
                            // so 300 is written as "300".
                            int gid = dataMan.GetValue(((ElectroDamperInformationDataManagerImpl)dataMan).GetLocalDataGid(logicName));
                            if (writeLgc != null)
                            {
                                int writeValue = gid;
                                if (!writeLgc.WriteCmd(writeValue.ToString()))
                                {
                                    lastError = writeLgc.LastError;
                                    break;
                                }
                            }
                        }
                        #endregion
                        // Any earlier error, including one set through OnErrorResponse, skips the
                        // update command.
                        if (lastError != 0)
                        {
                            // 通信エラー処理
                            CommErrorProcess();
                        }
                        else
                        {
                            #region Update
                            // The update command runs after all writes, and its failure is kept.
                            // CommErrorProcess then logs out and closes the port on success as
                            // well as on failure.
                            if (upDateLgc != null)
                            {
                                if (!upDateLgc.WriteCmd())
                                {
                                    lastError = upDateLgc.LastError;
                                }
                            }
                            // 通信エラー処理
                            CommErrorProcess();
                            #endregion
                        }
                    }
                }
            }
            // A lastError of 0 shows the complete message, if one is set, and returns true.
            if (lastError == 0)
            {
                if (completeMessageCode != 0)
                {
                    errMesManager.SetError(completeMessageCode, MessageBoxButtons.OK);
                }
                return true;
            }
            else if (lastError == GetLastError(5453))
            {
                // Write Error
                errMesManager.SetError(lastError, MessageBoxButtons.OK);
                return false;
            }
            else
            {
                // Code 5453 with this offset is shown directly, without a title. Any other code is
                // first looked up in the swap table by its low 16 bits; for example, 0x1A9A1611
                // masks to 0x1611, which is 5649. A hit is re-offset and then shown under
                // errorTitleCode.
                int tmpLastError = lastError;
                // エラー文言差し替え
                if (swapMessageCodeTbl.ContainsKey(lastError & 0xffff))
                {
                    tmpLastError = GetLastError((int)swapMessageCodeTbl[lastError & 0xffff]);
                }
                errMesManager.SetError(errorTitleCode, tmpLastError, MessageBoxButtons.OK);
                return false;
            }
        }
        public virtual void OnPollingMultiResponse(int result)
        {
        }


        /// <summary>
        /// 通信エラー処理
        /// </summary>
        /// <param name="lasterror">通信エラーのエラーコード</param>
        protected virtual void CommErrorProcess(int lasterror)
        {
            // Stores the given code so that Logout receives it, and then runs the shared cleanup.
            lastError = lasterror;
            CommErrorProcess();
        }

        /// <summary>
        /// 通信エラー時の後処理
        /// </summary>
        protected virtual void CommErrorProcess()
        {
            // Logout receives the current error code, so it gets 0 after a successful write.
            // Closing the port and setting the status offline follow in every case.
            loginoutLgc.Logout(lastError);
            portLgc.Close();
            statusBarMan.SetOffline();
        }

        /// <summary>
        /// 通信エラー・キャンセル時の処理
        /// </summary>
        /// <param name="result">エラーコード</param>
        public virtual void OnErrorResponse(int result)
        {
            // Called through the handler given to Login; it overwrites lastError with the reported
            // code.
            lastError = result;
        }

        private void SetLoginoutLgc(object o)
        {
            loginoutLgc = (LoginLogoutLogic)o;
        }

        private void SetChkSysLgc(object o)
        {
            chkSysLgc = (CheckSystemLogic)o;
        }

        protected virtual void SetSeriLgc(object o)
        {
            seriLgc = (SerialLogic)o;
        }


        protected virtual void SetShutDownNvLgc(object o)
        {
            shDnNvLgc = (NvLogic)o;
        }

        protected virtual void SetCmdWriteLogicTable(string keyname, CmdWriteLogic2V2 o)
        {
            // The first logic registered under a key is kept; later ones with the same key are
            // ignored without an error.
            if (!(cmdWriteLgcTable.ContainsKey(keyname)))
            {
                cmdWriteLgcTable.Add(keyname, o);
            }
        }

        protected virtual void SetUpdateLogic(object o)
        {
            upDateLgc = (CmdWriteLogicV2)o;
        }

        #endregion

        #region IConfirmingMessageCode メンバ

        /// <summary>
        /// 確認メッセージのメッセージコードをメンバ変数にセットする
        /// </summary>
        public virtual int ConfirmingMessageCode
        {
            set
            {
                chkMessageCode = value;
            }
        }
        #endregion

        #region IErrorMessageCode メンバ

        /// <summary>
        /// Errorメッセージ文言のメッセージコードをメンバ変数にセットする
        /// </summary>
        public virtual int ErrorMessageCode
        {
            set
            {
                // Stored already offset; DoFunction shows it as it is.
                errorTitleCode = GetLastError(value);
            }
        }
        #endregion

        #region ICompleteMessageCode メンバ
        /// <summary>
        /// Completeメッセージ文言のメッセージコードをメンバ変数にセットする
        /// </summary>
        public int CompleteMessageCode
        {
            set
            {
                completeMessageCode = value;
            }
        }
        #endregion

        #region ILastError メンバ

        /// <summary>
        ///  Get last error
        /// </summary>
        /// <returns>Last Error code</returns>

        public virtual int LastError
        {
            get
            {
                return lastError;
            }
        }

        #endregion

        /// <summary>
        ///  Get DLL code from common error code.
        /// </summary>
        /// <param name="errorCode">common error code.</param>
        /// <returns>DLL's error code</returns>
        private int GetLastError(int errorCode)
        {
            // Adds this class's base, so 5649 becomes 0x1A9A0000 + 0x1611 = 0x1A9A1611. Because
            // the base has zero low 16 bits, masking with 0xffff recovers any original code below
            // 0x10000.
            return errorCode + 0x18000000 + 0x29A0000;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }

        #region IMemoryRelease メンバ

        public virtual void MemoryRelease()
        {
            ((MemoryRelease)new MemoryRelease()).MemRelease(this);

        }

        #endregion
    }
}
