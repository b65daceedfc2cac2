/*
 * Runs an upload from a connected controller into the document. It checks that the port is closed,
 * calls CheckSave on the client window manager, takes a data range from the range dialog, opens
 * the port, logs in, checks the connected system, uploads, refreshes all views through
 * CommuFunctionUtil and updates the serial. Helpers arrive through the setter delegates registered
 * in the constructor and are verified by CheckSetLogic. A failed login or system check leads to
 * SystemSearchAll, and a wrong model leads to ChkSysFalse. Both hand the upload to the parent
 * upload function after asking the user. lastError and retDialogResult are shared by all steps and
 * decide the message shown at the end.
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
    /// UploadFunctionクラス
    /// </summary>
    public class UploadFunctionImpl : DataCommunicationFunctionImpl, IUploadFunction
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

        #endregion
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="doc"></param>
        public UploadFunctionImpl(IDocument doc)
            : base(doc)
        {
            //SetLogicのデリゲート登録
            LgcTbl.Add("SerialLogic", new SetLogic(SetSeriLgc));
            // Each key is paired with a setter that casts and stores the helper, so an object of
            // another type under a key throws InvalidCastException.
            LgcTbl.Add("UpdateLogic", new SetLogic(SetUpdLgc));
            LgcTbl.Add("UploadSuperLogic", new SetLogic(SetUpldSuperLgc));
            LgcTbl.Add("UploadDataRangeSelectDialog", new SetLogic(SetDialog));

            LgcTbl.Add("SelectAxisDialog", new SetLogic(SetSelectAxisDlg));
            LgcTbl.Add("SystemSearchLogic", new SetLogic(SetSysSearchLgc));

            // The utility that refreshes all views after a successful upload.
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
            // An empty key or a null object fails with code 800, which maps to 0x188C0320. A null
            // key throws on Equals.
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
            // The base check runs only when all helpers this class stores are set.
            if (updLgc == null || uploadSuperLgc == null || seriLgc == null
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
            // Both shared results are cleared so that nothing from an earlier run affects the
            // final message.
            retDialogResult = DialogResult.None;
            lastError = 0;

            //通信ポートの確認
            if (portLgc.IsOpen)
            {
                // An already open port ends the run at once. retDialogResult stays None, so the
                // general message is shown with this code.
                SetLastError(5800);
            }
            else
            {
                string s = (string)resourceTable["StatusBarTxt"];
                // After a successful SetOnline, every exit path calls SetOffline, either directly
                // or through CommonFinishUpload.
                if (!statusBarMan.SetOnline(s, 5456))
                {
                    lastError = statusBarMan.LastError;
                }
                else
                {
                    if (clientWindowManager == null)
                    {
                        // Fetched once and kept for later runs.
                        clientWindowManager = (ClientWindowManager)fu.GetProperty("ClientWindowManager");
                    }
                    //変更保存処理
                    if (!clientWindowManager.CheckSave())
                    {
                        // When CheckSave returns false, the run ends as a cancellation.
                        SetLastError(5447);
                        retDialogResult = DialogResult.Cancel;
                        statusBarMan.SetOffline();
                    }
                    else
                    {
                        #region ダイアログ表示

                        //データ範囲指定ダイアログ表示
                        retDialogResult = dataRangeSelectDlg.ShowDialog();
                        // Cancel ends the run with 5447. Any other result is kept until the upload
                        // or the parent function replaces it.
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
                                // Opening failed, so the port is closed and the status bar set
                                // offline without a logout.
                                lastError = portLgc.LastError;   //通信失敗
                                portLgc.Close();
                                statusBarMan.SetOffline();
                            }
                            else
                            {
                                // Controller error responses during the session go to
                                // OnErrorResponse, which overwrites lastError.
                                CommandRequestResponseHandler errorHandler = 
                                    new CommandRequestResponseHandler(OnErrorResponse);

                                if (!loginoutLgc.Login(errorHandler))
                                {
                                    // The session is closed with the login error before the search
                                    // starts. SearchSystem then clears lastError, so the search
                                    // decides the final message.
                                    CommonFinishUpload(loginoutLgc.LastError);
                                    //システムサーチ
                                    SystemSearchAll();
                                }
                                else
                                {
                                    bool cntl;
                                    bool series;

                                    //コントローラーチェック
                                    if (!chkSysLgc.CheckSystem(out series, out cntl))
                                    {
                                        // A failed check is handled like a failed login: close
                                        // first, then search.
                                        CommonFinishUpload(chkSysLgc.LastError);
                                        //システムサーチ
                                        SystemSearchAll();
                                    }
                                    else
                                    {
                                        //正しい機種
                                        getSysItem = chkSysLgc.GetSystem();
                                        // cntl alone decides whether the upload runs. When it is
                                        // false, ChkSysFalse receives series to decide where to
                                        // look for a matching system.
                                        if (cntl)
                                        {
                                            bool uploadRet = uploadSuperLgc.UploadSuperLogicCore(range);
                                            // The upload helper's dialog result replaces the range
                                            // dialog's.
                                            retDialogResult = uploadSuperLgc.Result;
                                            if (!uploadRet)
                                            {
                                                lastError = uploadSuperLgc.LastError;
                                            }
                                            else
                                            {
                                                //全てのViewを更新する
                                                if (!commuFunctionUtil.UpdateAllView())
                                                {
                                                    lastError = commuFunctionUtil.LastError;
                                                }
                                                else
                                                {
                                                    // The serial is updated only after the upload and
                                                    // the view refresh succeed. On success IsSynchro is
                                                    // set to true and IsCanFileSave to false.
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
                                            // Closes the session for every outcome of the upload
                                            // branch, keeping the current lastError.
                                            CommonFinishUpload(lastError);
                                        }
                                        else
                                        {
                                            // lastError is 0 here unless the controller reported
                                            // an error, and the session is closed before the user
                                            // is asked.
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
                // Only OK with lastError 0 shows the success message 5446; OK with an error shows
                // 5632 with the error value.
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
                // All cancellations share one message, whatever code was stored.
                errMesManager.SetError(GetLastError(5447), MessageBoxButtons.OK);
            }
            else
            {
                //メッセージ処理
                errMesManager.SetError(GetLastError(5632), lastError, MessageBoxButtons.OK);
            }
            #endregion

            // Always true; the outcome is read from lastError and Result.
            return true;
        }

        /// <summary>
        /// プロパティ
        /// </summary>
        /// <value>DialogResult</value>
        public DialogResult Result
        {
            // The dialog result of the last run, possibly taken over from the parent upload
            // function.
            get { return retDialogResult; }
        }

        /// <summary>
        /// チェック機種異常
        /// </summary>
        /// <param name="chkSeries"></param>
        protected virtual void ChkSysFalse(bool chkSeries)
        {
            // Handles a connected system that failed the model check: it finds a system with the
            // same Pid and Sid, asks the user, and on Yes uploads through the parent function on
            // the current axis.
            ISeries iS = null;
            SystemItem sysitem = null;

            //Seriesから検索
            if (!chkSeries)
            {
                // With chkSeries false, every series is searched in list order, and the first that
                // returns a system is used.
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
                // With chkSeries true, only the document's own series is asked.
                sysitem = fu.Series.GetSystem(getSysItem.Pid, getSysItem.Sid);
                iS = fu.Series;
            }

            //どちらもなければ機種不一致
            if (sysitem == null)
            {
                // When no series knows the system, code 2689 is stored and no question is asked.
                SetLastError(2689);
                return;
            }

            //ID通電、モード が表示の場合
            int msg = 5546;
            // Message 5549 replaces 5546 when any ModeList entry matches the Pid and Sid. Entries
            // must be Hashtables with boxed uint values under pid and sid.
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
                // On Yes, the parent upload overwrites lastError and retDialogResult.
                ParentUpload(iS, sysitem);
            }
            else
            {
                //データ違い処理
                SetLastError(5447);
                // On No, the run ends as a cancellation with 5447.
                retDialogResult = DialogResult.Cancel;
            }
        }

        /// <summary>
        /// システムサーチ
        /// </summary>
        protected virtual void SystemSearchAll()
        {

            // Used after a failed login or system check once the session is closed. It takes the
            // hit from SearchSystem, finds the first series that knows its Pid and Sid, asks the
            // user, and uploads on the axis the search chose.
            ISeries iS = null;
            SystemItem sysitem = null;

            //Axis番号を取得
            int axis = 0;

            //send
            SearchSystemItem item = null;
            if (!SearchSystem(out axis, out item))
            {
                // SearchSystem has already stored its error.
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
                // On No, only retDialogResult becomes Cancel, so lastError keeps the 0 set by
                // SearchSystem.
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
            IParentUploadFunction parentFunc =
                 (IParentUploadFunction)fu.Series.Application.GetFunction("ParentUploadFunction");

            // If the parent upload function is not found by name, code 394 is stored and nothing
            // else changes.
            if (parentFunc == null)
            {
                SetLastError(394);
                return;
            }
            else
            {
                // The axis and the UseID flag come from the AxisManager property.
                AxisManager amng = (AxisManager)fu.GetProperty("AxisManager");
                int currentAxis = amng.CurrentAxis;
                parentFunc.DoFunction(searchISeries, sysItem, currentAxis, amng.UseID);
                // The parent function's error and result replace any earlier values.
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
            IParentUploadFunction parentFunc =
                 (IParentUploadFunction)fu.Series.Application.GetFunction("ParentUploadFunction");

            if (parentFunc == null)
            {
                SetLastError(394);
                return;
            }
            else
            {
                // The caller's axis is used, and true is always passed as the last argument.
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
            // Any reported result overwrites lastError.
            lastError = result;
        }

        /// <summary>
        /// 通信処理終了時のメソッド
        /// </summary>
        /// <param name="lasterror">エラーが発生したときのエラーコード</param>
        protected virtual void CommonFinishUpload(int lasterror)
        {
            // Replaces lastError first, so Logout receives this code.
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
            // Close and SetOffline run right after Logout, whatever Logout did.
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
            // Reduces the search result, keyed by axis number, to one hit: a single entry is read
            // at key 0, one non-null entry among several is taken directly, and two or more make
            // the user pick an axis.
            axisNo = 0;
            hitItem = null;
            // Clears any earlier error, including a login error.
            lastError = 0;

            Hashtable resultTableSet = null;

            if (!systemSearchLgc.SearchSystem())
            {
                lastError = systemSearchLgc.LastError;
                // A search error whose low 16 bits equal 0x820 is replaced by this class's 2049;
                // other errors are kept.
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
                // A table whose values are all null fails with 2691, whatever its size.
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
                    hitItem = (SearchSystemItem)resultTableSet[0];
                }
                else if (resultTableSet.Count > 1)
                {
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

                    // With two or more hits, the dialog's result replaces retDialogResult. Cancel
                    // fails with 2049; otherwise the chosen axis is used.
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
            // The setters below cast and store the registered helpers and throw on a wrong type.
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

        #endregion

        /// <summary>
        /// GetLastError
        /// </summary>
        /// <param name="errorCode"></param>
        /// <returns></returns>
        private int GetLastError(int errorCode)
        {
            // Adds 0x18000000 + 0x8C0000 = 0x188C0000; for example, 5447 becomes 0x188C0000 +
            // 5447. Message ids use the same mapping.
            return errorCode + 0x18000000 + 0x8C0000;
        }

        /// <summary>
        /// SetLastError
        /// </summary>
        /// <param name="errorCode"></param>
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
