/*
 * Shared base for the backup and restore functions. It holds the logics, dialogs, resources and
 * message tables that a concrete DoFunction uses, plus the common cleanup after a transfer. Logics
 * arrive through AddLogic, which looks the key up in LgcTbl and calls the matching setter
 * delegate; subclasses add their own keys, as the backup function does for its dialog. The port
 * logic and the common communication logic are made in the constructor, while CheckSetLogic
 * requires the injected ones before the function may run. lastError holds either a code from this
 * class's range or one copied from a failing logic.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using MEXE02CommonLib;

namespace VT1Lib
{
    public class BackupRestoreFunctionImpl : IFunction, IAddLogic, ILastError, IResourceData,
                                             ICancelLogic, IConfirmingMessageCode2, ISwapMessageCode,
                                             IMemoryRelease
    {
        protected ErrorMessageManager errMesManager = ErrorMessageManager.GetErrorMessageManager();
        protected StatusBarManager statusBarMan = StatusBarManager.GetStatusBarManager();

        protected IDocument doc;

        /// <summary>
        /// 0 means no error; a nonzero value is a code from this class or one copied from a logic.
        /// </summary>
        protected int lastError;
        protected bool breakOperation;

        // ロジック
        protected Hashtable LgcTbl = new Hashtable();
        protected IProtocolManager protocolMan;
        protected PortLogic portLgc;
        protected LoginLogoutLogic loginoutLgc;
        protected CheckSystemLogic chkSysLgc;
        protected BackupRestoreLogic backupRestoreLgc;

        protected BackupDialog backupDlg;
        protected RestoreDialog restoreDlg;

        // TA01共通ロジック
        protected CommuCommonLogic commuCommonLgc;
        protected DriveManageLogic driveManLgc;

        protected SerialLogic seriLgc;

        protected NvLogic nvLgc;
        protected NvLogic shDnNvLgc;

        /// <summary>
        /// Range handed to the shutdown NV logic's InitializeNv in ShutDownCancelProcess.
        /// </summary>
        protected int getRange;

        protected Hashtable resourceTable = new Hashtable();
        /// <summary>
        /// Confirmation codes keyed by message name; AddConfirmingMessageCode refuses duplicate
        /// names.
        /// </summary>
        protected Hashtable chkMessageCodeTbl = new Hashtable();
        /// <summary>
        /// Maps an error code to the code a subclass shows instead; it is filled by
        /// AddSwapMessageCode and looked up with the low 16 bits of an error.
        /// </summary>
        protected Hashtable swapMessageCodeTbl = new Hashtable();

        //******************************************************************************
        //機　能： コンストラクタ
        //******************************************************************************
        public BackupRestoreFunctionImpl(IDocument doc)
        {
            this.doc = doc;

            // Each key maps to the setter that AddLogic calls for it.
            LgcTbl.Add("LoginLogoutLogic", new SetLogic(SetLoginoutLgc));
            LgcTbl.Add("SerialLogic", new SetLogic(SetSeriLgc));
            LgcTbl.Add("CheckSystemLogic", new SetLogic(SetChkSysLgc));
            LgcTbl.Add("BackupRestoreLogic", new SetLogic(SetBackupRestoreLgc));

            LgcTbl.Add("ShutDownNvLogic", new SetLogic(SetShutDownNvLgc));
            LgcTbl.Add("NvLogic", new SetLogic(SetNvLgc));

            LgcTbl.Add("DriveManageLogic", new SetLogic(SetDriveManageLgc));

            // The ProtocolManager property must already be in the document, since the common logic
            // below is built on it and ShutDownCancelProcess uses it.
            protocolMan = (IProtocolManager)doc.GetProperty("ProtocolManager");

            // The port logic is built here from the document rather than injected through
            // AddLogic.
            portLgc = new PortLogic(doc);

            commuCommonLgc = new CommuCommonLogic(protocolMan);
        }
        //******************************************************************************
        //機　能： ファンクション中止時の処理
        //******************************************************************************
        public virtual void ShutDownCancelProcess()
        {
            // Stops the running communication and drops queued send data first, then resets the NV
            // area if a shutdown NV logic was injected; a failed reset only records the error.
            commuCommonLgc.Cancel();

            protocolMan.ClearSendData();

            if (shDnNvLgc != null)
            {
                if (!shDnNvLgc.InitializeNv(getRange))
                {
                    lastError = shDnNvLgc.LastError;
                }
            }
        }
        //******************************************************************************
        //機　能： ファンクション中止時の送信データ破棄処理
        // 　備　考： 全移送系のFuncはここをオーバーロードして下さい。
        //******************************************************************************
        public virtual void ShutDownClearSendData()
        {
           
        }
        //******************************************************************************
        //機　能： ファンクション中止の処理
        //******************************************************************************
        public virtual void CancelProcess()
        {
        }
        //------------------------------------------------------------
        #region IAddLogic メンバ
        // 動的に確認メッセージを追加する処理
        //******************************************************************************
        //機　能： 確認メッセージのコードを追加する 
        //  引　数:	messageKey	確認メッセージのキー 
        //			messageCode	確認メッセージコード（XXX,XXXXX形式) 
        //******************************************************************************
        public virtual bool AddConfirmingMessageCode(string messageKey, int messageCode)
        {
            // A key already present is refused with 302, and the first code is kept.
            if (chkMessageCodeTbl.ContainsKey(messageKey))
            {
                SetLastError(302);
                return false;
            }

            chkMessageCodeTbl.Add(messageKey, messageCode);

            return true;
        }

        //******************************************************************************
        //機　能： スワップダイアログで発生するメッセージを入れ替える
        //  引　数： orgCode	スワップ対象メッセージID（場所＋ID）
        //          newCode 入れ替え後のメッセージID（場所＋ID）
        //******************************************************************************
        public virtual bool AddSwapMessageCode(int orgCode, int newCode)
        {
            // A duplicate orgCode is refused with 801, so the first mapping stays.
            if (swapMessageCodeTbl.ContainsKey(orgCode))
            {
                SetLastError(801);
                return false;
            }

            swapMessageCodeTbl.Add(orgCode, newCode);

            return true;
        }
        //******************************************************************************
        //機　能： ロジック登録を行う
        //  引　数: String キー  
        //          Object ロジック
        //  返り値: bool 異常終了:false 正常終了:true
        //******************************************************************************
        public bool AddLogic(string key, object o)
        {
            // An empty key or a null logic gives 800.
            if (key.Equals("") || o == null)
            {
                SetLastError(800);
                return false;
            }

            // The Hashtable indexer returns null for a key not in LgcTbl, so such a key is
            // accepted with true and nothing is stored.
            SetLogic setlgc = (SetLogic)LgcTbl[key];

            if (setlgc != null)
            {
                // The setter casts o, so a logic of the wrong type for its key throws
                // InvalidCastException.
                setlgc(o);
            }

            return true;
        }
        //******************************************************************************
        //機　能： ファンクションを実行する為に必要なメソッドが設定されているかを確認する
        //* 備　考： 継承しているFuncで本メソッドをオーバーロードして
        //* 　　　： スーパクラス（本メソッド）を起動し使用するメソッドがnullの場合は
        //* 　　　： エラーとして下さい
        //******************************************************************************
        public virtual bool CheckSetLogic()
        {
            // seriLgc and nvLgc are not required; if any of these six is missing, the check fails
            // with 800.
            if (portLgc == null ||
                loginoutLgc == null ||
                chkSysLgc == null ||
                backupRestoreLgc == null ||
                driveManLgc == null ||
                shDnNvLgc == null)
            {
                SetLastError(800);
                return false;
            }
            return true;
        }
        #endregion

        //--------------------------------------------------------------
        #region IFunction メンバ

        //******************************************************************************
        //機　能： ファンクション実行
        //******************************************************************************
        public virtual bool DoFunction()
        {
            // Does nothing and reports false; concrete functions override this.
            return false;
        }
        #endregion
        //------------------------------------------------------
        #region IResourceData メンバ
        public virtual bool AddResource(string controlName, object resource)
        {
            lastError = 0;

            // Empty names, null resources and duplicate names all fail with the same 801 and leave
            // the table unchanged.
            if (controlName.Equals("") || resource == null)
            {
                SetLastError(801);
                return false;
            }

            if (resourceTable.ContainsKey(controlName))
            {
                SetLastError(801);
                return false;
            }

            resourceTable.Add(controlName, resource);

            return true;
        }
        #endregion
        //----------------------------------------------------
        #region IBreakOperation メンバ
        public virtual bool BreakOperation
        {
            get { return breakOperation; }
            set { breakOperation = value; }
        }
        #endregion
        //--------------------------------------------
        #region OnErrorResponseイベント
        public virtual void OnErrorResponse(int result)
        {
            // The result is stored as given, with no offset added.
            lastError = result;
        }
        #endregion
        //----------------------------------------------------------------
        protected delegate void SetLogic(object o);
        //------------------------------------------------------
        protected virtual void CommErrorProcess(int lasterror)
        {
            // Records the failing logic's code before cleanup so that Logout receives it.
            lastError = lasterror;
            CommErrorProcess();
        }

        /// <summary>
        /// Logout is called with the current lastError and runs before the port is closed; the
        /// status bar is cleared last. The backup function calls this on success too, with
        /// lastError 0.
        /// </summary>
        protected virtual void CommErrorProcess()
        {
            //ログアウト処理
            loginoutLgc.Logout(lastError);

            // ポートのクローズ処理
            portLgc.Close();

            // 処理中表示終了処理
            statusBarMan.SetOffline();
        }

        private void SetLoginoutLgc(object o)
        {
            loginoutLgc = (LoginLogoutLogic)o;
        }

        private void SetChkSysLgc(object o)
        {
            chkSysLgc = (CheckSystemLogic)o;
        }

        private void SetDialog(object o)
        {
            restoreDlg = (RestoreDialog)o;
        }
        protected virtual void SetDriveManageLgc(object o)
        {
            driveManLgc = (DriveManageLogic)o;
        }

        protected virtual void SetSeriLgc(object o)
        {
            seriLgc = (SerialLogic)o;
        }

        protected virtual void SetBackupRestoreLgc(object o)
        {
            backupRestoreLgc = (BackupRestoreLogic)o;
        }
        protected virtual void SetShutDownNvLgc(object o)
        {
            shDnNvLgc = (NvLogic)o;
        }
        protected virtual void SetNvLgc(object o)
        {
            nvLgc = (NvLogic)o;
        }
        //------------------------------------------
        /// <summary>
        /// 最終エラー情報を返す
        /// </summary>
        public virtual int LastError
        {
            get { return lastError; }
        }

        //*************************************************************************
        //    機　能： ドキュメント固有のエラーコードを返す
        //    引　数： int        errorCode   ：エラーコード
        //    戻り値： エラーコード
        //*************************************************************************
        private int GetLastError(int errorCode)
        {
            // 800 becomes 800 + 402653184 + 27787264 = 430441248; subclasses with their own
            // private GetLastError use a different offset.
            return errorCode + 402653184 + 27787264;
        }
        //*************************************************************************
        //    機　能： 最終エラーへの設定
        //    引　数： int        errorCode   ：エラーコード
        //    戻り値： 無し
        //*************************************************************************
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }

        #region IMemoryRelease メンバ

        public virtual void MemoryRelease()
        {
            // Passes this object to a MemoryRelease helper, which decides what is released.
            MemoryRelease mr = new MemoryRelease();
            mr.MemRelease(this);
        }

        #endregion
    }
}
