/*
 * Synchronizes the online edit area with the driver when the port is open and the online data has
 * a pending download. It asks the user Yes, No or Cancel. Yes writes to the driver, clears the
 * modify flags, refreshes the online and offline view managers and marks the document
 * synchronized. No reads from the driver and reflects the result into the offline area. Cancel
 * returns false. Logics are injected through AddLogic, and the view manager names through
 * SetViewManager, before DoFunction runs. Data and view managers are looked up in the document on
 * first use and cached in fields.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
    /*
     * <summary>ゲインチューニング機能のIFunction実装クラス（オンライン編集エリア用）。</summary>
     * <history>Rev0.1 2009/01/30</history>
     */
    public class GainTuningParameterOnlineFunctionImpl : IFunction
    {
    #region クラス定数

        /// <summary>
        /// Signature shared by the setters stored in logicTable.
        /// </summary>
        private delegate void SetLogic(object o);

    #endregion
    #region メンバ

        /// <summary>割り込み操作禁止判断フラグ</summary>
        private Boolean breakOperation;

        /// <summary>エラーコード</summary>
        protected int lastError;

        /// <summary>オンライン編集エリアとオフライン編集エリアのビューマネージャ配列</summary>
        protected ArrayList offViewManNameList = new ArrayList();

        /// <summary>エラーメッセージマネージャ</summary>
        protected ErrorMessageManager errMesManager = ErrorMessageManager.GetErrorMessageManager();

        /// <summary>
        /// Source of every lazy lookup in DoFunction.
        /// </summary>
        protected IDocument doc;
        /// <summary>
        /// The four manager fields start null and are filled from document properties inside
        /// DoFunction's Yes branch. The offline view manager is fetched again for each name in the
        /// list.
        /// </summary>
        protected DataManager offDMan;
        protected OnlineDataManager onDMan;
        protected IEditViewManager offVMan;
        protected IViewManager onVMan;
        protected String offVManName;
        protected String onVManName;

        /// <summary>
        /// Maps the five accepted keys to their setters.
        /// </summary>
        private Hashtable logicTable = new Hashtable();

        /// <summary>
        /// loginLgc is optional, because CheckSetLogic does not require it; the other four must be
        /// set before DoFunction.
        /// </summary>
        protected OnlineDataManageLogic onlineDataManageLogic;
        protected DriverWriteSuperLogic driverWriteSuperLogic;
        protected DriverReadSuperLogic driverReadSuperLogic;
        protected LoginLogoutLogic loginLgc;
        protected PortLogic portLgc;

    #endregion

    #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="doc">対象ドキュメント</param>
        public GainTuningParameterOnlineFunctionImpl(IDocument doc)
        {
            // Registers one setter for each supported logic type; the keys must match the keyname
            // values in the XML.
            logicTable.Add("OnlineDataManageLogic", new SetLogic(SetOnlineDataManageLogic));
            logicTable.Add("DriverWriteSuperLogic", new SetLogic(SetDriverWriteSuperLogic));
            logicTable.Add("DriverReadSuperLogic", new SetLogic(SetDriverReadSuperLogic));
            logicTable.Add("LoginLogoutLogic", new SetLogic(SetLoginLogoutLogic));
            logicTable.Add("PortLogic", new SetLogic(SetPortLogic));

            // The document must be non-null, because DoFunction reads properties from it.
            this.doc = doc;
        }

    #endregion

    #region メソッド

        /// <summary>
        /// 引数に応じて、各ロジックをセットします。
        /// </summary>
        /// <param name="key">機能名</param>
        /// <param name="o">ロジック</param>
        /// <returns>成功 / 失敗</returns>
        public bool AddLogic(String key, Object o)
        {
            // An empty key, a null logic or an unknown key gives error 800 in this class's range.
            // A repeated key overwrites the earlier logic.
            if (key == "" || o == null || logicTable.ContainsKey(key) == false)
            {
                SetLastError(800);
                return false;
            }

            ((SetLogic)this.logicTable[key])(o);

            return true;
        }

        /// <summary>
        /// 割り込み操作禁止判断フラグを設定・取得します。
        /// </summary>
        /// <value>true：割り込み禁止 / false：割り込み許可</value>
        public Boolean BreakOperation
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
        /// ロジック情報が全て設定できているかどうかを判定します。
        /// </summary>
        /// <returns>true：設定完了 / false：設定されていないものがある。</returns>
        public bool CheckSetLogic()
        {
            bool result = true;

            // loginLgc is left out on purpose, so a function without a login logic still passes.
            if (this.onlineDataManageLogic == null
                || this.driverWriteSuperLogic == null
                || this.driverReadSuperLogic == null
                || this.portLgc == null)
            {
                SetLastError(800);
                result = false;
            }
            return result;
        }

        /// <summary>機能を実行します。</summary>
        /// <returns>成功 / 失敗</returns>
        public virtual bool DoFunction()
        {
            // Cleared so that LastError after this call reflects only this run.
            this.lastError = 0;

            //ポートが開かれていなかったら何もせずに終わる
            if (this.portLgc.IsOpen == false)
            {
                // A closed port counts as success: no dialog is shown and nothing is synchronized.
                return true;
            }

            // Holds the headline code for the final error dialog. It is 5760 (offset) when writing
            // and 5761 (offset) when reading, and it stays 0 if neither branch ran.
            int writeErrorCode = 0;

            // ダウンロード判定処理
            if (this.onlineDataManageLogic.CheckDownloaded())
            {
                // ダウンロードアリ。ダウンロード確認メッセージ。
                DialogResult dlgResult = errMesManager.SetError(GetLastError(5024), MessageBoxButtons.YesNoCancel);

                // 「はい」が選択された時
                if (dlgResult == DialogResult.Yes)
                {
                    // ドライバーに書き込み
                    writeErrorCode = this.GetLastError(5760);
                    // A write failure keeps the driver logic's code and skips the flag clearing
                    // and view refresh below.
                    if (this.driverWriteSuperLogic.WriteDriver() == false)
                    {
                        this.lastError = this.driverWriteSuperLogic.LastError;
                    }
                    else
                    {
                        //変更フラグクリア
                        if (this.onDMan == null)
                        {
                            // Looked up under the fixed property name OnlineDataManager once, then
                            // reused on later calls.
                            this.onDMan = (OnlineDataManager)this.doc.GetProperty("OnlineDataManager");
                        }
                        this.onDMan.ClearDownloadModify();

                        //オンライン編集エリアを更新
                        if (this.onVMan == null)
                        {
                            // onVManName comes from SetViewManager and must be set before this
                            // branch runs.
                            this.onVMan = (IViewManager)this.doc.GetProperty(this.onVManName);
                        }
                        this.onVMan.UpdateView();

                        //オフライン編集エリアを更新
                        if (this.offDMan == null)
                        {
                            this.offDMan = (DataManager)this.doc.GetProperty("DataManager");
                        }
                        // Fetched under the fixed name DataManager; its download-modify flags are
                        // cleared just as the online manager's are.
                        this.offDMan.ClearDownloadModify();
                        foreach (String vManName in offViewManNameList)
                        {
                            // Each offline view manager is fetched by name. A missing one sets
                            // error 393 and stops refreshing the remaining ones, which then blocks
                            // IsSynchro and triggers the error dialog.
                            this.offVMan = (IEditViewManager)this.doc.GetProperty(vManName);
                            if (this.offVMan == null)
                            {
                                SetLastError(393);
                                break;
                            }
                            this.offVMan.UpdateView();
                        }

                        if (this.lastError == 0)
                        {
                            // Only reached with no error, so the document is marked synchronized
                            // only after every view refreshed.
                            this.doc.IsSynchro = true;
                        }

                    }
                }
                // 「いいえ」が選択された時
                else if (dlgResult == DialogResult.No)
                {
                    // ドライバーから読み込み
                    writeErrorCode = this.GetLastError(5761);
                    // Reflection into the offline area runs only after a successful read from the
                    // driver.
                    if (this.driverReadSuperLogic.ReadDriver() == false)
                    {
                        this.lastError = this.driverReadSuperLogic.LastError;
                    }
                    // オフライン編集エリアの反映
                    else if (this.onlineDataManageLogic.ReflectionOfflineData() == false)
                    {
                        this.lastError = this.onlineDataManageLogic.LastError;
                    }
                }
                else if (dlgResult == DialogResult.Cancel)
                {
                    // Cancel returns false without an error dialog, and lastError stays 0.
                    return false;
                }

                // エラーチェック
                if (this.lastError != 0)
                {
                    // Shows one OK dialog pairing the branch's headline code with the detail code
                    // from the failing step.
                    errMesManager.SetError(writeErrorCode, this.lastError, MessageBoxButtons.OK);
                    return false;
                }
            }

            // Also reached when nothing was pending download, so no dialog appears in that case.
            return true;
        }

        /// <summary>
        /// エラーコードを取得します。
        /// </summary>
        public int LastError
        {
            get
            {
                return this.lastError;
            }
        }

        /// <summary>
        /// オンライン編集エリア用のデータマネージャロジックをセットします。
        /// </summary>
        /// <param name="o">セットするロジック</param>
        private void SetOnlineDataManageLogic(Object o)
        {
            // Each setter casts its argument; a logic of the wrong type throws
            // InvalidCastException when AddLogic calls it.
            this.onlineDataManageLogic = (OnlineDataManageLogic)o;
        }

        /// <summary>
        /// ドライバ書き込み処理機能ロジックをセットします。
        /// </summary>
        /// <param name="o">セットするロジック</param>
        private void SetDriverWriteSuperLogic(Object o)
        {
            this.driverWriteSuperLogic = (DriverWriteSuperLogic)o;
        }

        /// <summary>
        /// ドライバ読み込み処理機能ロジックをセットします。
        /// </summary>
        /// <param name="o">セットするロジック</param>
         private void SetDriverReadSuperLogic(Object o)
        {
            this.driverReadSuperLogic = (DriverReadSuperLogic)o;
        }

        /// <summary>
        /// ログイン・ログアウト処理ロジックをセットします。
        /// </summary>
        /// <param name="o">セットするロジック</param>
        private void SetLoginLogoutLogic(Object o)
        {
            this.loginLgc = (LoginLogoutLogic)o;
        }

        /// <summary>
        /// ポートロジックをセットします。
        /// </summary>
        /// <param name="o">セットするロジック</param>
        private void SetPortLogic(Object o)
        {
            this.portLgc = (PortLogic)o;
        }

        /// <summary>
        /// オンライン編集エリアとオフライン編集エリアのビューマネージャ名をセットします。
        /// </summary>
        /// <param name="offViewManNameList">オフライン編集エリアのビューマネージャ名配列</param>
        /// <param name="onVManName">オンライン編集エリアのビューマネージャ名</param>
        public void SetViewManager(ArrayList offViewManNameList, String onVManName)
        {
            // The parser rejects a null list, and DoFunction's Yes branch iterates this list.
            this.offViewManNameList = offViewManNameList;
            this.onVManName = onVManName;
        }

        /// <summary>
        /// エラーコードを更新します。
        /// </summary>
        /// <param name="errorCode">現在のエラーコード</param>
        /// <returns>エラーコードをGainTuningToolの基準に戻した値</returns>
        private int GetLastError(int errorCode)
        {
            // For example, 5024 becomes 5024 + 402653184 + 38207488 = 440865696.
            return errorCode + 402653184 + 38207488;
        }

        /// <summary>
        /// エラーコードを設定します。
        /// </summary>
        /// <param name="errorCode">セットしたいエラーコード</param>
        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }
    #endregion
    }
}
