/*
 * Runs a one-time command write to a connected device as a configurable function. The constructor
 * maps logic names to setters, and AddLogic fills the logic fields from outside. CheckSetLogic
 * confirms that the required logics exist. DoFunction then opens the port, logs in, checks line,
 * door and USB state, writes the command plus an optional update command, and finally logs out and
 * closes the port. Every step reports through the shared lastError field, whose final value
 * selects an error dialog, the completion message or nothing. Message codes and the swap table
 * must be set before DoFunction runs.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// ワンタイム書き込みコマンドファンクションクラス
    /// </summary>
    public class OneTimeWriteCommandFunctionImpl : IFunction, IAddLogic, ILastError, ICancelLogic, ISwapMessageCode, IErrorMessageCode, IConfirmingMessageCode, ICompleteMessageCode, IMemoryRelease
    {
        /// <summary>
        /// 関数を定義する際に使用する構文様式の定義
        /// </summary>
        /// <param name="o">
        /// 定義のクラス
        /// </param>
        protected delegate void SetLogic(Object o);

        /// <summary>
        /// ドキュメント
        /// </summary>
        protected IDocument doc;
        /// <summary>
        /// errorLog
        /// </summary>
        protected int lastError;
        /// <summary>
        /// ブレークオペレーション
        /// </summary>
        protected bool breakOperation;
        /// <summary>
        /// エラーメッセージ管理
        /// </summary>
        protected ErrorMessageManager errMesManager = ErrorMessageManager.GetErrorMessageManager();
        /// <summary>
        /// ステータスバー
        /// </summary>
        protected StatusBarManager statusBarMan = StatusBarManager.GetStatusBarManager();
        /// <summary>
        /// プロトコル管理
        /// </summary>
        protected IProtocolManager protocolMan;
        /// <summary>
        /// PortLogic::通信ポートのオープン・クローズ
        /// </summary>
        protected PortLogic portLgc;
        /// <summary>
        /// ログイン・ログアウト
        /// </summary>
        protected LoginLogoutLogic loginoutLgc;
        /// <summary>
        /// CheckSystemLogic::システム上で処理中か検出
        /// </summary>
        protected CheckSystemLogic chkSysLgc;
        /// <summary>
        /// CommuCommonLogic::通信処理共通
        /// </summary>
        protected CommuCommonLogic commuCommonLgc;
        /// <summary>
        /// DriveManageLogic::駆動系移行
        /// </summary>
        protected DriveManageLogic driveManLgc;
        /// <summary>
        /// SerialLogic::シリアル番号の読み取り
        /// </summary>
        protected SerialLogic seriLgc;
        /// <summary>
        /// NvLogic::不揮発メモリの初期化(終了時)
        /// </summary>
        protected NvLogic shDnNvLgc;

        /// <summary>
        /// ロジック用ハッシュテーブル
        /// </summary>
        protected Hashtable LgcTbl = new Hashtable();
        /// <summary>
        /// リソース用ハッシュテーブル
        /// </summary>
        protected Hashtable resourceTable = new Hashtable();
        /// <summary>
        /// 確定メッセージコード
        /// </summary>
        protected int chkMessageCode = 0;
        /// <summary>
        /// 確定メッセージコードテーブル
        /// </summary>
        protected Hashtable chkMessageCodeTbl = new Hashtable();
        /// <summary>
        /// 確定メッセージの初期範囲
        /// </summary>
        protected int getRange=0;
        /// <summary>
        /// スワップメッセージコードテーブル
        /// </summary>
        protected Hashtable swapMessageCodeTbl = new Hashtable();
        /// <summary>
        /// タイトルコード
        /// </summary>
        protected int errorTitleCode = 0;
        /// <summary>
        /// 完了メッセージコード
        /// </summary>
        protected int completeMessageCode = 0;
        /// <summary>
        /// CmdWriteLogic::コマンドライト処理
        /// </summary>
        protected CmdWriteLogicV2 cmdWriteLgc;
        /// <summary>
        /// 初期化用CmdWrite
        /// </summary>
        protected CmdWriteLogicV2 upDateLgc;

        /// <summary>
        /// OneTimeWriteCommandFunctionImpl クラスのコンストラクタ
        /// </summary>
        /// <param name="doc">IDocument doc</param>
        public OneTimeWriteCommandFunctionImpl(IDocument doc)
        {
            // Each key added to LgcTbl below is a name that AddLogic acts on. The matching setter
            // casts the passed object to its field's type, so an object of the wrong type throws
            // InvalidCastException during the AddLogic call.
            this.doc = doc;
            LgcTbl.Add("LoginLogoutLogic", new SetLogic(this.SetLoginoutLgc));
            LgcTbl.Add("SerialLogic", new SetLogic(this.SetSeriLgc));
            LgcTbl.Add("CheckSystemLogic", new SetLogic(this.SetChkSysLgc));
            // The key ShutDownNvLogic fills shDnNvLgc, which ShutDownCancelProcess uses for its NV
            // reset.
            LgcTbl.Add("ShutDownNvLogic", new SetLogic(SetShutDownNvLgc));
            LgcTbl.Add("CmdWriteLogic", new SetLogic(this.SetCmdWriteLogic));
            LgcTbl.Add("UpdateLogic", new SetLogic(this.SetUpdateLogic));
            // ProtocolManager is read from the document once, here. The port logic and the shared
            // communication logic are built in the constructor, so they exist before CheckSetLogic
            // runs, unlike the logics supplied through AddLogic.
            protocolMan = (IProtocolManager)doc.GetProperty("ProtocolManager");
            portLgc = new PortLogic(doc);
            commuCommonLgc = new CommuCommonLogic(protocolMan);
        }

        /// <summary>
        /// シャットダウン時のキャンセル処理
        /// </summary>
        public virtual void ShutDownCancelProcess()
        {
            // Cancellation and clearing of send data happen whether or not an NV logic was
            // supplied. The NV reset below is attempted only when one was.
            commuCommonLgc.Cancel();
            protocolMan.ClearSendData();
            // When the NV logic is absent, this step is skipped. When InitializeNv(getRange)
            // fails, its error replaces lastError; success leaves lastError untouched.
            if ((shDnNvLgc != null) && (!shDnNvLgc.InitializeNv(getRange)))
            {
                lastError = shDnNvLgc.LastError;
            }
        }

        /// <summary>
        /// シャットダウンの終了時に送信データクリア
        /// </summary>
        public virtual void ShutDownClearSendData()
        {
        }

        /// <summary>
        /// キャンセル処理
        /// </summary>
        public virtual void CancelProcess()
        {
        }

        /// <summary>
        /// 実行停止関連指定時のエラーメッセージコードの付け替えテーブル
        /// </summary>
        /// <param name="orgCode">orgCode</param>
        /// <param name="newCode">newCode</param>
        public virtual bool AddSwapMessageCode(int orgCode, int newCode)
        {
            // A second mapping for the same original code is refused with code 801, stored
            // prefixed (801 = 0x321 becomes 0x1A7F0321). The first mapping stays in place.
            if (swapMessageCodeTbl.ContainsKey(orgCode))
            {
                SetLastError(801);
                return (false);
            }
            swapMessageCodeTbl.Add(orgCode, newCode);
            return (true);
        }

        /// <summary>
        /// ロジックをセット
        /// </summary>
        /// <param name="key">キー</param>
        /// <param name="o">オブジェクト</param>
        public bool AddLogic(string key, Object o)
        {
            SetLogic logic;
            // An empty key or a null object fails with 800. A non-empty key that is not in LgcTbl
            // is ignored and still returns true, so a wrong key only surfaces later through
            // CheckSetLogic, and only if it was meant for a required logic.
            if (key.Equals("") || o == null)
            {
                SetLastError(800);
                return (false);
            }
            logic = (SetLogic)LgcTbl[key];
            if (logic != null)
            {
                logic.Invoke(o);
            }
            return (true);
        }

        /// <summary>
        /// チェックセットロジック
        /// </summary>
        /// <returns>処理結果</returns>
        public virtual bool CheckSetLogic()
        {
            // Only the port, login/logout, system-check and command-write logics are required; the
            // serial, shutdown NV and update logics may stay null. Any missing required logic
            // gives code 800, stored as 0x1A7F0320.
            if ((portLgc == null) ||
                (loginoutLgc == null) ||
                (chkSysLgc == null) || (cmdWriteLgc == null))
            {
                SetLastError(800);
                return (false);
            }
            return (true);

        }

        /// <summary>
        /// オペレーションブレークフラグ
        /// </summary>
        /// <value>breakOperation</value>
        public virtual bool BreakOperation
        {
            get { return breakOperation; }
            set { breakOperation = value; }
        }

        /// <summary>
        /// 処理関数
        /// </summary>
        /// <returns>処理結果</returns>
        public virtual bool DoFunction()
        {
            // Clearing lastError stops an error from an earlier run leaking into this one. Later
            // steps assign it, and the reporting block at the end reads it.
            lastError = 0;

            // A nonzero confirmation code shows a Yes/No prompt. Any answer other than Yes ends
            // the run before the port is opened and returns true, with no message shown.
            if (chkMessageCode != 0)
            {
                if (DialogResult.Yes != errMesManager.SetError(chkMessageCode,
                       MessageBoxButtons.YesNo))
                {
                    return (true);
                }
            }

            //通信ポートのオープン開始
            if (!portLgc.Open())
            {
                // When the port fails to open, it is still closed and the status bar is set
                // offline, but no logout is attempted because no login took place.
                lastError = portLgc.LastError;
                portLgc.Close();
                statusBarMan.SetOffline();
            }
            else
            {
                // Device errors reported during the session arrive through OnErrorResponse, which
                // overwrites lastError with the reported value.
                CommandRequestResponseHandler errorHandler =
                    new CommandRequestResponseHandler(this.OnErrorResponse);
                //ログイン開始
                if (!loginoutLgc.Login(errorHandler))
                {
                    // A failed login still goes through CommErrorProcess, so Logout is called with
                    // the login error before the port closes.
                    CommErrorProcess(loginoutLgc.LastError);
                }
                else
                {
                    bool lineExit, doorClosed, USBMode;  //USB接続時 trueを返す
                    // The system check needs the concrete CheckSystemLogic2V2Impl type. A
                    // different CheckSystemLogic set through AddLogic passes CheckSetLogic but
                    // throws InvalidCastException here. The three out flags are tested in order:
                    // line mode, door, then USB mode.
                    if(!((CheckSystemLogic2V2Impl)chkSysLgc).CheckSystem(out lineExit,out doorClosed,out USBMode))
                    {
                        // The assignment inside the call stores the check's error in lastError and
                        // passes the same value on.
                        CommErrorProcess(lastError=chkSysLgc.LastError);
                    }
                    // ラインモードチェック
                    else if (!lineExit)
                    {
                        // The line mode, door and USB failures use local codes. For example, 5648
                        // is stored as 0x1A7F0000 + 0x1610 = 0x1A7F1610, whose low 16 bits match a
                        // swap table key of 5648.
                        SetLastError(5648);
                        CommErrorProcess();
                    }
                    //ドアチェック
                    else if (!doorClosed)
                    {
                        SetLastError(5649);
                        CommErrorProcess();
                    }
                    else if (!USBMode)
                    {
                        SetLastError(5657);
                        CommErrorProcess();
                    }
                    //処理中が実行可能かチェック
                    else if (!cmdWriteLgc.WriteCmd())
                    {
                        // A failed command write keeps the write logic's own error code, without
                        // this class's prefix.
                        lastError = cmdWriteLgc.LastError;
                        CommErrorProcess();
                    }
                    else
                    {
                        //UpDateコマンドの書き込み
                        if (upDateLgc != null)
                        {
                            if (!upDateLgc.WriteCmd())
                            {
                                lastError = upDateLgc.LastError; 
                            }
                        }

                        // CommErrorProcess also runs on success. It logs out with lastError (0
                        // when both writes succeeded) and closes the port, so every path that
                        // opened the port also closes it.
                        CommErrorProcess();
                    }
                }
            }

            // A nonzero lastError shows an error and returns false. A zero value shows the
            // completion message, if one is set, and returns true.
            if (lastError != 0)
            {
                // This class's code 5453 (0x1A7F154D) is shown on its own. Every other error is
                // shown under errorTitleCode, after a possible swap.
                if (lastError != GetLastError(5453))
                {
                    // エラーコードチェンジ
                    int intSetErrorMsg = lastError;
                    // The swap table is keyed by raw codes, so only the low 16 bits are compared:
                    // 0x1A7F1610 & 0xFFFF = 5648. The replacement code is given this class's
                    // prefix before display, whatever module produced the original error.
                    if (swapMessageCodeTbl.ContainsKey(lastError & 0xFFFF))
                    {
                        int errorCode = (int)swapMessageCodeTbl[lastError & 0xFFFF];

                        intSetErrorMsg = GetLastError(errorCode);
                    }

                    // errorTitleCode already holds a prefixed code from the ErrorMessageCode
                    // setter.
                    errMesManager.SetError(errorTitleCode, intSetErrorMsg,
                       MessageBoxButtons.OK);
                }
                else
                {
                    // The 5453 code serves as the message itself, with no title code.
                    errMesManager.SetError(lastError,
                       MessageBoxButtons.OK);
                }
            }
            else
            {
                if (completeMessageCode != 0)
                {
                    errMesManager.SetError(completeMessageCode,
                       MessageBoxButtons.OK);
                }
                return (true);
            }
            return (false);
        }
        
        /// <summary>
        /// 通信関連のエラー処理
        /// </summary>
        /// <param name="lasterror">lasterror</param>
        protected virtual void CommErrorProcess(int lasterror)
        {
            // The given code is stored before the shared cleanup so that Logout receives it.
            lastError = lasterror;
            CommErrorProcess();
        }

        /// <summary>
        /// 通信関連のエラー処理
        /// </summary>
        protected virtual void CommErrorProcess()
        {
            // Logout runs first, then the port closes and the status bar shows offline. DoFunction
            // relies on this sequence to end every session once the port has opened.
            loginoutLgc.Logout(lastError);
            portLgc.Close();
            statusBarMan.SetOffline();
        }

        /// <summary>
        /// 要求コマンド受信ハンドラ定義クラス (要求コマンドへOM(02)で応答)
        /// </summary>
        /// <param name="result">result</param>
        public virtual void OnErrorResponse(int result)
        {
            // The new value replaces the old one rather than combining with it, so the last
            // reported response wins until DoFunction overwrites it with a step's own error.
            lastError = result;
        }

        /// <summary>
        /// ログインオブジェクトをセット 
        /// </summary>
        /// <param name="o">o</param>
        void SetLoginoutLgc(Object o)
        {
            loginoutLgc = (LoginLogoutLogic)o;
        }

        /// <summary>
        /// チェックシステムオブジェクトをセット 
        /// </summary>
        /// <param name="o">o</param>
        void SetChkSysLgc(Object o)
        {
            chkSysLgc = (CheckSystemLogic)o;
        }


        /// <summary>
        /// シリアルロジックをセット
        /// </summary>
        /// <param name="o">o</param>
        protected virtual void SetSeriLgc(Object o)
        {
            seriLgc = (SerialLogic)o;
        }


        /// <summary>
        /// ライトコマンドロジッククラスをセット 
        /// </summary>
        /// <param name="o">o</param>
        protected virtual void SetCmdWriteLogic(Object o)
        {
            cmdWriteLgc = (CmdWriteLogicV2)o;
        }

        /// <summary>
        /// ShutDownNv処理クラスをセット
        /// </summary>
        /// <param name="o">o</param>
        protected virtual void SetShutDownNvLgc(Object o)
        {
            shDnNvLgc = (NvLogic)o;
        }
		    
        /// <summary>
        /// OneTime用CmdWriteクラスをセット
        /// </summary>
        /// <param name="o">o</param>
        protected virtual void SetUpdateLogic(Object o)
        {
            upDateLgc = (CmdWriteLogicV2)o;
        }
   
        /// <summary>
        /// 確定メッセージ番号をセット
        /// </summary>
        /// <returns>処理結果</returns>
        public virtual int ConfirmingMessageCode
        {
            set
            {
                // A nonzero value turns on the Yes/No prompt at the start of DoFunction; 0 turns
                // it off.
                chkMessageCode = value;
            }
        }

        /// <summary>
        /// エラーメッセージ番号をセット
        /// </summary>
        /// <returns>処理結果</returns>
        public virtual int ErrorMessageCode
        {
            set
            {
                // For example, a value of 100 is stored as 0x1A7F0000 + 0x64 = 0x1A7F0064.
                errorTitleCode = GetLastError(value);
            }
        }

        /// <summary>
        /// 完了メッセージ番号をセット
        /// </summary>
        /// <returns>処理結果</returns>
        public int CompleteMessageCode
        {
            set
            {
                // The message is shown with an OK button after a run that ends with lastError at
                // 0. A value of 0 means no completion message.
                completeMessageCode = value;
            }
        }

        /// <summary>
        /// エラー番号の取得
        /// </summary>
        /// <returns>エラー番号</returns>
        public virtual int LastError
        {
            get
            {
                return (lastError);
            }
        }

        /// <summary>
        /// エラーコード取得
        /// </summary>
        /// <param name="errorCode">error code</param>
        /// <returns>outputError</returns>
        int GetLastError(int errorCode)
        {
            // A fixed prefix is added to the local code: 0x18 << 24 plus 0x27F << 16 is
            // 0x1A7F0000, so 800 (0x320) becomes 0x1A7F0320. A code above 0xFFFF carries into the
            // prefix bits.
            int outputError = errorCode + (0x18 << 24) + (0x27F << 16);
            return (outputError);
        }

        /// <summary>
        /// エラーコードのセット
        /// </summary>
        /// <param name="errorCode">error code</param>
        void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }

        /// <summary>
        /// ファンクションメモリ開放処理
        /// </summary>
        public virtual void MemoryRelease()
        {
            // This instance is passed to the MemoryRelease helper, which decides what gets
            // released.
            MemoryRelease memRelease = new MemoryRelease();
            memRelease.MemRelease(this);
            return;
        }
    }
}
