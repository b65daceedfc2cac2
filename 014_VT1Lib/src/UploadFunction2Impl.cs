/*
 * Runs an upload from a connected controller into the document. It checks that the port is closed,
 * calls CheckSave on the client window manager, takes a data range from the range dialog, opens
 * the port, logs in, checks the connected system and its version, uploads, refreshes the views and
 * updates the serial. The setter delegates registered in the constructor receive the helper
 * objects, and CheckSetLogic must pass before DoFunction can rely on them. When login or the
 * system check fails, the session is closed and SystemSearchAll offers an upload through the
 * parent upload function; a wrong model goes to ChkSysFalse instead. All steps share lastError and
 * retDialogResult, and DoFunction reads both at the end to pick the message it shows.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using MEXE02CommonLib;
using VTCommonLib;
using System.Reflection;

namespace VT1Lib
{
    /// <summary>
    /// Every code this class stores itself goes through its private GetLastError, which adds a
    /// class-specific offset. The fields hold the helpers supplied through the setters and the
    /// state that DoFunction shares with its helper methods.
    /// </summary>
    public class UploadFunction2Impl : DataCommunicationFunctionImpl, IUploadFunction
    {
        #region フィールド

        /// <summary>シリアル管理処理</summary>
        protected SerialLogic seriLgc;
        /// <summary>更新処理</summary>
        protected UpdateLogic updLgc;
        /// <summary>アップロード生成処理</summary>
        protected UploadSuperLogicImpl uploadSuperLgc;
        /// <summary>アップロード軸選択ダイアログ</summary>
        protected SelectAxisDialogDoc selectAxisDlg;
        /// <summary>サーチ数、全て時の処理</summary>
        protected SystemSearchAllLogicDocImpl systemSearchLgc;
        /// <summary>機能共通処理</summary>
        protected CommuFunctionUtil commuFunctionUtil;
        /// <summary>ダイアログ結果</summary>
        protected DialogResult retDialogResult;
        /// <summary>システム情報</summary>
        protected SystemItem getSysItem;
        /// <summary>クライアントウィンドウ管理</summary>
        protected ClientWindowManager clientWindowManager;
        /// <summary>版チェック処理</summary>
        protected VersionCheckLogicV2Impl versionCheckLogic;

        #endregion
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="doc"></param>
        public UploadFunction2Impl(IDocument doc)
            : base(doc)
        {
            //SetLogicのデリゲート登録
            LgcTbl.Add("SerialLogic", new SetLogic(SetSeriLgc));
            // Each key is paired with a setter that casts the object and stores it in a field. A
            // non-null object of another type makes the setter throw InvalidCastException.
            LgcTbl.Add("UpdateLogic", new SetLogic(SetUpdLgc));
            LgcTbl.Add("UploadSuperLogic", new SetLogic(SetUpldSuperLgc));
            LgcTbl.Add("UploadDataRangeSelectDialog", new SetLogic(SetDialog));
            // The version check helper is registered here and is required by CheckSetLogic, so a
            // setup without it fails with code 800.
            LgcTbl.Add("VersionCheckLogic", new SetLogic(SetVersionCheckLgc));

            LgcTbl.Add("SelectAxisDialog", new SetLogic(SetSelectAxisDlg));
            LgcTbl.Add("SystemSearchLogic", new SetLogic(SetSysSearchLgc));

            // Used by DoFunction to refresh the views when the mecha spec managers are not both
            // available.
            commuFunctionUtil = new CommuFunctionUtil(doc);
        }

        /// IAddLogicのメソッド

        /// <summary>
        /// 論理オブジェクトの追加
        /// </summary>
        /// <param name="key">論理オブジェクトのキー</param>
        /// <param name="o">論理オブジェクトの設定</param>
        /// <returns></returns>
        public override bool AddLogic(string key, object o)
        {
            // An empty key or a null object is rejected with code 800 before the base class sees
            // it. A null key throws on Equals instead.
            if (key.Equals("") || o == null)
            {
                SetLastError(800);
                return false;
            }
            return base.AddLogic(key, o);
        }

        /// <summary>
        /// 論理オブジェクトをセットしているか確認するメソッド
        /// </summary>
        /// <returns></returns>
        public override bool CheckSetLogic()
        {
            // Only the fields filled by this class's setters are tested here. The base check runs
            // only after they all pass, so a missing helper reports this class's 800, which maps
            // to 0x19CF0320, rather than a base code.
            if (updLgc == null || uploadSuperLgc == null || seriLgc == null || versionCheckLogic == null
                || selectAxisDlg == null || systemSearchLgc == null)
            {
                SetLastError(800);
                return false;
            }
            return base.CheckSetLogic();

        }

        /// IFunctionのメソッド
        
        /// <summary>
        /// 機能実行メソッド
        /// </summary>
        /// <returns></returns>
        public override bool DoFunction()
        {
            // Both shared results are reset so that values from an earlier run cannot affect the
            // final message selection.
            retDialogResult = DialogResult.None;
            lastError = 0;

            //通信ポートの確認
            if (portLgc.IsOpen)
            {
                // An already open port stops the run before anything is shown. retDialogResult
                // stays None, so the final block shows the general message together with this
                // code.
                SetLastError(5800);
            }
            else
            {
                string s = (string)resourceTable["StatusBarTxt"];
                // Every later exit path after a successful SetOnline calls SetOffline, either
                // directly or through CommonFinishUpload.
                if (!statusBarMan.SetOnline(s, 5456))
                {
                    lastError = statusBarMan.LastError;
                }
                else
                {
                    if (clientWindowManager == null)
                    {
                        // Fetched on the first run and kept for later runs.
                        clientWindowManager = (ClientWindowManager)fu.GetProperty("ClientWindowManager");
                    }
                    //変更保存処理
                    if (!clientWindowManager.CheckSave())
                    {
                        // When CheckSave returns false, the run ends as a cancellation, and the
                        // cancel message is shown at the end.
                        SetLastError(5447);
                        retDialogResult = DialogResult.Cancel;
                        statusBarMan.SetOffline();
                    }
                    else
                    {
                        #region ダイアログ表示

                        //データ範囲指定ダイアログ表示
                        retDialogResult = dataRangeSelectDlg.ShowDialog();
                        // Cancel ends the run with code 5447. Any other result stays in
                        // retDialogResult unless a later step replaces it.
                        if (retDialogResult == DialogResult.Cancel)
                        {
                            //キャンセル
                            SetLastError(5447);
                            statusBarMan.SetOffline();
                        }
                        else
                        {
                            #endregion

                            #region 通信

                            //選択された範囲nを取得
                            int range = dataRangeSelectDlg.Range;

                            //ポートオープン
                            if (!portLgc.Open())
                            {
                                // Opening failed, so the port's error is kept, and the port is
                                // closed and the status bar set offline without a logout.
                                lastError = portLgc.LastError;   //通信失敗
                                portLgc.Close();
                                statusBarMan.SetOffline();
                            }
                            else
                            {
                                // Errors reported during the session reach OnErrorResponse, which
                                // overwrites lastError.
                                CommandRequestResponseHandler errorHandler = 
                                    new CommandRequestResponseHandler(OnErrorResponse);

                                // On a failed login the session is closed with the login error
                                // first, and only then does SystemSearchAll run. SearchSystem
                                // clears lastError at its start, so the final message reflects the
                                // search and not the login error.
                                if (!loginoutLgc.Login(errorHandler))
                                {
                                    CommonFinishUpload(loginoutLgc.LastError);
                                    //システムサーチ
                                    SystemSearchAll();
                                }
                                else
                                {
                                    // checkChr is produced only by the CheckSystemLogic2V2Impl
                                    // check. With the plain check it is set to true, so cntl alone
                                    // decides the branch below.
                                    bool cntl;
                                    bool series;
                                    bool checkChr;
                                    bool chkRet;

                                    //コントローラーチェック
                                    if (chkSysLgc is CheckSystemLogic2V2Impl)
                                    {
                                        // 子機check対応機能用インターフェイスに型変換成功
                                        // チェック処理実施
                                        chkRet = ((CheckSystemLogic2V2Impl)chkSysLgc).CheckSystem(out series, out cntl, out checkChr);
                                    }
                                    else
                                    {
                                        chkRet = chkSysLgc.CheckSystem(out series, out cntl);
                                        checkChr = true;
                                    }
                                    // A failed system check takes the same close-then-search path
                                    // as a failed login.
                                    if (!chkRet)
                                    {
                                        CommonFinishUpload(chkSysLgc.LastError);
                                        //システムサーチ
                                        SystemSearchAll();
                                    }
                                    else
                                    {
                                        //正しい機種
                                        getSysItem = chkSysLgc.GetSystem();
                                        // The upload runs only when cntl and checkChr are both
                                        // true. Otherwise the session is closed and ChkSysFalse
                                        // uses series to decide where to look for a matching
                                        // system.
                                        if (cntl && checkChr != false)
                                        {
                                            // The version is checked on the open session before
                                            // any data is transferred. On failure the session is
                                            // closed with the version error, and no upload or
                                            // search follows.
                                            if (!versionCheckLogic.ConfirmTheVersion())
                                            {
                                                CommonFinishUpload(versionCheckLogic.LastError);
                                            }
                                            else
                                            {
                                                //アップロード
                                                bool uploadRet = uploadSuperLgc.UploadSuperLogicCore(range);
                                                // The upload helper's dialog result replaces the
                                                // range dialog's, so the final message follows the
                                                // outcome of the upload.
                                                retDialogResult = uploadSuperLgc.Result;
                                                if (!uploadRet)
                                                {
                                                    lastError = uploadSuperLgc.LastError;
                                                }
                                                else
                                                {
                                                    #region 全VIEW 更新処理
                                                    // isErr ends true only when a view refresh
                                                    // succeeded. It stays false when the system is not a
                                                    // SystemItem2 or has no actuator, and false leads to
                                                    // the error branch below.
                                                    bool isErr = false;
                                                    // When both managers are available, they refresh the
                                                    // views from the actuator's MechaForm. Otherwise the
                                                    // shared CommuFunctionUtil refreshes them.
                                                    IMechaSpecViewManager msvMan = fu.GetProperty("MechaSpecViewManager") as IMechaSpecViewManager;
                                                    IMechaSpecManager msMan = fu.GetProperty("MechaSpecManager") as IMechaSpecManager;
                                                    if (msvMan != null && msMan != null)
                                                    {
                                                        SystemItem2 sys2 = fu.GetSystem() as SystemItem2;
                                                        if (sys2 != null)
                                                        {
                                                            ActuatorItem act = sys2.GetActuator();
                                                            if (act != null)
                                                            {
                                                                // The flag returned by RequestOverWriteWizType goes
                                                                // into SetUnitInformation together with the
                                                                // actuator's MechaForm cast to MEC_TYPE. The display
                                                                // resources and views are refreshed only after that.
                                                                bool wizF = msMan.RequestOverWriteWizType();
                                                                msMan.SetUnitInformation(wizF, (MEC_TYPE)act.MechaForm);
                                                                msvMan.SetDisplayResource(false);
                                                                msvMan.UpdateAllView();
                                                                isErr = true;
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        //全てのViewを更新する
                                                        isErr = commuFunctionUtil.UpdateAllView();
                                                    }
                                                    //FALSE
                                                    if (!isErr)
                                                    {
                                                        lastError = commuFunctionUtil.LastError;
                                                    }
                                                    else
                                                    {
                                                        #endregion
                                                        // The serial is updated only after a successful
                                                        // upload and view refresh. Only when it also
                                                        // succeeds are IsSynchro set to true and
                                                        // IsCanFileSave set to false.
                                                        if (!seriLgc.UpdateSerial())
                                                        {
                                                            lastError = seriLgc.LastError;
                                                        }
                                                        else
                                                        {
                                                            //保存可能化
                                                            fu.IsSynchro = true;
                                                            fu.IsCanFileSave = false;
                                                        }
                                                    }
                                                }
                                                #region 終了COMMON処理
                                                // Runs for every outcome once the version check has
                                                // passed, so logout, port close and SetOffline
                                                // happen whether or not the upload succeeded.
                                                // lastError is passed in unchanged.
                                                CommonFinishUpload(lastError);
                                            }
                                        }
                                        else
                                        {
                                            // lastError is still 0 here unless the controller
                                            // reported an error. The session is closed before
                                            // ChkSysFalse asks the user, and its answer decides
                                            // the final result.
                                            CommonFinishUpload(lastError);
                                            //機種違い
                                            ChkSysFalse(series);
                                            #endregion
                                        }
                                    }
                                }
                                #endregion
                            }
                        }
                    }
                }
            }
            #region メッセージ表示
            //メッセージ処理
            if (retDialogResult == DialogResult.OK)
            {
                // Only an OK result with lastError 0 shows the success message 5446. OK with an
                // error shows 5632 together with the error value.
                if (lastError == 0)
                {
                    errMesManager.SetError(GetLastError(5446), MessageBoxButtons.OK);
                }
                else
                {
                    errMesManager.SetError(GetLastError(5632), lastError, MessageBoxButtons.OK);
                }
            }
            else if (retDialogResult == DialogResult.Cancel)
            {
                // Every cancellation shows the same message, whatever code was stored.
                errMesManager.SetError(GetLastError(5447), MessageBoxButtons.OK);
            }
            else
            {
                //メッセージ処理
                errMesManager.SetError(GetLastError(5632), lastError, MessageBoxButtons.OK);
            }
            #endregion

            // Always true. Callers learn the outcome from lastError and Result.
            return true;
        }

        /// <summary>
        /// プロパティ
        /// </summary>
        /// <value>DialogResult</value>
        public DialogResult Result
        {
            // Holds the dialog result of the last DoFunction run, including a result taken over
            // from the parent upload function.
            get { return retDialogResult; }
        }

        /// <summary>
        /// チェック機種異常
        /// </summary>
        /// <param name="chkSeries"></param>
        protected virtual void ChkSysFalse(bool chkSeries)
        {
            // Called when the connected system failed the model checks. It finds a system with the
            // same Pid and Sid as getSysItem, asks the user, and on Yes hands the upload to the
            // parent function with the current axis.
            ISeries iS = null;
            SystemItem sysitem = null;

            //Seriesから検索
            if (!chkSeries)
            {
                // With chkSeries false, every series of the application is searched in list order,
                // and the first one that returns a system for the Pid and Sid is used.
                ISeries[] al = (ISeries[])fu.Series.Application.GetSeries().ToArray(typeof(ISeries));
                foreach (ISeries ser in al)
                {
                    sysitem = ser.GetSystem(getSysItem.Pid, getSysItem.Sid);
                    if (sysitem != null)
                    {
                        iS = ser;
                        break;
                    }
                }
            }
            else
            {
                // With chkSeries true, only the document's own series is asked. A null result is
                // caught by the next check.
                sysitem = fu.Series.GetSystem(getSysItem.Pid, getSysItem.Sid);
                iS = fu.Series;
            }

            //どちらもなければ機種不一致
            if (sysitem == null)
            {
                // When no series knows the system, code 2689 is stored, no question is asked, and
                // retDialogResult keeps its earlier value.
                SetLastError(2689);
                return;
            }

            // Sid0のセット
            if (getSysItem is SystemItem2 && sysitem is SystemItem2)
            {
                // When both items are SystemItem2, the first actuator in hashtable order whose
                // Sid0 matches the connected system's Sid0 gives its Sid0 and its table key to the
                // found system. If none matches, nothing is copied.
                Hashtable ht = ((SystemItem2)sysitem).ActuatorTable;
                foreach (string key in ht.Keys)
                {
                    if (((ActuatorItem)ht[key]).Sid0 == ((SystemItem2)getSysItem).Sid0)
                    {
                        ((SystemItem2)sysitem).Sid0 = ((SystemItem2)getSysItem).Sid0;
                        ((SystemItem2)sysitem).ActuatorName = key;
                        break;
                    }
                }
            }

            //ID通電、モード が表示の場合
            int msg = 5546;
            // The question defaults to message 5546 and becomes 5549 when any ModeList entry has
            // the same pid and sid. Each entry must be a Hashtable holding boxed uint values under
            // pid and sid, or the casts throw.
            if (fu.ModeList != null)
            {
                IEnumerator ie = fu.ModeList.GetEnumerator();
                while (ie.MoveNext())
                {
                    Hashtable h = (Hashtable)ie.Current;
                    if ((uint)h["pid"] == getSysItem.Pid && (uint)h["sid"] == getSysItem.Sid)
                    {
                        msg = 5549;
                    }
                }
            }

            //yes
            if (errMesManager.SetError(GetLastError(msg), MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                // On Yes, the parent upload overwrites lastError and retDialogResult with its own
                // outcome.
                ParentUpload(iS, sysitem);
            }
            else
            {
                //データ違い処理
                SetLastError(5447);
                // On No, the run ends as a cancellation with code 5447.
                retDialogResult = DialogResult.Cancel;
            }
        }

        /// <summary>
        /// システムサーチ
        /// </summary>
        protected virtual void SystemSearchAll()
        {
            // Used after login or the system check failed and the session was closed. It searches
            // for any connected system, finds the first series that knows the hit's Pid and Sid,
            // asks the user, and on Yes uploads through the parent function on the axis the search
            // chose.
            ISeries iS = null;
            SystemItem sysitem = null;

            //Axis番号を取得
            int axis = 0;

            //send
            SearchSystemItem item = null;
            // SearchSystem has already stored its error, so this method just stops.
            if (!SearchSystem(out axis, out item))
            {
                return;
            }

            //検索親IDで再検索
            ISeries[] al = (ISeries[])fu.Series.Application.GetSeries().ToArray(typeof(ISeries));
            foreach (ISeries ser in al)
            {
                sysitem = ser.GetSystem(item.Pid, item.Sid);
                if (sysitem != null)
                {
                    iS = ser;
                    break;
                }
            }

            //どちらもなければ機種不一致
            if (sysitem == null)
            {
                // A hit that no series knows ends with code 2661.
                SetLastError(2661);
                return;
            }

            //パラメータを確認
            if (errMesManager.SetError(GetLastError(5546), MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                // On Yes, the axis chosen by the search goes to the parent upload. On No, only
                // retDialogResult is set to Cancel: no 5447 is stored, so lastError keeps the 0
                // set by SearchSystem.
                ParentUpload(iS, sysitem, axis);
            }
            else
            {
                //データ違い処理
                retDialogResult = DialogResult.Cancel;
            }
        }

        /// <summary>
        /// 子アップロードの呼び出し(軸指定アリ)
        /// </summary>
        /// <param name="searchISeries">検索先親ISeries</param>
        /// <param name="sysItem">アップロード対象と決定されたSystem</param>
        protected virtual void ParentUpload(ISeries searchISeries, SystemItem sysItem)
        {
            // The parent upload function is looked up by name on each call. If it is missing, code
            // 394 is stored and nothing else changes.
            IParentUploadFunction parentFunc =
                 (IParentUploadFunction)fu.Series.Application.GetFunction("ParentUploadFunction");

            if (parentFunc == null)
            {
                SetLastError(394);
                return;
            }
            else
            {
                // This overload takes the axis and the UseID flag from the AxisManager property.
                AxisManager amng = (AxisManager)fu.GetProperty("AxisManager");
                int currentAxis = amng.CurrentAxis;
                parentFunc.DoFunction(searchISeries, sysItem, currentAxis, amng.UseID);
                // The parent function's error and dialog result replace any values stored earlier
                // in this run.
                lastError = parentFunc.LastError;
                retDialogResult = parentFunc.Result;
            }
        }

        /// <summary>
        /// 子アップロードの呼び出し(軸指定ナシ)
        /// </summary>
        /// <param name="searchISeries">検索先親ISeries</param>
        /// <param name="sysItem">アップロード対象と決定されたSystem</param>
        /// <param name="axisNo">指定する軸番号</param>
        protected virtual void ParentUpload(ISeries searchISeries, SystemItem sysItem, int axisNo)
        {
            // Same lookup and 394 handling as the overload above.
            IParentUploadFunction parentFunc =
                 (IParentUploadFunction)fu.Series.Application.GetFunction("ParentUploadFunction");

            if (parentFunc == null)
            {
                SetLastError(394);
                return;
            }
            else
            {
                // Here the axis comes from the caller, and true is always passed as the last
                // argument.
                parentFunc.DoFunction(searchISeries, sysItem, axisNo, true);
                lastError = parentFunc.LastError;
                retDialogResult = parentFunc.Result;
            }
        }

        /// <summary>
        /// OnErrorResponse
        /// </summary>
        /// <param name="result"></param>
        public virtual void OnErrorResponse(int result)
        {
            // Any result reported through the login's error handler overwrites lastError,
            // including a value stored earlier in the run.
            lastError = result;
        }

        /// <summary>
        /// 通信処理終了時のメソッド
        /// </summary>
        /// <param name="lasterror">エラーが発生したときのエラーコード</param>
        protected virtual void CommonFinishUpload(int lasterror)
        {
            // lastError is replaced before logging out, so Logout receives the given code.
            lastError = lasterror;
            CommonFinishUpload();
        }

        /// <summary>
        /// 通信処理終了時のメソッド
        /// </summary>
        protected virtual void CommonFinishUpload()
        {
            //ログアウトに失敗してもポートクローズしない
            loginoutLgc.Logout(lastError);
            // The port is closed and the status bar set offline right after Logout, whatever
            // Logout did.
            portLgc.Close();
            statusBarMan.SetOffline();
        }

        /// <summary>
        /// 検索数class
        /// </summary>
        /// <param name="axisNo"></param>
        /// <param name="hitItem"></param>
        /// <returns></returns>
        private bool SearchSystem(out int axisNo, out SearchSystemItem hitItem)
        {
            // The search result is a Hashtable keyed by axis number. A single entry is read at key
            // 0, a single non-null entry among several is taken directly, and two or more non-null
            // entries make the user choose an axis.
            axisNo = 0;
            hitItem = null;
            // Clearing lastError here removes any error stored before the search, such as a login
            // error.
            lastError = 0;

            Hashtable resultTableSet = null;

            if (!systemSearchLgc.SearchSystem())
            {
                lastError = systemSearchLgc.LastError;
                // When the low 16 bits of the search error equal 0x820, the error is replaced by
                // this class's code 2049, the same code used when the axis dialog is cancelled.
                // Any other search error is kept as reported.
                if ((lastError & 0xffff) == 0x820)
                {
                    SetLastError(2049);
                }
                return false;
            }
            else
            {
                resultTableSet = systemSearchLgc.Result;

                bool hitFlg = false;
                // A table whose values are all null counts as no hit and fails with 2691, whatever
                // its size.
                foreach (object o in resultTableSet.Values)
                {
                    // nullでなければ一致する機種あり
                    if ((SearchSystemItem)o != null)
                    {
                        hitFlg = true;
                        break;
                    }
                }
                if (!hitFlg)
                {
                    // 取得できるモードの数、nullかどうかのチェックは下ですでにしているが
                    // 機種を比較して最終的に1つに絞り込む際には、一致した機種数をチェック
                    // 一致がない、ということは接続されていない、デモデータがないということなので
                    // 分かりやすいようにチェック追加
                    SetLastError(2691);
                    return false;
                }
                else if (resultTableSet.Count == 1)
                {
                    // With exactly one entry, the item is read from key 0.
                    hitItem = (SearchSystemItem)resultTableSet[0];
                }
                else if (resultTableSet.Count > 1)
                {
                    // escCount counts the non-null entries, and axisNo keeps the key of the last
                    // one seen. Example: keys 0, 1 and 2 where only key 1 is non-null give
                    // escCount 1 and axisNo 1, so no dialog is shown.
                    int escCount = 0;
                    //軸選択ダイアログ表示
                    foreach (int axis in resultTableSet.Keys)
                    {
                        if (resultTableSet[axis] != null)
                        {
                            escCount++;
                            axisNo = axis;
                        }
                    }

                    // Two or more hits show the axis dialog with the whole table, and its result
                    // replaces retDialogResult. Cancel fails with 2049; otherwise the chosen axis
                    // replaces axisNo.
                    if (escCount > 1)
                    {
                        selectAxisDlg.SetAxisTable(resultTableSet);
                        retDialogResult = selectAxisDlg.ShowDialog(fu.Series.Application.FrameWindow);

                        if (retDialogResult == DialogResult.Cancel)
                        {
                            SetLastError(2049);
                            return false;
                        }
                        else
                        {
                            //選択された軸をセット
                            axisNo = selectAxisDlg.GetAxis();
                        }
                    }
                    hitItem = (SearchSystemItem)resultTableSet[axisNo];
                }
                else
                {
                    SetLastError(2661);
                    return false;
                }
            }
            return true;
        }

        #region SetLogicのデリゲート
        /// <summary>
        /// updSetLogic
        /// </summary>
        /// <param name="o"></param>
        protected virtual void SetUpdLgc(object o)
        {
            // The setters below store the helpers registered in the constructor. Each cast throws
            // if an object of another type is supplied.
            updLgc = (UpdateLogic)o;
        }
        /// <summary>
        /// SetUpldSuperLgc
        /// </summary>
        /// <param name="o"></param>
        protected virtual void SetUpldSuperLgc(object o)
        {
            uploadSuperLgc = (UploadSuperLogicImpl)o;
        }
        /// <summary>
        /// seriSetLogic
        /// </summary>
        /// <param name="o"></param>
        protected virtual void SetSeriLgc(object o)
        {
            seriLgc = (SerialLogic)o;
        }
        /// <summary>
        /// SetSelectAxisDlg
        /// </summary>
        /// <param name="o"></param>
        protected virtual void SetSelectAxisDlg(object o)
        {
            selectAxisDlg = (SelectAxisDialogDoc)o;
        }

        /// <summary>
        /// SetSysSearchLgc
        /// </summary>
        /// <param name="o"></param>
        protected virtual void SetSysSearchLgc(object o)
        {
            systemSearchLgc = (SystemSearchAllLogicDocImpl)o;
        }

        /// <summary>
        /// 版チェックロジックセッター
        /// </summary>
        /// <param name="o"></param>
        protected virtual void SetVersionCheckLgc(object o)
        {
            versionCheckLogic = (VersionCheckLogicV2Impl)o;
        }

        #endregion

        /// <summary>
        /// GetLastError
        /// </summary>
        /// <param name="errorCode"></param>
        /// <returns></returns>
        private int GetLastError(int errorCode)
        {
            // Maps a local code to this class's error value. For example, 800 gives 800 +
            // 0x18000000 + 0x1CF0000 = 0x19CF0320. Message ids passed to errMesManager go through
            // the same mapping.
            return errorCode + 0x18000000 + 0x1CF0000;
        }

        /// <summary>
        /// SetLastError
        /// </summary>
        /// <param name="errorCode"></param>
        private void SetLastError(int errorCode)
        {
            // Codes taken from helpers, such as portLgc.LastError or loginoutLgc.LastError, are
            // stored unchanged; only this class's own codes pass through here.
            lastError = GetLastError(errorCode);
        }
    }
}
