/*
 * Pastes copied values into an edit data manager after a write command has gone out over the
 * communication link. The constructor fills LgcTbl with setter delegates keyed by logic name, so
 * AddLogic can accept login, system-check, serial, shutdown-NV and command-write logic by name.
 * CheckSetLogic then requires the port, login, system-check and command-write logic.
 * SetCopyAndPasteObject records which command name feeds each GID. DoFunction runs confirmation,
 * port open, login, system check, command write and the GID copy in that order. Every path after a
 * successful port open ends through CommErrorProcess.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// コピーしたデータを機器との通信を通じてデータマネージャに貼り付ける機能クラス。
    /// </summary>
    public class LocalDataPasteFunctionImpl : IFunction, IAddLogic, ILastError, ICancelLogic,
                                ISwapMessageCode, IErrorMessageCode, IConfirmingMessageCode, IMemoryRelease
    {
        /// <summary>
        /// ドキュメントのインスタンス
        /// </summary>
        protected IDocument doc = null;
        /// <summary>
        /// 最後に起きたエラーのエラーコード
        /// </summary>
        protected int lastError = 0;
        /// <summary>
        /// Stored and returned by BreakOperation only; no method in this class reads it.
        /// </summary>
        protected bool breakOperation = false;
        /// <summary>
        /// プロトコル管理マネージャオブジェクト
        /// </summary>
        protected IProtocolManager protocolMan;
        /// <summary>
        /// ポートロジック
        /// </summary>
        protected PortLogic portLgc;
        /// <summary>
        /// ログイン・ログアウトロジック
        /// </summary>
        protected LoginLogoutLogic loginoutLgc;
        /// <summary>
        /// システムのチェックロジック
        /// </summary>
        protected CheckSystemLogic chkSysLgc;
        /// <summary>
        /// 通信コモンロジック
        /// </summary>
        protected CommuCommonLogic commuCommonLgc;
        /// <summary>
        /// ドライブ管理プロセスのプロトコル読み出し、書き込みを行うロジック
        /// </summary>
        protected DriveManageLogic driveManLgc;
        /// <summary>
        /// シリアル番号管理のアクセスロジック
        /// </summary>
        protected SerialLogic seriLgc;

        /// <summary>
        /// ワーキングシャットダウンテーブルを初期化するロジック
        /// </summary>
        protected NvLogic shDnNvLgc;
       
        /// <summary>
        /// NVを初期化する範囲
        /// </summary>
        protected int getRange;

        /// <summary>
        /// 確認メッセージのコード番号。
        /// </summary>
        protected int chkMessageCode;
        /// <summary>
        /// エラーメッセージのコード番号。
        /// </summary>
        protected int errorTitleCode;
        /// <summary>
        /// Set through AddLogic with the key CmdWriteLogic; DoFunction calls its WriteCmd before
        /// any value is pasted.
        /// </summary>
        protected CmdWriteLogicV2 cmdWriteLgc;

        /// <summary>
        /// DataManager
        /// </summary>
        protected IEditDataManager dataMan;
         
        /// <summary>
        /// 各ロジックを設定するメソッドのデリゲート
        /// </summary>
        protected delegate void SetLogic(object o);
        /// <summary>
        /// 各ロジックを登録するテーブル
        /// </summary>
        protected Hashtable LgcTbl = new Hashtable();

        /// <summary>
        /// 通信中のエラーメッセージを表示メッセージクラスのインスタンス
        /// </summary>
        protected ErrorMessageManager errMesManager = ErrorMessageManager.GetErrorMessageManager();
        /// <summary>
        /// ステータスバーマネージャ
        /// </summary>
        protected StatusBarManager statusBarMan = StatusBarManager.GetStatusBarManager();

        /// <summary>
        /// リソース情報のテーブル
        /// </summary>
        protected Hashtable resourceTable = new Hashtable();

        /// <summary>
        /// 確認メッセージのコード番号のテーブル
        /// </summary>
        protected Hashtable chkMessageCodeTbl = new Hashtable();

        /// <summary>
        /// コードを入れ替えるメッセージのコード番号のテーブル
        /// </summary>
        protected Hashtable swapMessageCodeTbl = new Hashtable();

        /// <summary>
        /// PasteするデータのGIDとコマンド名の対応テーブル
        /// </summary>
        protected Hashtable copyPasteDataTable = new Hashtable();

        /// <summary>
        /// LocalDataPasteFunctionImplを初期化します
        /// </summary>
        /// <param name="doc">ドキュメント</param>
        /// <param name="dataMan">依存データマネージャ</param>
        public LocalDataPasteFunctionImpl(IDocument doc, IEditDataManager dataMan)
        {
            // Documentをメンバー変数にセットします
            this.doc = doc;
            // 論理を実装したオブジェクトのテーブルに
            // 処理を行った者と移譲先へのDelegateの関連を追加することで
            // AddLogicを行ってきたコンポーネントと
            // 論理を実装したオブジェクトが関連を保ったまま
            // 呼び出すことができるようにします。
            LgcTbl.Add("LoginLogoutLogic", new SetLogic(SetLoginoutLgc));
            // AddLogic accepts keys missing from this table and ignores them. A wrong key for one
            // of the required logics therefore shows up only when CheckSetLogic fails with 800.
            LgcTbl.Add("SerialLogic", new SetLogic(SetSeriLgc));
            LgcTbl.Add("CheckSystemLogic", new SetLogic(SetChkSysLgc));
            LgcTbl.Add("ShutDownNvLogic", new SetLogic(SetShutDownNvLgc));
            LgcTbl.Add("CmdWriteLogic", new SetLogic(SetCmdWriteLogic));

            // protocolMan is read from doc once, here. portLgc and commuCommonLgc are created here
            // too, which is why portLgc is already set by the time CheckSetLogic runs.
            protocolMan = (IProtocolManager)doc.GetProperty("ProtocolManager");
            portLgc = new PortLogic(doc);
            commuCommonLgc = new CommuCommonLogic(protocolMan);
            this.dataMan = dataMan;
        }

        /// <summary>
        /// Showdown処理で送信を中断する時、中断終了処理を行います。
        /// </summary>
        public virtual void ShutDownCancelProcess()
        {
            // Cancellation and clearing the send buffer happen first. NV initialization runs only
            // when ShutDownNvLogic was registered, and its failure is recorded in lastError
            // without stopping anything.
            commuCommonLgc.Cancel();

            // 送信バッファをクリアします
            protocolMan.ClearSendData();

            // NVの初期化を行います。
            if (shDnNvLgc != null)
            {
                if (shDnNvLgc.InitializeNv(getRange) == false)
                {
                    // NVの初期化に失敗した場合は
                    // エラーコードを記憶します。             
                    this.lastError = shDnNvLgc.LastError;
                }
            }
        }

        /// <summary>
        /// Showdown処理で送信を中断する時、送信するデータのバッファをクリアします。
        /// </summary>
        public virtual void ShutDownClearSendData()
        {
        }

        /// <summary>
        /// 通信を中断する時、中断終了処理を行います。
        /// </summary>
        public virtual void CancelProcess()
        {
        }

        /// <summary>
        /// メッセージコードを変更します。
        /// </summary>
        /// <param name="orgCode">元のコード番号です。</param>
        /// <param name="newCode">新しいコード番号です。</param>
        /// <returns>
        /// trueは登録を行った時に返却されます。
        /// falseは登録を行わなかった時に返却されます。
        /// </returns>
        public virtual bool AddSwapMessageCode(int orgCode, int newCode)
        {
            // 既にコードが記憶されている場合、
            if (swapMessageCodeTbl.ContainsKey(orgCode))
            {
                // 引数のハッシュテーブルのエラーです。
                this.SetLastError(801);
                return false;
            }
            // The first mapping for a code wins: registering 5 to 7 and then 5 to 9 keeps 7, and
            // the second call returns false with 801 stored in offset form.
            swapMessageCodeTbl.Add(orgCode, newCode);
            return true;
        }

        /// <summary>
        /// IFilterImplフィルタ自身は直接処理を行わず、
        /// このオブジェクトに全ての処理を移譲します。
        /// フィルタは登録されたオブジェクト(このオブジェクト自身)の持つ
        /// メソッドを呼び出すことにより処理をこのオブジェクトに移譲します。
        /// 処理の登録を行います
        /// </summary>
        /// <param name="key">キー名</param>
        /// <param name="o">処理を登録するオブジェクト</param>
        /// <returns>キー名が空、またはオブジェクトがnullの場合はfalse、それ以外はtrueを返却します</returns>
        public bool AddLogic(string key, object o)
        {
            // キー名が空、またはオブジェクトがnullの時は処理を行わず戻ります。
            if (key.Equals("") || o == null)
            {
                // A null key throws NullReferenceException from key.Equals before o is checked. An
                // empty key or a null object stores 800 + 402653184 + 41746432 = 444400416.
                this.SetLastError(800);
                return false;
            }

            // ロジックの登録を行います。
            SetLogic setLogicMethod = (SetLogic)LgcTbl[key];
            if (setLogicMethod != null)
            {
                // The delegate casts o to the logic type for that key, so handing in the wrong
                // type throws InvalidCastException here.
                setLogicMethod.Invoke(o);
            }

            return true;
        }

        /// <summary>
        /// AddLogicを使って登録した論理の登録漏れが
        /// 無いかをチェックします。
        /// </summary>
        /// <returns>全て登録されている場合はtrueを返却します。
        /// 一つでも登録漏れがある場合はfalseを返却します。</returns>
        public virtual bool CheckSetLogic()
        {
        // SerialLogic and ShutDownNvLogic are optional. A missing required logic gives the same
        // 800 code as a bad AddLogic call.
        if (portLgc == null || loginoutLgc == null || chkSysLgc == null || cmdWriteLgc == null)
            {
                this.SetLastError(800);
                return false;
            }
            return true;

        }

        /// <summary>
        /// 全ての処理を確認した場合はtrueを返却します。
        /// 未確認な処理が残っている場合はfalseを返却します。
        /// </summary>
        public virtual bool BreakOperation
        {
            get
            {
                return this.breakOperation;
            }
            set
            {
                this.breakOperation = value;
            }
        }

        /// <summary>
        /// 貼り付けの処理を記述します
        /// </summary>
        /// <returns>エラーが無い場合はtrue、エラーが起きた場合はfalseを返却します。</returns>
        public virtual bool DoFunction()
        {
            // lastError is reset so that a code left from an earlier run cannot make this run look
            // failed.
            this.lastError = 0;
            // エディター画面に「確認メッセージのコード番号」を設定している場合は
            // YESボタンとNOボタンを表示し、YESを押した場合のみ通信を行います。
            if (this.chkMessageCode != 0)
            {
                // YESボタンとNOボタンを表示する。
                if (this.errMesManager.SetError(chkMessageCode, MessageBoxButtons.YesNo) != DialogResult.Yes)
                {
                    // With a non-zero code, any answer but Yes skips the paste and returns true
                    // with lastError at 0, so no dialog follows.
                    return true;
                }
            }
            if (portLgc.Open() == false)
            {
                // ポートのオープンに失敗した場合はオフラインにする。
                this.lastError = portLgc.LastError;
                // After a failed open, the port is still closed and the status bar switched
                // offline, but login and CommErrorProcess are skipped.
                portLgc.Close();
                statusBarMan.SetOffline();
            }
            else
            {
                // エラー時のコールバック関数を作成する。
                CommandRequestResponseHandler cb = new CommandRequestResponseHandler(OnErrorResponse);
                // OnErrorResponse is the callback. It writes the raw result code into lastError,
                // not the offset form that SetLastError uses.
                if (loginoutLgc.Login(cb) == false)
                {
                    CommErrorProcess(loginoutLgc.LastError);
                }
                else
                {
                    bool complete, testedNow, editable;
                    // The cast requires chkSysLgc to be a CheckSystemLogic2V2Impl. The flags are
                    // tested in the order complete, testedNow, editable, so only the first false
                    // one is reported: 5648 becomes 444405264, 5649 becomes 444405265 and 5657
                    // becomes 444405273.
                    if (((CheckSystemLogic2V2Impl)chkSysLgc).CheckSystem(out complete, out testedNow, out editable) == false)
                    {
                        CommErrorProcess(this.lastError = chkSysLgc.LastError);
                    }
                    else if (!complete)
                    {
                        SetLastError(5648);
                        CommErrorProcess();
                    }
                    else if (!testedNow)
                    {
                        SetLastError(5649);
                        CommErrorProcess();
                    }
                    else if (!editable)
                    {
                        // 書きこみが出来ないエラー
                        SetLastError(5657);
                        CommErrorProcess();
                    }
                    else if (cmdWriteLgc.WriteCmd() == false)
                    {
                        this.lastError = cmdWriteLgc.LastError;
                        CommErrorProcess();
                    }
                    else
                    {
                        // Each GID takes the current value of its command name from the data
                        // manager, which must be a CmdDataManager2Impl. The loop stops at the
                        // first SetValue failure and keeps the pastes already made. Hashtable key
                        // order is unspecified, so which GIDs are already pasted at that point is
                        // not fixed.
                        foreach (int gid in copyPasteDataTable.Keys)
                        {
                            dataMan.GetValue(gid);
                            string cmdName = (string)copyPasteDataTable[gid];
                            int val = ((CmdDataManager2Impl)dataMan).GetValue(cmdName);
                            if (!dataMan.SetValue(gid, val))
                            {
                                    this.lastError = dataMan.LastError;
                                    break;
                            }
                        }
                        // The pasted values show in the edit view (as after CmdWriteWithUpdateDataFunctionImpl's).
                        if (lastError == 0)
                        {
                            ((IEditDataManager2)dataMan).UpdateEditView();
                        }

                        // Also reached on success, where it logs out with lastError (0 unless a
                        // SetValue failed) and then closes the port.
                        CommErrorProcess();
                    }
                }
            }
            
            // 処理の終わり
            // エラーが記憶されていない時は正常終了を返却します。
            if (lastError == 0)
            {
                // Success means lastError is still 0, whether any earlier code came from a
                // callback in raw form or from SetLastError in offset form.
                return true;
            }
            // エラーが記憶されている時はエラーを
            // エラーメッセージとして表示して
            // 異常終了を返却します。   
            if (this.lastError == this.GetLastError(5453))
            {
                // ２行メッセージを表示ため引数の数が多いメソッドにて処理。
                errMesManager.SetError(lastError, MessageBoxButtons.OK);

            }
            else 
            {
                // Any other error is shown with errorTitleCode as the title code; only the offset
                // form of 5453, 444405069, bypasses it.
                errMesManager.SetError(errorTitleCode, lastError, MessageBoxButtons.OK);
            }
            return false;
        }

        /// <summary>
        /// CommErrorProcesss()をlastError付きで呼び出す。
        /// </summary>
        /// <param name="lasterror"></param>
        protected virtual void CommErrorProcess(int lasterror)
        {
            // Overwrites lastError before the common teardown so that Logout receives this code.
            lastError = lasterror;
            CommErrorProcess();
        }

        /// <summary>
        /// 通信の共通後処理を呼び出す。
        /// </summary>
        protected virtual void CommErrorProcess()
        {
            // ログアウト処理を行います。
            loginoutLgc.Logout(lastError);

            // 対象ポートにてオフラインにする
            portLgc.Close();
            statusBarMan.SetOffline();
        }


        /// <summary>
        /// 通信エラー時に呼び出される
        /// </summary>
        /// <param name="result">エラーコード</param>
        public virtual void OnErrorResponse(int result)
        {
            // Stores the result as received, without the offset SetLastError adds; a later step in
            // DoFunction may overwrite it.
            this.lastError = result;
        }

        public virtual bool SetCopyAndPasteObject(int id, string cmdkey)
        {
            // Only the first command name for a GID is kept; a repeated id is ignored and true is
            // still returned. The cast requires dataMan to be a CmdDataManager2Impl.
            if (!copyPasteDataTable.ContainsKey(id))
            {
                // コマンドの値を取得します。
                ((CmdDataManager2Impl)dataMan).GetValue(cmdkey);
                copyPasteDataTable.Add(id, cmdkey);
            }
            return true;
        }

        /// <summary>
        /// ログイン・ログアウトロジックをセットします
        /// </summary>
        /// <param name="o">ログイン・ログアウトロジック</param>
        private void SetLoginoutLgc( object o ) 
        {
            loginoutLgc = (LoginLogoutLogic)o;
        }

        /// <summary>
        /// システムのチェックロジックをセットします
        /// </summary>
        /// <param name="o">システムのチェックロジック</param>
        private void SetChkSysLgc( object o ) 
        {
            chkSysLgc = (CheckSystemLogic)o;
        }

        /// <summary>
        /// シリアル番号管理のアクセスロジックをセットします
        /// </summary>
        /// <param name="o">シリアル番号管理のアクセスロジック</param>
        protected virtual void SetSeriLgc( object o ) {
            seriLgc = (SerialLogic)o;
        }
        protected virtual void SetCmdWriteLogic(object o)
        {
            cmdWriteLgc = (CmdWriteLogicV2)o;
        }


        /// <summary>
        /// ShutDown終了時のワーキングのNVを初期化するロジックを
        /// セットします
        /// </summary>
        /// <param name="o">ShutDown終了時のワーキングのNVを初期化するロジック</param>
        protected virtual void SetShutDownNvLgc(object o)
        {
            // Optional: without it, ShutDownCancelProcess skips NV initialization.
            shDnNvLgc = (NvLogic)o;
        }
        /// <summary>
        /// 確認メッセージのコード番号を設定します。
        /// </summary>
        public virtual int ConfirmingMessageCode
        {
            set
            {
                // Zero disables the Yes/No prompt in DoFunction; any other value is used as the
                // message code of that prompt.
                chkMessageCode = value;
            }
        }

        /// <summary>
        /// エラーメッセージのコード番号を設定します。
        /// </summary>
        public virtual int ErrorMessageCode
        {
            set
            {
                // Stored already offset: a value of 10 becomes 10 + 402653184 + 41746432 =
                // 444399626, the form errMesManager receives as the title code.
                errorTitleCode = this.GetLastError(value);
            }
        }

        /// <summary>
        /// 最後に起きたエラーのエラーコードを返却します
        /// </summary>
        /// <returns>最後に起きたエラーのエラーコード</returns>
        public virtual int LastError
        {
            get
            {
                return lastError;
            }
        }

        private int GetLastError(int errorCode)
        {
            // Every error this class stores itself goes through this sum. For example, 5453
            // becomes 444405069, which DoFunction compares against when choosing the dialog.
            return errorCode + 402653184 + 41746432;
        }

        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }

        public virtual void MemoryRelease()
        {
            MemoryRelease memRelease = new MemoryRelease();
            memRelease.MemRelease(this);
        }
    }
}
