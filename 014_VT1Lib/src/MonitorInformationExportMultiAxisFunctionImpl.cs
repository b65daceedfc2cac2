/*
 * Runs the monitor-information export for one axis. After the export dialog is confirmed and
 * communication is ticked, it goes online, runs an optional pre-write and the axis-switch write,
 * and rechecks that the axis is still a target. It then runs the registered command logics and
 * goes offline. Only after the data is read does it show the per-view dialogs and save bitmap
 * images. AddLogic routes collaborators by key or runtime type into fields and Hashtables, and
 * lastError is the single value every step writes and the error reports use.
 */
using System;
using System.Windows.Forms;
using MEXE02CommonLib;
using System.IO;
using System.Collections;

namespace VT1Lib
{
    public class MonitorInformationExportMultiAxisFunctionImpl : IFunction, IAddLogic, ILastError, ICancelLogic, ISwapMessageCode, IErrorMessageCode,
                                                IConfirmingMessageCode, ICompleteMessageCode, IMemoryRelease, IFunctionEx
    {
        protected delegate void SetLogic(Object o);

        /// <summary>
        /// Set only under the exact AddLogic key CmdWriteLogic; DoFunction runs it as the
        /// axis-switch write before the recheck.
        /// </summary>
        protected CmdWriteLogic cmdWriteLogic;
        /// <summary>
        /// Provides the target flags. axis indexes that array and must be within its bounds, or the
        /// recheck throws IndexOutOfRangeException.
        /// </summary>
        protected AxisBankInfoManagerImpl axisBankMan;
        protected int axis;

        protected IDocument doc;

        protected string dataManName;
        protected CmdDataManager2Impl dataMan;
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
        /// Nothing is added in the constructor, so the key lookup in AddLogic returns null for
        /// every key.
        /// </summary>
        protected Hashtable LgcTbl = new Hashtable();

        protected Hashtable resourceTable = new Hashtable();

        protected CmdWriteLogicV2 cmdWriteLgc;
        protected CmdWriteLogicV2 upDateLgc;

        protected ShowDialogLogic2Impl showDialogLgc;
        protected MonitorInformationExportDialogManagerImpl dlgMan;
        /// <summary>
        /// Created by dlgMan.CreateDialog on the first DoFunction and reused afterwards.
        /// </summary>
        private Form formDlg = null;
        protected LocalDataBmpFileLogicImpl bmpFileLgc;
        protected bool saveBmpImageFlg = false;

        protected Hashtable chkMessageCodeTbl = new Hashtable();
        /// <summary>
        /// Keyed by the low 16 bits of an error code; the stored value replaces that code in the
        /// END report.
        /// </summary>
        protected Hashtable swapMessageCodeTbl = new Hashtable();

        protected SaveFileDialog saveFileDlg = new SaveFileDialog();
        /// <summary>
        /// Command logics walked in Hashtable enumeration order. CheckSetLogic needs at least one
        /// entry.
        /// </summary>
        protected Hashtable sendCmdLgcTable = new Hashtable();
        protected string filterIndexName = "";

        protected Hashtable fileSaveLgcTbl = new Hashtable();
        /// <summary>
        /// Bitmap-saving logics; ViewFolderBrowserDialog uses the last one enumerated.
        /// </summary>
        protected Hashtable bmpSaveLgcTbl = new Hashtable();

        /// <summary>
        /// Per-view dialog logics, shown after reading and only for ticked views.
        /// </summary>
        protected Hashtable showDialogLgcTbl = new Hashtable();
        /// <summary>
        /// The ticked names, replaced on each run. They filter the reads, the dialogs and the
        /// images.
        /// </summary>
        protected ArrayList selectedViewMan = new ArrayList();

        /// <summary>
        /// Written before the axis-switch write whenever it is not null.
        /// </summary>
        protected CmdWriteLogic preCmdWriteLogic;

        /// <summary>
        /// Read from the dialog each run; false skips every device step, the axis recheck included.
        /// </summary>
        bool communicationFlg = true;

        /// <summary>
        /// Comes from the document's OnlineModeManager property and drives both the online request
        /// and CommErrorProcess.
        /// </summary>
        protected IOnlineModeManager onlineModeMan;
 
        /// <summary>
        /// Keeps the axis context and reads the online mode and protocol managers from the
        /// document. A property of another type throws InvalidCastException at its cast.
        /// </summary>
        public MonitorInformationExportMultiAxisFunctionImpl(IDocument doc, string dataManName, AxisBankInfoManagerImpl axisBankMan, int axis)
        {
            this.doc = doc;
            this.dataManName = dataManName;
            this.axisBankMan = axisBankMan;
            this.axis = axis;

            onlineModeMan = (IOnlineModeManager)doc.GetProperty("OnlineModeManager");

            protocolMan = (IProtocolManager)doc.GetProperty("ProtocolManager");
            portLgc = new PortLogic(doc);
            commuCommonLgc = new CommuCommonLogic(protocolMan);

        }

        /// <summary>
        /// Cancels communication, clears queued send data, then calls InitializeNv over getRange
        /// when shDnNvLgc is set. An InitializeNv failure only records lastError.
        /// </summary>
        public virtual void ShutDownCancelProcess()
        {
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

        public virtual void ShutDownClearSendData()
        {
        }

        public virtual void CancelProcess()
        {
        }

        /// <summary>
        /// One replacement per original code. A repeated orgCode fails with 801 (0x581B0321),
        /// before Hashtable.Add could throw.
        /// </summary>
        public virtual bool AddSwapMessageCode(int orgCode, int newCode)
        {
            if (swapMessageCodeTbl.ContainsKey(orgCode))
            {
                SetLastError(801);
                return false;
            }

            swapMessageCodeTbl.Add(orgCode, newCode);
            return true;
        }
        /// <summary>
        /// Has no effect before the form exists.
        /// </summary>
        public virtual void Cancel()
        {
            if (formDlg != null)
            {
                formDlg.Hide();
            }
        }

        /// <summary>
        /// Precondition: DoFunction has already created formDlg.
        /// </summary>
        public virtual void ErrorStop(int code)
        {
            formDlg.Hide();
        }

        /// <summary>
        /// An empty key or a null object fails with 800 (0x581B0320). The key check runs first,
        /// then each type test independently, so one object may be stored in several places. A
        /// duplicate key in the command or bitmap table fails with 800 after any earlier placement.
        /// </summary>
        public virtual bool AddLogic(string key,object o)
        {
            if ((key.Equals("")) || (o == null))
            {
                SetLastError(800);
                return false;
            }

            SetLogic setLgc = (SetLogic)LgcTbl[key];
            if (setLgc != null)
            {
                setLgc(o);
            }

            // Selected by key, not type: the object under CmdWriteLogic must be a CmdWriteLogic,
            // or the cast throws InvalidCastException.
            if ( key.Equals( "CmdWriteLogic" ) )
            {
                cmdWriteLogic = (CmdWriteLogic)o;
            }


            // Chosen by type, so the last dialog manager added wins whatever its key.
            if (o is MonitorInformationExportDialogManagerImpl)
            {
                dlgMan = (MonitorInformationExportDialogManagerImpl)o;
            }

            if (o is CmdWriteLogicV2)
            {
                if (sendCmdLgcTable.ContainsKey(key))
                {
                    SetLastError(800);
                    return false;
                }

                sendCmdLgcTable.Add(key, o);
            }
            if (o is CmdReadMultiLogic3)
            {
                if (sendCmdLgcTable.ContainsKey(key))
                {
                    SetLastError(800);
                    return false;
                }

                sendCmdLgcTable.Add(key, o);
            } 
            if (o is CmdReadMultiLogic4)
            {
                if (sendCmdLgcTable.ContainsKey(key))
                {
                    SetLastError(800);
                    return false;
                }

                sendCmdLgcTable.Add(key, o);
            }
            // CmdReadMultiLogic5 is the fourth command type accepted; its reads are also filtered
            // by the ticked names.
            if (o is CmdReadMultiLogic5)
            {
                if (sendCmdLgcTable.ContainsKey(key))
                {
                    SetLastError(800);
                    return false;
                }

                sendCmdLgcTable.Add(key, o);
            }


            // No duplicate check here, so Hashtable.Add throws ArgumentException on a repeated
            // key.
            if (o is ShowDialogLogic2Impl)
            {
                showDialogLgcTbl.Add(key, o);
            }

            if (o is LocalDataBmpFileLogicImpl)
            {
                if (bmpSaveLgcTbl.ContainsKey(key))
                {
                    SetLastError(800);
                    return false;
                }
                bmpSaveLgcTbl.Add(key, o);
            }

            return true;
        }

        public virtual bool CheckSetLogic()
        {
            //アクセスするViewManが無かったら。
            if( sendCmdLgcTable.Count == 0) 
            {
                // The code is 800, i.e. 0x581B0320. No other collaborator, such as dlgMan, is
                // checked.
                SetLastError(800);
                return false;
            }


            return true;
        }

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

        /// <summary>
        /// Order: export dialog; if ticked, online, pre-write, axis switch, axis recheck, command
        /// logics and offline; then per-view dialogs; then image saving. The online, pre-write and
        /// axis-switch failures jump to END. Later failures report with title code 2816 and return
        /// false directly.
        /// </summary>
        public virtual bool DoFunction()
        {
            lastError = 0;
            bool retVal = true;


            // Created once and reused by later runs.
            if (formDlg == null)
            {
                formDlg = dlgMan.CreateDialog();
            }

            if (!dlgMan.ShowMyDialog())
            {
                //エラーでは無く、ダイアログのキャンセル処理の場合はtrueで戻す
                if (dlgMan.LastError == 0)
                {
                    return true;
                }
                // The dialog manager's code is reported unchanged, with no swap lookup.
                lastError = dlgMan.LastError;
                errMesManager.SetError(2816/*SPECIAL_SET_DRIVE_FILE_PROCESS*/, lastError, MessageBoxButtons.OK);
                return false;
            }

            // Read only after a confirmed dialog; the new ticked list replaces the old one.
            selectedViewMan = dlgMan.GetCheckedItemList();
            communicationFlg = dlgMan.GetCheckedCommunicationFlag();

            //通信をするかどうかフラグを見る
            if (communicationFlg)
            {
                // No session exists yet when this fails, so only the status bar is set offline.
                if (!onlineModeMan.RequestOnline())
                {
                    lastError = onlineModeMan.LastError;
                    statusBarMan.SetOffline();
                    retVal = false;
                    goto END;
                }


                //前書き(リードライトV2)
                if ((preCmdWriteLogic != null) && (!preCmdWriteLogic.WriteCmd()))
                {
                    // From the pre-write on, failures call CommErrorProcess, which requests
                    // offline and updates the status bar.
                    lastError = preCmdWriteLogic.LastError;
                    CommErrorProcess();
                    retVal = false;
                    goto END;
                }

                //軸の切り替え
                if ((cmdWriteLogic != null) && (!cmdWriteLogic.WriteCmd()))
                {
                    // A failed axis switch also goes offline before END reports the code through
                    // the swap table and errorTitleCode.
                    lastError = cmdWriteLogic.LastError;
                    CommErrorProcess();
                    retVal = false;
                    goto END;
                }
                //アクセスする前に再度チェックする。
                if (!axisBankMan.GetTargetAxis()[axis])
                {
                    // 5730 (0x1662) is stored as 0x581B1662. The method requests offline and
                    // returns false here without reaching END, so no message is shown on this
                    // path.
                    SetLastError(5730);
                    CommErrorProcess();
                    return false;
                }

                // Write logics run for every entry, while the three read types run only for ticked
                // views. The first failure breaks the loop with retVal false and that logic's
                // LastError.
                foreach (string LgcKey in sendCmdLgcTable.Keys)
                {
                    if (sendCmdLgcTable[LgcKey] is CmdWriteLogicV2)
                    {
                        CmdWriteLogicV2 writeLgc = (CmdWriteLogicV2)sendCmdLgcTable[LgcKey];
                        retVal = writeLgc.WriteCmd();
                        if (!retVal)
                        {
                            lastError = writeLgc.LastError;
                            break;
                        }
                    }
                    else if (sendCmdLgcTable[LgcKey] is CmdReadMultiLogic3)
                    {
                        CmdReadMultiLogic3 readLgc = (CmdReadMultiLogic3)sendCmdLgcTable[LgcKey];
                        if (!selectedViewMan.Contains(readLgc.ViewManName))
                        {
                            continue;
                        }

                        retVal = readLgc.ReadData();
                        if (!retVal)
                        {
                            lastError = readLgc.LastError;
                            break;
                        }
                    }
                    else if (sendCmdLgcTable[LgcKey] is CmdReadMultiLogic4)
                    {
                        CmdReadMultiLogic4 readLgc = (CmdReadMultiLogic4)sendCmdLgcTable[LgcKey];
                        if (!selectedViewMan.Contains(readLgc.ViewManName))
                        {
                            continue;
                        }

                        retVal = readLgc.ReadData();
                        if (!retVal)
                        {
                            lastError = readLgc.LastError;
                            break;
                        }
                    }
                    else if (sendCmdLgcTable[LgcKey] is CmdReadMultiLogic5)
                    {
                        CmdReadMultiLogic5 readLgc = (CmdReadMultiLogic5)sendCmdLgcTable[LgcKey];
                        if (!selectedViewMan.Contains(readLgc.ViewManName))
                        {
                            continue;
                        }

                        retVal = readLgc.ReadData();
                        if (!retVal)
                        {
                            lastError = readLgc.LastError;
                            break;
                        }
                    }
                }

                // Runs after the loop whether it finished or broke, so the axis goes offline
                // before anything is shown.
                CommErrorProcess();
            }

            // A failed read is reported before any view is shown.
            if (!retVal)
            {
                // This report uses title 2816 and the raw lastError; the swap table and
                // errorTitleCode play no part.
                errMesManager.SetError(2816/*SPECIAL_SET_DRIVE_FILE_PROCESS*/, lastError, MessageBoxButtons.OK);
                return false;
            }
            // Unticked views are skipped. The first failing dialog is reported with 2816 and its
            // own LastError, and DoFunction returns false.
            foreach (string key in showDialogLgcTbl.Keys)
            {
                if (showDialogLgcTbl[key] is ShowDialogLogic2Impl)
                {
                    showDialogLgc = (ShowDialogLogic2Impl)showDialogLgcTbl[key];

                    if (!selectedViewMan.Contains(showDialogLgc.ViewManName))
                    {
                        continue;
                    }

                    retVal = showDialogLgc.ShowDialog();
                }
                if (!retVal)
                {
                    lastError = showDialogLgc.LastError;
                    errMesManager.SetError(2816/*SPECIAL_SET_DRIVE_FILE_PROCESS*/, lastError, MessageBoxButtons.OK);
                    return false;
                }
            }


            //ダイアログにてエラー判定。データがとれない(通信失敗)時
            if (!retVal)
            {
                errMesManager.SetError(2816/*SPECIAL_SET_DRIVE_FILE_PROCESS*/, lastError, MessageBoxButtons.OK);
                return false;
            }
            else
            {
                // A save failure is reported with 2816 and the local code that
                // ViewFolderBrowserDialog set, 800 or 2753.
                retVal = ViewFolderBrowserDialog();
                if (!retVal)
                {
                    errMesManager.SetError(2816/*SPECIAL_SET_DRIVE_FILE_PROCESS*/, lastError, MessageBoxButtons.OK);
                    return false;
                }
            }

   
        // Reached by goto from the online, pre-write or axis-switch steps, or by falling through
        // after a save. The latter shows the completion message when completeMessageCode is
        // nonzero.
        END:
            if (retVal)
            {
                if (completeMessageCode != 0)
                {
                    errMesManager.SetError(completeMessageCode, MessageBoxButtons.OK);
                }
                return true;
            }
            // Runs for a goto failure with a nonzero lastError. Example: a lastError of 0x12345678
            // is looked up as 0x5678; if that key maps to 6000, the shown code is
            // GetLastError(6000) = 0x581B1770.
            if ((retVal) || (lastError != 0))
            {
                int code = lastError;
                if (swapMessageCodeTbl.ContainsKey(lastError & 0xffff))
                {
                    code = GetLastError((int)(swapMessageCodeTbl[(lastError & 0xffff)]));
                }

                errMesManager.SetError(errorTitleCode, code, MessageBoxButtons.OK);
            }

            return true;

        }

        /// <summary>
        /// Stores the code before going offline.
        /// </summary>
        protected virtual void CommErrorProcess(int lasterror)
        {
            lastError = lasterror;
            CommErrorProcess();
        }

        /// <summary>
        /// Sends RequestOffline(false) and updates the status bar. It neither logs out nor closes a
        /// port itself.
        /// </summary>
        protected virtual void CommErrorProcess()
        {
            onlineModeMan.RequestOffline(false);
            statusBarMan.SetOffline();
        }

        /// <summary>
        /// Only copies the result code into lastError.
        /// </summary>
        public virtual void OnErrorResponse(int result)
        {
            lastError = result;
        }


        /// <summary>
        /// The four setters below share the SetLogic signature. Each cast throws
        /// InvalidCastException for an object of another type.
        /// </summary>
        private void SetLoginoutLgc(Object o)
        {
            loginoutLgc = (LoginLogoutLogic)o;
        }

        private void SetChkSysLgc(Object o)
        {
            chkSysLgc = (CheckSystemLogic)o;
        }
        protected virtual void SetSeriLgc(Object o)
        {
            seriLgc = (SerialLogic)o;
        }
        protected virtual void SetShutDownNvLgc(Object o)
        {
            shDnNvLgc = (NvLogic)o;
        }

        /// <summary>
        /// Saves images for the ticked views to dlgMan.GetLinkPath(). With several bitmap logics
        /// the last enumerated is used, and one found earlier stays in bmpFileLgc.
        /// </summary>
        protected virtual bool ViewFolderBrowserDialog()
        {
            lastError = 0;
            string savePath = dlgMan.GetLinkPath();

            foreach (string Key in bmpSaveLgcTbl.Keys)
            {
                if (bmpSaveLgcTbl[Key] is LocalDataBmpFileLogicImpl)
                {
                    bmpFileLgc = (LocalDataBmpFileLogicImpl)bmpSaveLgcTbl[Key];
                }
            }
            // No bitmap logic registered yields 800 (0x581B0320).
            if (bmpFileLgc == null)
            {
                SetLastError(800);
                return false;
            }
            bmpFileLgc.SelectedViewNameList = selectedViewMan;

            // Any save failure becomes 2753 (0x581B0AC1); the logic's own LastError is dropped.
            if (!bmpFileLgc.SaveImage(savePath))
            {
                SetLastError(2753/*SAVE_WAVE_DATA_BMP*/);
                return false;
            }
            return true;

        }

        /// <summary>
        /// Closes the stream, then deletes the file at filePathName when isDelete is true. The
        /// parameter assignments change only this call's copies.
        /// </summary>
        protected virtual void ErrorProcess(FileStream fs, string filePathName, bool isDelete)
        {
            EndProcess(fs);
            if (isDelete)
            {
                FileUtil.DeleteFile(filePathName);
                isDelete = false;
            }
        }

        protected virtual void EndProcess(FileStream fs)
        {
            if (fs != null)
            {
                fs.Close();
                fs = null;
            }

        }

        public virtual int ConfirmingMessageCode
        {
            set
            {
                chkMessageCode = value;
            }
        }
        /// <summary>
        /// Stores the full code so END passes it as is, e.g. 10 becomes 0x581B000A.
        /// </summary>
        public virtual int ErrorMessageCode
        {
            set
            {
                errorTitleCode = GetLastError(value);
            }
        }
        /// <summary>
        /// Kept raw; used only in the success message.
        /// </summary>
        public int CompleteMessageCode
        {
            set
            {
                completeMessageCode = value;
            }
        }
        /// <summary>
        /// Returns whatever the last step left, including 0 after a successful save.
        /// </summary>
        public virtual int LastError
        {
            get
            {
                return lastError;
            }
        }


        /// <summary>
        /// Adds 0x58000000 and 0x1B0000, e.g. 800 (0x320) becomes 0x581B0320. The 0xffff mask at
        /// END recovers local codes only while they stay below 0x10000.
        /// </summary>
        int GetLastError(int errorCode)
        {
            return errorCode + 0x58000000 + 0x1B0000;
        }

        void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }

        /// <summary>
        /// Passes this instance to a new MemoryRelease helper.
        /// </summary>
        public virtual void MemoryRelease()
        {
            MemoryRelease memRelease = new MemoryRelease();
            memRelease.MemRelease(this);
        }
    }
}
