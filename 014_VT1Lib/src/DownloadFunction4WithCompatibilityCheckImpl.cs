/*
 * Extends the download with a compatibility step. DoFunction follows the base sequence up to the
 * version check, then takes GetDatas(range) and passes it by reference to the compatibility logic.
 * It downloads and verifies whatever data that logic leaves in the array. When the logic reports
 * IsOverwrite, the serial updates and modify-flag clearing that normally follow a download are
 * skipped, but the connection is still closed and views refreshed. Codes raised directly in this
 * class use its own offset, while inherited methods such as RangeDownloadEndProcess keep the base
 * offset.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using VTCommonLib;
using MEXE02CommonLib;

namespace VT1Lib
{
    public class DownloadFunction4WithCompatibilityCheckImpl:DownloadFunction4Impl
    {
        protected CompatibilityCheckLogicImpl compatibilityCheckLogic;
        /// <summary>
        /// Copied from the compatibility logic after each successful check and read only in the
        /// end-process step of the same run.
        /// </summary>
        protected bool isOverwrite;

        public DownloadFunction4WithCompatibilityCheckImpl(IDocument doc)
            : base(doc)
        {
            // The base constructor has already registered the other logic keys; this adds one
            // more.
            LgcTbl.Add("CompatibilityCheckLogic", new SetLogic(SetCompatibilityCheckLgc));
        }

        public override bool CheckSetLogic()
        {
            // Verify(Data[]) casts vrfSpLgc to VerifySuperLogic3Impl, so that type is required
            // here rather than failing later. The base checks then run as well.
            if ((compatibilityCheckLogic == null) || (downloadSuperLgc == null) || !(vrfSpLgc is VerifySuperLogic3Impl))
            {
                SetLastError(800);
                return false;
            }

            return base.CheckSetLogic();
        }

        /// <summary>
        /// Repeats the base DoFunction step for step up to the version check, so a change to the
        /// shared steps must be made in both classes. The return value follows the same rules as
        /// the base class.
        /// </summary>
        public override bool DoFunction()
        {
            bool result;
            int range = 0;

            // Both values are cleared because functionEnd reads them to pick its message.
            lastError = 0;
            downloadSuperLgc.ClearResult();

            if (portLgc.IsOpen)
            {
                // 5800 here is wrapped with this class's offset.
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
                                // Jumps to functionEnd, where the wrapped 5441 is shown as a
                                // cancellation.
                                goto functionEnd;
                            }
                        }

                        // PORTを開
                        if (!portLgc.Open())
                        {
                            lastError = portLgc.LastError;
                            portLgc.Close();
                            statusBarMan.SetOffline();
                        }
                        else
                        {
                            // ログイ
                            CommandRequestResponseHandler handler =
                                new CommandRequestResponseHandler(OnErrorResponse);
                            // Error responses during login reach lastError through the inherited
                            // OnErrorResponse, which uses the base offset.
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

                                // Older check logic reports no version result, so sidCheckVersion
                                // stays true and the version question is skipped.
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
                                    // The permit table is searched only on a pid or sid mismatch,
                                    // and any matching entry grants the permit.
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
                                                if (((uint)htbl["pid"] == pid) && ((uint)htbl["sid"] == sid))
                                                {
                                                    chkDlPermit = true;
                                                }
                                            }
                                        }
                                    }

                                    if (chkDlPermit)
                                    {
                                        // The question is 5551 when the pair from fu.GetSystem()
                                        // is in fu.ModeList, and 5550 otherwise.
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

                                        if (errMesManager.SetError(GetLastError(messageCode), MessageBoxButtons.YesNo) == DialogResult.No)
                                        {
                                            chkDlPermit = false;
                                        }
                                    }

                                    // Without a permit, the pid mismatch (5648) is checked before
                                    // the sid mismatch (5649). A version mismatch only asks
                                    // whether to continue.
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
                                        // A differential download with unsynchronized serials
                                        // stops with 5444.
                                        if ((!seriLgc.IsSynchroSerial) && (isDiffDownload != false))
                                        {
                                            SetLastError(5444);
                                            CommonFinishDownload();
                                            goto functionEnd;
                                        }

                                        // CompareParameters returning false with LastError 0 means
                                        // differences that the user may accept.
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
                                            // GetDatas(range) collects the chosen range once. The
                                            // compatibility logic may change or replace the array
                                            // through ref, and both the download and the verify
                                            // use that result rather than reading the range again.
                                            VTCommonLib.Data[] compatibilityData = GetDatas(range);

                                            result = compatibilityCheckLogic.CompatibilityCheck(ref compatibilityData);
                                            if (!result)
                                            {
                                                // A failed check ends the connection with the
                                                // compatibility logic's error before any data is
                                                // sent.
                                                CommonFinishDownload(compatibilityCheckLogic.LastError);
                                            }
                                            else
                                            {
                                                // Read right away so the end-process branch below
                                                // sees the value from this check.
                                                isOverwrite = compatibilityCheckLogic.IsOverwrite;
                                                // This overload receives the checked data together
                                                // with the range.
                                                result = downloadSuperLgc.DownloadSuperLogicCore(range, compatibilityData);

                                                if (!result)
                                                {
                                                    CommonFinishDownload();
                                                    lastError = downloadSuperLgc.LastError;
                                                }
                                                else
                                                {
                                                    if (dataRangeSelectDlg.IsVerify)
                                                    {
                                                        // Verifies against the same array that was
                                                        // downloaded, not a fresh GetDatas(range).
                                                        if (!Verify(compatibilityData))
                                                        {
                                                            CommonFinishDownload();
                                                            return false;
                                                        }
                                                    }

                                                    bool endProcRes = true;
                                                    if (range == 0)
                                                    {
                                                        // With IsOverwrite set, a full download skips the
                                                        // serial update and flag clearing. endProcRes stays
                                                        // true, so the finish and view refresh still run.
                                                        if (!isOverwrite)
                                                        {
                                                            endProcRes = AllDownloadEndProcess();
                                                            if (endProcRes)
                                                            {
                                                                ClearDownloadModify(range);
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        if (isDiffDownload)
                                                        {
                                                            // An overwrite during a differential download leaves
                                                            // the range's flags and the synchronized state
                                                            // unchanged.
                                                            if (!isOverwrite)
                                                            {
                                                                ClearDownloadModify(range);
                                                                endProcRes = DiffDownloadEndProcess();
                                                            }
                                                        }
                                                        else
                                                        {
                                                            if (!isOverwrite)
                                                            {
                                                                endProcRes = RangeDownloadEndProcess(range);
                                                            }
                                                            // This check runs even when an overwrite skipped the
                                                            // end process. An unsynchronized serial therefore
                                                            // still switches the view refresh to range 0.
                                                            if ((endProcRes == true) && (!seriLgc.IsSynchroSerial))
                                                            {
                                                                range = 0;
                                                            }
                                                        }
                                                    }

                                                    if (endProcRes)
                                                    {
                                                        // Undo and redo buffers are updated only when the
                                                        // data is marked synchronized.
                                                        if (fu.IsSynchro)
                                                        {
                                                            DataManager dataMan = (DataManager)fu.GetProperty("DataManager");
                                                            dataMan.SetUndoBufferDownloadModify();
                                                            dataMan.SetRedoBufferDownloadModify();
                                                        }

                                                        // The connection is closed before views are
                                                        // refreshed.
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
            }

            functionEnd:

            if (lastError == 0)
            {
                // The reboot notice takes precedence over the configuration question. Yes to that
                // question runs ConfigurationFunction only if it exists.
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
                    // Any other download result gets the generic 5633 wrapper and returns false.
                    errMesManager.SetError(GetLastError(5633), lastError, MessageBoxButtons.OK);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Unlike the inherited Verify(int), this overload hands only the master data to
        /// VerifySuperLogic3Impl, with no DataManager. Messages and return values otherwise match
        /// the base version, using this class's offset.
        /// </summary>
        protected virtual bool Verify(VTCommonLib.Data[] verifyMasterData)
        {
            vrfSpLgc.ClearResult();

            if (!((VerifySuperLogic3Impl)vrfSpLgc).Verify(verifyMasterData))
            {
                lastError = vrfSpLgc.LastError;
                // A cancelled verify reports 5442; any other failure reports 5634.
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
            // Any difference sets 5548 and offers to show the list. The method returns false
            // either way, so DoFunction stops before the end process.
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

        protected virtual void SetCompatibilityCheckLgc(object o)
        {
            // A direct cast, so an object of another type throws InvalidCastException instead of
            // setting an error code.
            compatibilityCheckLogic = (CompatibilityCheckLogicImpl)o;
        }

        // 個別のエラーコードを共通エラーにラッピング
        private int GetLastError(int errorCode)
        {
            // Adds this class's offset; for example, 5441 becomes 448730433.
            return (errorCode + 402653184 + 46071808);
        }

        // 個別のエラーコードを共通エラーにラッピング
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
