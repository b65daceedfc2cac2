/*
 * Runs a user-started download to the connected device as one guarded sequence. It sets the status
 * bar online, asks for a data range, confirms any warning for that range, opens the port and logs
 * in. It then checks the target's pid and sid against a permit table, checks the serial, and
 * compares parameters and versions. Only after that does it hand the range to the download logic,
 * optionally verify the result, and update serial and modify state. Each failing step stores a
 * wrapped code in lastError, and most call CommonFinishDownload to log out, close the port and go
 * offline, so one shared exit at functionEnd reports the outcome. The logic objects arrive through
 * the LgcTbl setters and must pass CheckSetLogic before DoFunction runs.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using VTCommonLib;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// Holds per-range confirmation codes, an optional pid/sid permit table and the required logic
    /// objects. Subclasses reuse these protected fields and can override the virtual end-process
    /// and verify steps.
    /// </summary>
    public class DownloadFunction4Impl : DataCommunicationFunctionImpl, IConfirmingMessageCode2
    {
        /// <summary>
        /// Maps keys of the form "DownloadWarningMessage" plus the range number to a message code.
        /// For example, range 2 looks up "DownloadWarningMessage2", and that question must be
        /// answered Yes before range 2 is downloaded.
        /// </summary>
        protected Hashtable chkMessageCodeTbl = new Hashtable();
        protected CommuCommonLogic commuCommonLgc;

        protected DownloadSuperLogic3Impl downloadSuperLgc;
        protected SerialLogic         seriLgc;
        protected VerifySuperLogic    vrfSpLgc;

        /// <summary>
        /// Each entry is a Hashtable with uint "pid" and "sid" values. A target whose pid or sid
        /// differs may still be downloaded if its pair appears here. Null means there are no such
        /// exceptions.
        /// </summary>
        protected ArrayList           downloadPermitTbl;
        /// <summary>
        /// Reset to false at every system check. It is set only when the target's pair is found in
        /// downloadPermitTbl and the user then confirms.
        /// </summary>
        protected bool                chkDlPermit;

        protected ParametersCompareLogicImpl paramCompLogic;
        protected VersionCheckLogicV2Impl versionCheckLogic;

        #region Public_メソッド

        /// <summary>
        /// Each LgcTbl entry binds a logic key to a setter that casts the supplied object to its
        /// concrete type, so an object of the wrong type throws InvalidCastException inside the
        /// setter. The dialog key reuses the inherited SetDialog.
        /// </summary>
        public DownloadFunction4Impl(IDocument doc)
            : base(doc)
        {
            LgcTbl.Add("SerialLogic", new SetLogic(SetSeriLgc));
            LgcTbl.Add("VerifySuperLogic", new SetLogic(SetVerifySuperLgc));
            LgcTbl.Add("DownloadSuperLogic", new SetLogic(SetDnldSuperLgc));
            LgcTbl.Add("DownloadDataRangeSelectDialog", new SetLogic(SetDialog));

            LgcTbl.Add("ParametersCompareLogic", new SetLogic(SetParamCompLgc));

            LgcTbl.Add("VersionCheckLogic", new SetLogic(SetVersionCheckLgc));

            commuCommonLgc = new CommuCommonLogic(protocolMan);
        }

        /// <summary>
        /// 確認メッセージコードをセッ
        /// </summary>
        /// <param name="messageKey">画面解放メッセージコードの名称</param>
        /// <param name="messageCode">解放確認メッセージコード</param>
        /// <returns>処理結果(true:成功,false:失敗)</returns>
        public virtual bool AddConfirmingMessageCode(string messageKey, int messageCode)
        {
            //値が格納済み
            if (chkMessageCodeTbl.ContainsKey(messageKey))
            {
                // A second registration for the same key is refused and keeps the first code.
                this.SetLastError(302);
                return false;
            }

            //テーブル格
            chkMessageCodeTbl.Add(messageKey, messageCode);

            //正常終了
            return true;
        }

        /// <summary>
        /// ロジッ
        /// </summary>
        /// <param name="key">セッするロジ</param>
        /// <param name="o">ロジクラス</param>
        /// <returns>処理結果(true:成功,false:失敗)</returns>
        public override bool AddLogic(string key, object o)
        {
            // Rejects an empty key or a null object with wrapped code 800 before the base class
            // sees them.
            if ((key.Equals(string.Empty)) || (o == null))
            {
                SetLastError(800);
                return false;
            }

            return base.AddLogic(key, o);
        }

        public override bool CheckSetLogic()
        {
            // All five logic objects must be set; only then do the base class's own checks run.
            if ((downloadSuperLgc == null) || (seriLgc == null) || (vrfSpLgc == null)
                || (paramCompLogic == null) || (versionCheckLogic == null))
            {
                SetLastError(800);
                return false;
            }

            return base.CheckSetLogic();
        }

        /// <summary>
        /// Returns false only when verification fails, or when an error ends with a download result
        /// other than None or Cancel. Every other outcome returns true after the message at
        /// functionEnd, including user cancellation and early errors, so callers must read
        /// LastError to tell success from failure.
        /// </summary>
        public override bool DoFunction()
        {
            bool result;
            int range = 0;

            // Both are cleared first because functionEnd chooses its message from lastError and
            // from the download logic's Result. Stale values from an earlier run would pick the
            // wrong message.
            lastError = 0;
            downloadSuperLgc.ClearResult();

            // An open port stops the function with 5800 before the status bar is touched.
            if (portLgc.IsOpen)
            {
                SetLastError(5800);
            }
            else
            {
                // ステータスバーにオンラインをセ
                string statusText = (string)resourceTable["StatusBarTxt"];
                if (!statusBarMan.SetOnline(statusText, GetLastError(5457)))
                {
                    lastError = statusBarMan.LastError;
                }
                else
                {
                    // 保存データ領域選択ダイアログを表示す
                    if (dataRangeSelectDlg.ShowDialog() == DialogResult.Cancel)
                    {
                        // Cancelling the range dialog only needs the status bar reset, because the
                        // port is not open yet.
                        SetLastError(5441);
                        statusBarMan.SetOffline();
                    }
                    else
                    {
                        // ダイアログで選択された保存データ領域
                        range = dataRangeSelectDlg.Range;

                        //解放確認メッセージコードの存在確
                        object messageCodeObject = chkMessageCodeTbl["DownloadWarningMessage" + range.ToString()];
                        // No entry for this range means no extra question is asked.
                        if (messageCodeObject != null)
                        {
                            //解放問い合わせ
                            int messageCode = (int)messageCodeObject;
                            if (errMesManager.SetError(messageCode, MessageBoxButtons.YesNo) != DialogResult.Yes)
                            {
                                SetLastError(5441);
                                statusBarMan.SetOffline();
                                // The goto jumps to functionEnd, where the wrapped 5441 is shown
                                // as a user cancellation.
                                goto functionEnd;
                            }
                        }

                        // PORTを開
                        if (!portLgc.Open())
                        {
                            // The port's error is copied before Close runs, and Close is called
                            // even though Open failed.
                            lastError = portLgc.LastError;
                            portLgc.Close();
                            statusBarMan.SetOffline();
                        }
                        else
                        {
                            // ログイ
                            CommandRequestResponseHandler handler =
                                new CommandRequestResponseHandler(OnErrorResponse);
                            // The handler lets error responses during login reach lastError
                            // through OnErrorResponse, which wraps them.
                            result = loginoutLgc.Login(handler);
                            if (!result)
                            {
                                CommonFinishDownload(loginoutLgc.LastError);
                            }
                            else
                            {
                                // システムチェック
                                bool pidCheckRes;
                                bool sidCheckRes;
                                bool sidCheckVersion;

                                // Only the V2 check logic reports a separate version result. Older
                                // check logic leaves sidCheckVersion true, so the version question
                                // below never appears.
                                if (chkSysLgc is CheckSystemLogic2V2Impl)
                                {
                                    result = ((CheckSystemLogic2V2Impl)chkSysLgc).CheckSystem(out pidCheckRes, out sidCheckRes,
                                        out sidCheckVersion);
                                }
                                else
                                {
                                    result = chkSysLgc.CheckSystem(out pidCheckRes, out sidCheckRes);
                                    sidCheckVersion = true;
                                }
                                if (!result)
                                {
                                    CommonFinishDownload(chkSysLgc.LastError);
                                }
                                else
                                {
                                    chkDlPermit = false;
                                    // The permit table is consulted only when pid or sid differs.
                                    // A full match leaves chkDlPermit false and goes straight to
                                    // the version question.
                                    if ((!pidCheckRes) || (!sidCheckRes))
                                    {
                                        SystemItem targetSys = chkSysLgc.GetSystem();
                                        uint sid = targetSys.Sid;
                                        uint pid = targetSys.Pid;

                                        if (downloadPermitTbl != null)
                                        {
                                            IEnumerator ie = downloadPermitTbl.GetEnumerator();
                                            while (ie.MoveNext())
                                            {
                                                Hashtable htbl = (Hashtable)ie.Current;
                                                // The loop does not stop at the first match; any
                                                // matching entry sets the flag. Entries must hold
                                                // uint values, because unboxing another numeric type
                                                // throws InvalidCastException.
                                                if (((uint)htbl["pid"] == pid) && ((uint)htbl["sid"] == sid))
                                                {
                                                    chkDlPermit = true;
                                                }
                                            }
                                        }
                                    }

                                    if (chkDlPermit)
                                    {
                                        // The question depends on whether the pair from
                                        // fu.GetSystem() appears in fu.ModeList: 5551 if it does,
                                        // 5550 otherwise.
                                        int messageCode = 5550;
                                        if (fu.ModeList != null)
                                        {
                                            IEnumerator ie = fu.ModeList.GetEnumerator();
                                            while (ie.MoveNext())
                                            {
                                                Hashtable htbl = (Hashtable)ie.Current;
                                                if (((uint)htbl["pid"] == fu.GetSystem().Pid) && ((uint)htbl["sid"] == fu.GetSystem().Sid))
                                                {
                                                    messageCode = 5551;
                                                }
                                            }
                                        }

                                        // Only an explicit No withdraws the permission and leads
                                        // to the mismatch errors below.
                                        if (errMesManager.SetError(GetLastError(messageCode), MessageBoxButtons.YesNo) == DialogResult.No)
                                        {
                                            chkDlPermit = false;
                                        }
                                    }

                                    // Without a permit, a pid mismatch is reported first (5648),
                                    // then an sid mismatch (5649). A version mismatch on its own
                                    // only asks the user whether to continue.
                                    if (!chkDlPermit)
                                    {
                                        if (!pidCheckRes)
                                        {
                                            SetLastError(5648);
                                            CommonFinishDownload();
                                            goto functionEnd;
                                        }
                                        else if (!sidCheckRes)
                                        {
                                            SetLastError(5649);
                                            CommonFinishDownload();
                                            goto functionEnd;
                                        }

                                        // バージョンの一致確認に失敗し、続行するかをユーザーに問い合わせる。
                                        if (!sidCheckVersion && errMesManager.SetError(GetLastError(5619), MessageBoxButtons.YesNo) == DialogResult.No)
                                        {
                                            SetLastError(5441);
                                            CommonFinishDownload();
                                            goto functionEnd;
                                        }
                                    }

                                    result = seriLgc.CheckSerial();
                                    if (!result)
                                    {
                                        CommonFinishDownload(seriLgc.LastError);
                                    }
                                    else
                                    {
                                        bool isDiffDownload = dataRangeSelectDlg.IsDiffDownload;
                                        // A differential download needs synchronized serials;
                                        // otherwise it stops with 5444.
                                        if ((!seriLgc.IsSynchroSerial) && (isDiffDownload != false))
                                        {
                                            SetLastError(5444);
                                            CommonFinishDownload();
                                            goto functionEnd;
                                        }

                                        // CompareParameters returning false with LastError 0 means
                                        // differences were found, not a failure. In that case the
                                        // user sees ResultMassage and may choose to continue.
                                        if (!paramCompLogic.CompareParameters())
                                        {
                                            if (paramCompLogic.LastError != 0)
                                            {
                                                lastError = paramCompLogic.LastError;
                                                CommonFinishDownload(lastError);
                                                goto functionEnd;
                                            }
                                            else
                                            {
                                                string resultMassage = paramCompLogic.ResultMassage;
                                                if (errMesManager.SetError(5590, MessageBoxButtons.YesNo, resultMassage) == DialogResult.No)
                                                {
                                                    SetLastError(5441);
                                                    CommonFinishDownload(lastError);
                                                    goto functionEnd;
                                                }
                                            }
                                        }

                                        result = versionCheckLogic.ConfirmTheVersion();
                                        if (!result)
                                        {
                                            CommonFinishDownload(versionCheckLogic.LastError);
                                        }
                                        else
                                        {
                                            // This is the first step that sends data. Every
                                            // earlier step can still stop the run without writing
                                            // to the device.
                                            result = downloadSuperLgc.DownloadSuperLogicCore(range);

                                            if (!result)
                                            {
                                                CommonFinishDownload();
                                                lastError = downloadSuperLgc.LastError;
                                            }
                                            else
                                            {
                                                // Verify shows its own messages, so a failure
                                                // returns false here and bypasses functionEnd.
                                                if (dataRangeSelectDlg.IsVerify)
                                                {
                                                    if (!Verify(range))
                                                    {
                                                        CommonFinishDownload();
                                                        return false;
                                                    }
                                                }

                                                bool endProcRes = true;
                                                // Range 0 is the full download. The serial is
                                                // updated and the data marked synchronized, and
                                                // modify flags are cleared only if that succeeded.
                                                if (range == 0)
                                                {
                                                    endProcRes = AllDownloadEndProcess();
                                                    if (endProcRes)
                                                    {
                                                        ClearDownloadModify(range);
                                                    }
                                                }
                                                else
                                                {
                                                    // A differential download clears the range's flags
                                                    // and marks the data synchronized without a serial
                                                    // update. The check above already required the
                                                    // serial to be synchronized.
                                                    if (isDiffDownload)
                                                    {
                                                        ClearDownloadModify(range);
                                                        endProcRes = DiffDownloadEndProcess();
                                                    }
                                                    else
                                                    {
                                                        endProcRes = RangeDownloadEndProcess(range);
                                                        // If the serial is still not synchronized after the
                                                        // range end process, range becomes 0. GetViewManList
                                                        // below is then asked for range 0 instead of the
                                                        // chosen range.
                                                        if ((endProcRes == true) && (!seriLgc.IsSynchroSerial))
                                                        {
                                                            range = 0;
                                                        }
                                                    }
                                                }

                                                if (endProcRes)
                                                {
                                                    // The undo and redo buffers are updated only when
                                                    // the end process left the data synchronized.
                                                    if (fu.IsSynchro)
                                                    {
                                                        DataManager dataMan = (DataManager)fu.GetProperty("DataManager");
                                                        dataMan.SetUndoBufferDownloadModify();
                                                        dataMan.SetRedoBufferDownloadModify();
                                                    }

                                                    // The connection is closed before views are
                                                    // refreshed, and only objects implementing
                                                    // IViewManager are updated.
                                                    CommonFinishDownload();

                                                    foreach (object o in GetViewManList(range))
                                                    {
                                                        if (o is IViewManager)
                                                        {
                                                            ((IViewManager)o).UpdateView();
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            functionEnd:

            if (lastError == 0)
            {
                // On success the reboot notice takes precedence over the configuration question.
                // Answering Yes to that question runs ConfigurationFunction only if it is
                // registered.
                if (downloadSuperLgc.IsReboot)
                {
                    errMesManager.SetError(GetLastError(5440), GetLastError(5445), MessageBoxButtons.OK);
                }
                else if (downloadSuperLgc.IsConfig)
                {
                    if (errMesManager.SetError(GetLastError(5440), GetLastError(5604), MessageBoxButtons.YesNo) == DialogResult.Yes)
                    {
                        IFunction configFunc = fu.GetFunction("ConfigurationFunction");
                        if (configFunc != null)
                        {
                            configFunc.DoFunction();
                        }
                    }
                }
                else
                {
                    errMesManager.SetError(GetLastError(5440), MessageBoxButtons.OK);
                }
            }
            else
            {
                DialogResult dialogResult = downloadSuperLgc.Result;

                // The 0xFFFF mask works because the offset added by GetLastError, 443023360
                // (0x1A680000), has zero low 16 bits. Wrapped 5441 is 443028801, and 443028801 &
                // 0xFFFF gives 5441 again, so a cancellation is shown on its own.
                if (dialogResult == DialogResult.None)
                {
                    // ユーザー操作でlastErrorが設定されたかどうかを判断するときに下2桁だけを使用する
                    if ((lastError & 0x0000FFFF) == 5441)
                    {
                        errMesManager.SetError(lastError, MessageBoxButtons.OK);
                    }
                    else
                    {
                        errMesManager.SetError(GetLastError(5633), lastError, MessageBoxButtons.OK);
                    }

                }
                else if (dialogResult == DialogResult.Cancel)
                {
                    // ユーザー操作でlastErrorが設定されたかどうかを判断するときに下2桁だけを使用する
                    if ((lastError & 0x0000FFFF) == 5441)
                    {
                        errMesManager.SetError(lastError, MessageBoxButtons.OK);
                    }
                    else
                    {
                        errMesManager.SetError(GetLastError(5647), lastError, MessageBoxButtons.OK);
                    }
                }
                else
                {
                    // Download results other than None and Cancel always get the generic 5633
                    // wrapper, even for a cancellation code.
                    errMesManager.SetError(GetLastError(5633), lastError, MessageBoxButtons.OK);
                    return false;
                }
            }

            return true;
        }

        // 編集中フラグをクリア
        protected virtual void ClearDownloadModify(int range)
        {
            // Clears modify flags only for the group ids that GetGidList returns for this range.
            DataManager dataMan = (DataManager)fu.GetProperty("DataManager");
            ArrayList gidList = GetGidList(range);
            dataMan.ClearDownloadModify(gidList);
        }

        protected virtual bool AllDownloadEndProcess()
        {
            // A failed serial update ends the connection with the serial logic's error and does
            // not mark the data synchronized.
            bool ret = seriLgc.UpdateSerial();
            if (!ret)
            {
                CommonFinishDownload(seriLgc.LastError);
            }
            else
            {
                fu.IsSynchro = true;
            }
            return ret;
        }

        protected virtual bool RangeDownloadEndProcess(int range)
        {
            DataManager dataMan = (DataManager)fu.GetProperty("DataManager");
            // Without a DataManager the step stops with 804 and closes the connection itself.
            if (dataMan == null)
            {
                SetLastError(804);
                CommonFinishDownload(lastError);
                return false;
            }

            seriLgc.CheckSerial();
            
            // When the serial is still unsynchronized, it is updated and SetDownloadModify is
            // called before this range's flags are cleared below.
            if (!seriLgc.IsSynchroSerial)
            {
                bool ret = seriLgc.UpdateSerial();
                if (!ret)
                {
                    CommonFinishDownload(seriLgc.LastError);
                    return false;
                }

                dataMan.SetDownloadModify();
            }

            ClearDownloadModify(range);
            
            // IsSynchro becomes true only when no modify flags remain after clearing this range.
            // For example, if range 2 is downloaded while range 3 still has edits,
            // IsDownloadModify is true and IsSynchro becomes false.
            bool isClear = dataMan.IsDownloadModify();
            fu.IsSynchro = !isClear;

            return true;
        }

        protected virtual bool DiffDownloadEndProcess()
        {
            // A differential download has no serial work left, so this step only marks the data
            // synchronized.
            fu.IsSynchro = true;
            return true;
        }

        protected virtual bool Verify(int range)
        {
            // The verifier's previous result is cleared so Result and GetVerifyResult reflect only
            // this run. The master data comes from GetDatas for the same range that was
            // downloaded.
            vrfSpLgc.ClearResult();
            Data[] verifyMasterData = GetDatas(range);
            DataManager dataMan = (DataManager)fu.GetProperty("DataManager");
            if (!vrfSpLgc.Verify(dataMan, verifyMasterData))
            {
                lastError = vrfSpLgc.LastError;
                // A failed verify run reports 5442 when the user cancelled and 5634 otherwise,
                // with the verifier's code attached.
                if (vrfSpLgc.Result == DialogResult.Cancel)
                {
                    errMesManager.SetError(GetLastError(5442), lastError, MessageBoxButtons.OK);
                }
                else
                {
                    errMesManager.SetError(GetLastError(5634), lastError, MessageBoxButtons.OK);
                }
                return false;
            }

            ArrayList verifyResult = vrfSpLgc.GetVerifyResult();
            // Any difference sets 5548 and offers to show the list through VerifyResultFunction.
            // The method still returns false, so DoFunction stops before the end process.
            if ((verifyResult != null) && (verifyResult.Count != 0))
            {
                SetLastError(5548);
                if (errMesManager.SetError(GetLastError(5633), lastError, MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    VerifyResultFunctionImpl vrfRsltFunc;
                    vrfRsltFunc = (VerifyResultFunctionImpl)fu.GetFunction("VerifyResultFunction");
                    if (vrfRsltFunc != null)
                    {
                        vrfRsltFunc.DoFunction(verifyResult);
                    }
                    else
                    {
                        // A missing VerifyResultFunction replaces 5548 with 394.
                        SetLastError(394);
                        return false;
                    }
                }
                return false;
            }

            return true;
        }

        public virtual void OnErrorResponse(int result)
        {
            // The response code is wrapped with this class's offset before it is stored.
            SetLastError(result);
        }

        protected virtual void CommonFinishDownload(int lasterror)
        {
            // lastError is set first so that Logout receives this code.
            lastError = lasterror;
            CommonFinishDownload();
        }

        protected virtual void CommonFinishDownload()
        {
            // Logs out while the port is still open, then closes the port, then sets the status
            // bar offline.
            loginoutLgc.Logout(lastError);
            portLgc.Close();
            statusBarMan.SetOffline();
        }

        public virtual void SetDownloadPermitTbl(ArrayList permitTbl)
        {
            // Only the first table is kept and later calls are ignored. With several
            // downloadpermitgroup elements, only the first one's pairs apply.
            if (downloadPermitTbl == null)
            {
                downloadPermitTbl = permitTbl;
            }
        }

        #endregion

        #region Protected_メソッド

        protected virtual void SetSeriLgc(object o)
        {
            seriLgc = (SerialLogic)o;
        }

        protected virtual void SetVerifySuperLgc(object o)
        {
            vrfSpLgc = (VerifySuperLogic)o;
        }

        protected virtual void SetDnldSuperLgc(object o)
        {
            downloadSuperLgc = (DownloadSuperLogic3Impl)o;
        }

        protected virtual void SetParamCompLgc(object o)
        {
            paramCompLogic = (ParametersCompareLogicImpl)o;
        }

        protected virtual void SetVersionCheckLgc(object o)
        {
            versionCheckLogic = (VersionCheckLogicV2Impl)o;
        }

        // 個別のエラーコードを共通エラーにラッピング
        private int GetLastError(int errorCode)
        {
            // Adds a fixed offset to a local code; for example, 5441 becomes 443028801. Because
            // the method is private, it applies only to calls written in this class, and
            // subclasses wrap their codes with their own offset.
            return (errorCode + 402653184 + 40370176);
        }

        // 個別のエラーコードを共通エラーにラッピング
        private void SetLastError(int errorCode)
        {
            // Overwrites any earlier value of lastError.
            lastError = GetLastError(errorCode);
        }
        #endregion
    }
}
