/*
 * Runs a monitor-information export as one user action. DoFunction shows the export dialog held by
 * dlgMan and then the per-view dialogs the user ticked. If communication was ticked, it opens the
 * port, logs in, checks the connected system and runs the registered write and read command
 * logics. Finally it saves bitmap images to the path the dialog returned. Collaborators arrive
 * through AddLogic, which routes each object into a field or a Hashtable by key or runtime type.
 * lastError is the one value every step writes, and it is reported at the END label.
 */
using System;
using System.Windows.Forms;
using MEXE02CommonLib;
using System.IO;
using System.Collections;

namespace VT1Lib
{
    public class MonitorInformationExportFunctionImpl : IFunction, IAddLogic, ILastError, ICancelLogic, ISwapMessageCode, IErrorMessageCode,
                                                IConfirmingMessageCode, ICompleteMessageCode, IMemoryRelease, IFunctionEx
    {
        /// <summary>
        /// Setter signature stored in LgcTbl; each delegate assigns the passed object to one typed
        /// field.
        /// </summary>
        protected delegate void SetLogic(Object o);

        protected IDocument doc;

        protected string dataManName;
        protected CmdDataManager2Impl dataMan;
        /// <summary>
        /// Shared result of the latest step. 0 means no error; any other value is either a
        /// collaborator's code or a local code offset by GetLastError.
        /// </summary>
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

        /// <summary>
        /// Read by ShutDownCancelProcess as the argument to InitializeNv.
        /// </summary>
        protected int getRange;

        protected int chkMessageCode;
        /// <summary>
        /// Holds a full code, because the ErrorMessageCode setter applies the offset before storing
        /// it.
        /// </summary>
        protected int errorTitleCode;
        /// <summary>
        /// Raw code of the message shown after a successful DoFunction; 0 suppresses that message.
        /// </summary>
        protected int completeMessageCode;

        protected ErrorMessageManager errMesManager = ErrorMessageManager.GetErrorMessageManager();
        protected StatusBarManager statusBarMan = StatusBarManager.GetStatusBarManager();
        /// <summary>
        /// Maps four exact key strings to setter delegates. AddLogic consults it before its
        /// type-based routing.
        /// </summary>
        protected Hashtable LgcTbl = new Hashtable();

        protected Hashtable resourceTable = new Hashtable();

        protected CmdWriteLogicV2 cmdWriteLgc;
        protected CmdWriteLogicV2 upDateLgc;

        protected ShowDialogLogic2Impl showDialogLgc;
        protected MonitorInformationExportDialogManagerImpl dlgMan;
        /// <summary>
        /// Created by dlgMan.CreateDialog on the first DoFunction and reused on every later run.
        /// </summary>
        private Form formDlg = null;
        protected LocalDataBmpFileLogicImpl bmpFileLgc;
        protected bool saveBmpImageFlg = false;

        protected Hashtable chkMessageCodeTbl = new Hashtable();
        /// <summary>
        /// Keyed by the low 16 bits of an error code; the value replaces that code when a failure
        /// is reported at END.
        /// </summary>
        protected Hashtable swapMessageCodeTbl = new Hashtable();

        protected SaveFileDialog saveFileDlg = new SaveFileDialog();
        protected FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();
        /// <summary>
        /// Holds write and read command logics. DoFunction walks it in Hashtable enumeration order,
        /// which does not follow the order of the AddLogic calls.
        /// </summary>
        protected Hashtable sendCmdLgcTable = new Hashtable();
        protected string filterIndexName = "";

        protected Hashtable fileSaveLgcTbl = new Hashtable();
        /// <summary>
        /// Bitmap-saving logics; ViewFolderBrowserDialog uses the last one it enumerates.
        /// </summary>
        protected Hashtable bmpSaveLgcTbl = new Hashtable();

        /// <summary>
        /// Per-view dialog logics; each is shown only when its ViewManName is in selectedViewMan.
        /// </summary>
        protected Hashtable showDialogLgcTbl = new Hashtable();
        /// <summary>
        /// Names ticked in the export dialog, replaced on each DoFunction. They filter the dialogs
        /// shown, the reads performed and the images saved.
        /// </summary>
        protected ArrayList selectedViewMan = new ArrayList();

        /// <summary>
        /// Read from the dialog's checkbox on every run; when false, DoFunction skips the whole
        /// device exchange.
        /// </summary>
        bool communicationFlg = true;


        /// <summary>
        /// Fixes the four keys that AddLogic routes to typed fields and takes the protocol manager
        /// from the document. It also builds the port and communication helpers, so portLgc is set
        /// from construction on. A ProtocolManager property of another type makes the cast throw
        /// InvalidCastException.
        /// </summary>
        public MonitorInformationExportFunctionImpl(IDocument doc, string dataManName)
        {
            this.doc = doc;
            this.dataManName = dataManName;

            LgcTbl.Add("LoginLogoutLogic", new SetLogic(SetLoginoutLgc));
            LgcTbl.Add("SerialLogic",new SetLogic(SetSeriLgc));
            LgcTbl.Add("CheckSystemLogic", new SetLogic(SetChkSysLgc));
            LgcTbl.Add("ShutDownNvLogic", new SetLogic(SetShutDownNvLgc));
 
            protocolMan = (IProtocolManager)doc.GetProperty("ProtocolManager");
            portLgc = new PortLogic(doc);
            commuCommonLgc = new CommuCommonLogic(protocolMan);

        }

        /// <summary>
        /// Runs in a fixed order: cancel communication, discard queued send data, then call
        /// InitializeNv with getRange if a logic was added under ShutDownNvLogic. An InitializeNv
        /// failure only records lastError and does not stop the method.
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
        /// Allows one replacement per original code. A second entry for the same orgCode is refused
        /// with local code 801, stored as 0x58130321, before Hashtable.Add could throw.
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
        /// Hides the export form only if a DoFunction has created it; before that, formDlg is null
        /// and nothing happens.
        /// </summary>
        public virtual void Cancel()
        {
            if (formDlg != null)
            {
                formDlg.Hide();
            }
        }

        /// <summary>
        /// Precondition: DoFunction has run at least once, so that formDlg is set.
        /// </summary>
        public virtual void ErrorStop(int code)
        {
            formDlg.Hide();
        }

        /// <summary>
        /// An empty key or a null object fails with 800, stored as 0x58130320. Otherwise the
        /// key-based setter runs first, then every type test applies on its own, so one object can
        /// land in several places. A key already present in the command, file or bitmap table fails
        /// with 800, after any earlier placements have already happened.
        /// </summary>
        public virtual bool AddLogic(string key,object o)
        {
            if ((key.Equals("")) || (o == null))
            {
                SetLastError(800);
                return false;
            }

            // A key outside the four fixed names finds no delegate, because Hashtable returns null
            // for a missing key. For a matching key, an object of the wrong type throws
            // InvalidCastException inside the setter.
            SetLogic setLgc = (SetLogic)LgcTbl[key];
            if (setLgc != null)
            {
                setLgc(o);
            }

            // Matched by type, so the key used does not matter, and a later dialog manager
            // replaces an earlier one.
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

            // There is no duplicate check here, so Hashtable.Add throws ArgumentException when the
            // key is already present.
            if (o is ShowDialogLogic2Impl)
            {
                showDialogLgcTbl.Add(key, o);
            }

            if (o is FileLogicImpl)
            {
                if (fileSaveLgcTbl.ContainsKey(key))
                {
                    SetLastError(800);
                    return false;
                }
                fileSaveLgcTbl.Add(key, o);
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

        /// <summary>
        /// The constructor always sets portLgc, so this fails with 800 (0x58130320) exactly when no
        /// LoginLogoutLogic or no CheckSystemLogic key was added.
        /// MonitorInformationExportFunctionParserImpl calls it after parsing.
        /// </summary>
        public virtual bool CheckSetLogic()
        {
            if ((portLgc == null) || (loginoutLgc == null) || (chkSysLgc == null))
            {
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
        /// Gates run in order, and each must pass before the next: export dialog, per-view dialogs,
        /// then optionally port open, login, system check and command logics, then image saving.
        /// Communication failures clean up and jump to END. Dialog failures report with title code
        /// 2816 and return directly, without reaching END.
        /// </summary>
        public virtual bool DoFunction()
        {
            lastError = 0;
            bool retVal = true;


            // Building the form only once means repeated runs reuse the same form instance.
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
                // The dialog manager's code is shown unchanged; the swap table is not consulted on
                // this path.
                lastError = dlgMan.LastError;
                errMesManager.SetError(2816/*SPECIAL_SET_DRIVE_FILE_PROCESS*/, lastError, MessageBoxButtons.OK);
                return false;
            }

            // Both values are read only after the dialog is confirmed. selectedViewMan is
            // replaced, not merged, so ticks from an earlier run do not carry over.
            selectedViewMan = dlgMan.GetCheckedItemList();
            communicationFlg = dlgMan.GetCheckedCommunicationFlag();

            // Only logics whose view name was ticked are shown. The first one that fails ends
            // DoFunction before any communication starts.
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


            //通信をするかどうかフラグを見る
            if (communicationFlg)
            {

                //ポートを開く
                if (!portLgc.Open())
                {
                    // Nothing is logged in yet, so cleanup is limited to closing the port and
                    // setting the status bar offline, instead of calling CommErrorProcess.
                    lastError = portLgc.LastError;
                    portLgc.Close();
                    statusBarMan.SetOffline();
                    retVal = false;
                    goto END;
                }
                // Login receives OnErrorResponse, which writes any error result into lastError;
                // later steps may overwrite that value.
                CommandRequestResponseHandler crresp = new CommandRequestResponseHandler(OnErrorResponse);
                if (!loginoutLgc.Login(crresp))
                {
                    // From here on, every failure goes through CommErrorProcess, which logs out
                    // with the current lastError, closes the port and sets the status bar offline.
                    CommErrorProcess(loginoutLgc.LastError);
                    retVal = false;
                    goto END;
                }


                bool checkRes, sysRes, chkServo;
                // Only the V2 checker reports a servo result. Any other checker leaves chkServo
                // true, so the servo gate always passes for it.
                if (chkSysLgc is CheckSystemLogic2V2Impl)
                {
                    retVal = ((CheckSystemLogic2V2Impl)chkSysLgc).CheckSystem(out checkRes, out sysRes, out chkServo);
                }
                else
                {
                    retVal = chkSysLgc.CheckSystem(out checkRes, out sysRes);
                    chkServo = true;
                }
                if (!retVal)
                {
                    // The assignment inside the argument stores the checker's code before
                    // CommErrorProcess logs out with it.
                    CommErrorProcess(lastError = chkSysLgc.LastError);
                    retVal = false;
                    goto END;
                }
                // Each mismatch gate sets a local code. For example, 5648 (0x1610) becomes
                // 0x58131610, and its low 16 bits, 0x1610, are the key END searches in the swap
                // table.
                if (!checkRes)
                {
                    SetLastError(5648/*MISMATCH_RAM_TYPE*/);
                    CommErrorProcess();
                    retVal = false;
                    goto END;
                }
                if (!sysRes)
                {
                    SetLastError(5649/*MISMATCH_CONTROL_TYPE*/);
                    CommErrorProcess();
                    retVal = false;
                    goto END;
                }
                if (!chkServo)
                {
                    SetLastError(5657/*SERVO ON ERR*/);
                    CommErrorProcess();
                    retVal = false;
                    goto END;
                }


                // Write logics run for every entry regardless of the ticks. Read logics run only
                // when their ViewManName was ticked. The first failure breaks the loop, leaving
                // retVal false and that logic's LastError in lastError.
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
                }

                // Also runs after a successful loop, as the regular logout and port close; it
                // leaves retVal as the loop set it.
                CommErrorProcess();
            }

            // Images are saved only after every earlier step passed, including runs where
            // communication was skipped. ViewFolderBrowserDialog resets lastError to 0 before
            // saving.
            if (retVal)
            {
                retVal = this.ViewFolderBrowserDialog();
            }
        // Reached by falling through or by goto. On success the completion message appears only
        // when completeMessageCode is nonzero.
        END:
            if (retVal)
            {
                if (completeMessageCode != 0)
                {
                    errMesManager.SetError(completeMessageCode, MessageBoxButtons.OK);
                }
                return true;
            }
            // The success case has already returned, so this block runs for a failure that left a
            // nonzero lastError; a failure with lastError 0 shows nothing. Example: after
            // AddSwapMessageCode(5648, 6000), a RAM mismatch sets 0x58131610, whose low half 5648
            // is found, so the shown code becomes GetLastError(6000) = 0x58131770.
            if ((retVal) || (lastError != 0))
            {
                int code = lastError;
                if (swapMessageCodeTbl.ContainsKey(lastError & 0xffff))
                {
                    code = GetLastError((int)(swapMessageCodeTbl[(lastError & 0xffff)]));
                }

                // errorTitleCode already carries the base, so it is passed as it is.
                errMesManager.SetError(errorTitleCode, code, MessageBoxButtons.OK);
            }

            return true;

        }

        /// <summary>
        /// Stores the given code first, so that Logout receives it.
        /// </summary>
        protected virtual void CommErrorProcess(int lasterror)
        {
            lastError = lasterror;
            CommErrorProcess();
        }

        /// <summary>
        /// Shared teardown for failures and for the end of the command loop. It needs loginoutLgc
        /// to be set, which CheckSetLogic requires when the parser builds the function.
        /// </summary>
        protected virtual void CommErrorProcess()
        {
            loginoutLgc.Logout(lastError);
            portLgc.Close();
            statusBarMan.SetOffline();
        }

        /// <summary>
        /// Only records the result code; it neither stops the session nor shows anything.
        /// </summary>
        public virtual void OnErrorResponse(int result)
        {
            lastError = result;
        }


        /// <summary>
        /// The four setters below are the targets of the LgcTbl delegates. Each cast throws
        /// InvalidCastException when AddLogic was given the wrong type for its key.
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
        /// Saves images for the ticked views to the path from dlgMan.GetLinkPath(). With several
        /// bitmap logics registered, the loop keeps the last one enumerated, and a logic found on
        /// an earlier run stays in bmpFileLgc.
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
            // No bitmap logic registered gives 800, stored as 0x58130320.
            if (bmpFileLgc == null)
            {
                SetLastError(800);
                return false;
            }
            bmpFileLgc.SelectedViewNameList = selectedViewMan;

            // Any save failure becomes local code 2753 (0x58130AC1); the bitmap logic's own
            // LastError is not kept.
            if (!bmpFileLgc.SaveImage(savePath))
            {
                SetLastError(2753/*SAVE_WAVE_DATA_BMP*/);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Closes the stream and, when isDelete is true, deletes the file at filePathName. The
        /// assignments to the parameters change only this call's copies.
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
        /// The offset is applied here, which is why END passes errorTitleCode unchanged, e.g. 10 is
        /// stored as 0x5813000A.
        /// </summary>
        public virtual int ErrorMessageCode
        {
            set
            {
                errorTitleCode = GetLastError(value);
            }
        }
        /// <summary>
        /// Stored raw and passed as is to SetError after a successful run.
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
        /// Adds 0x58000000 and 0x130000, e.g. 800 (0x320) becomes 0x58130320. The swap lookup's
        /// 0xffff mask recovers the local code only while that code stays below 0x10000.
        /// </summary>
        int GetLastError(int errorCode)
        {
            return errorCode + 0x58000000 + 0x130000;
        }

        void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }

        /// <summary>
        /// Hands this instance to a new MemoryRelease helper.
        /// </summary>
        public virtual void MemoryRelease()
        {
            MemoryRelease memRelease = new MemoryRelease();
            memRelease.MemRelease(this);
        }
    }
}
