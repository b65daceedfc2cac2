/*
 * Runs the restore of drive settings as a chain of dialogs and checks. DoFunction marks the status
 * bar as communicating, shows the restore dialog and then clears the status bar. Each dialog
 * result goes through ProcessResult, which runs the next step only on OK. The OK step of the
 * restore dialog refuses while online, runs the optional pre-check online, then shows the data
 * select dialog. That dialog's OK step picks the axis list and hands it, with the access key, to
 * RestoreSubFunctionImpl, and every outcome is reported through ErrorMessageManager.
 */
using MEXE02CommonLib;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace VT1Lib
{
    /// <summary>
    /// Restore settings: the restore dialog asks for the access key, the data select dialog for
    /// the axes, then the restore sub-function does the work. Counterpart of
    /// BackupDialogFunctionImpl.
    /// </summary>
    public class RestoreDialogFunctionImpl : IFunction, IAddLogic, ILastError, IConfirmingMessageCode2, IResourceData, IAddSubFunc
    {
        protected AxisBankInfoManagerImpl axisBankMan;
        protected RestoreDialog restoreDialog;
        protected DataSelectDialogViewManagerImpl dialogMan;
        protected IOnlineModeManager onlineModeMan;
        protected RestoreSubFunctionImpl restoreSubFunc;
        protected ISubFunction preCheckSubFunc;
        protected int lastError;
        /// <summary>
        /// Keys into confirmingMessageCodeTable. All start at 0 except COMMU_ACTIVE, and
        /// AddConfirmingMessageCode can replace any of them.
        /// </summary>
        protected readonly String FUNC_DIALOGCANCELLED = "FunctionCancelled";
        protected readonly String FUNC_DIALOGABORT = "FunctionAbort";
        protected readonly String FUNC_FAIL = "FunctionFail";
        protected readonly String COMMU_ACTIVE = "CommunicationActive";
        protected ErrorMessageManager errorMessageMan = ErrorMessageManager.GetErrorMessageManager();
        protected Dictionary<String, int> confirmingMessageCodeTable = new Dictionary<string, int>();
        protected Dictionary<String, String> resourceTable = new Dictionary<string, string>();
        protected StatusBarManager statusBarMan = StatusBarManager.GetStatusBarManager();

        public RestoreDialogFunctionImpl(IOnlineModeManager onlineModeMan, AxisBankInfoManagerImpl axisBankMan)
        {
            this.onlineModeMan = onlineModeMan;
            this.axisBankMan = axisBankMan;

            confirmingMessageCodeTable.Add(FUNC_DIALOGABORT, 0);
            confirmingMessageCodeTable.Add(FUNC_DIALOGCANCELLED, 0);
            confirmingMessageCodeTable.Add(FUNC_FAIL, 0);
            confirmingMessageCodeTable.Add(COMMU_ACTIVE, 5467);
        }

        public virtual bool BreakOperation { get; set; }

        public virtual bool DoFunction()
        {
            lastError = 0;
            string communicatingMsg;
            resourceTable.TryGetValue("StatusBarTxt", out communicatingMsg);
            // A missing StatusBarTxt resource becomes an empty text. The COMMU_ACTIVE code goes to
            // the status bar with it.
            if (!statusBarMan.SetOnline(communicatingMsg ?? "", confirmingMessageCodeTable[COMMU_ACTIVE]))
            {
                lastError = statusBarMan.LastError;
                ShowMessage(confirmingMessageCodeTable[FUNC_FAIL], lastError);
                return false;
            }
            // SetOffline runs after ProcessResult whatever it returns, so the status bar is
            // cleared after success, cancel and failure alike.
            bool ret = ProcessResult(restoreDialog.ShowDialog(), RestoreDialogResultOkProcess);
            statusBarMan.SetOffline();
            return ret;
        }

        /// <summary>
        /// Cancel and Abort are user choices, so they show their message and return true. Only an
        /// unexpected result is a failure; it is reported with this class's 2816 code, without
        /// changing lastError.
        /// </summary>
        protected virtual bool ProcessResult(DialogResult dr, Func<bool> okProcess)
        {
            switch (dr)
            {
                case DialogResult.OK:
                    return okProcess();
                case DialogResult.Cancel:
                    ShowMessage(confirmingMessageCodeTable[FUNC_DIALOGCANCELLED]);
                    return true;
                case DialogResult.Abort:
                    ShowMessage(confirmingMessageCodeTable[FUNC_DIALOGABORT]);
                    return true;
                default:
                    ShowMessage(confirmingMessageCodeTable[FUNC_FAIL], GetLastError(2816));
                    return false;
            }
        }

        protected virtual bool RestoreDialogResultOkProcess()
        {
            // A restore must start offline. The COMMU_ACTIVE code is shown as the reason and
            // nothing is changed.
            if (onlineModeMan.IsOnline)
            {
                ShowMessage(confirmingMessageCodeTable[FUNC_FAIL], confirmingMessageCodeTable[COMMU_ACTIVE]);
                return false;
            }
            // The optional pre-check (e.g. the axis type read) runs online, as in the backup
            if (preCheckSubFunc != null)
            {
                if (!onlineModeMan.RequestOnline())
                {
                    ShowMessage(confirmingMessageCodeTable[FUNC_FAIL], ((ILastError)onlineModeMan).LastError);
                    return false;
                }
                bool ok = preCheckSubFunc.DoSubFunction();
                // Offline is requested before the result is looked at, so the pre-check never
                // leaves the manager online, even when it fails.
                onlineModeMan.RequestOffline(false);
                if (!ok)
                {
                    ShowMessage(confirmingMessageCodeTable[FUNC_FAIL], preCheckSubFunc.LastError);
                    return false;
                }
                // A pre-check that succeeds but forbids the next step is treated like a cancel:
                // its message is shown, true is returned and the data select dialog is not shown.
                if (!preCheckSubFunc.IsAllowedToDoNextStep)
                {
                    ShowMessage(confirmingMessageCodeTable[FUNC_DIALOGCANCELLED]);
                    return true;
                }
            }
            return ProcessResult(dialogMan.ShowDialog(), DataSelectDialogResultOkProcess);
        }

        protected virtual bool DataSelectDialogResultOkProcess()
        {
            List<bool> info;
            // Range 1: the axes of the current axis type; range 2: the axes chosen in the dialog
            switch (dialogMan.Range)
            {
                case 1:
                    // If this returns null, RestoreSubFunctionImpl fails on its own GetTargetAxis
                    // check before it reads the list.
                    info = axisBankMan.GetTargetAxis();
                    break;
                case 2:
                    info = dialogMan.GetSelectedInfo();
                    break;
                default:
                    ShowMessage(confirmingMessageCodeTable[FUNC_FAIL], GetLastError(2816));
                    return false;
            }
            bool ok = restoreSubFunc.DoSubFunction(restoreDialog.GetAccessKey(), info);
            // Shown on success as well. On success lastError is 0, so ShowMessage shows only the
            // sub-function's subject code.
            ShowMessage(restoreSubFunc.MessageSubject, restoreSubFunc.LastError);
            return ok;
        }

        protected virtual void ShowMessage(int firstMessage, int secondMessage = 0, MessageBoxButtons button = MessageBoxButtons.OK)
        {
            // A zero code means none was configured, so only the other code is shown. For example,
            // FUNC_FAIL left at 0 with error X shows X alone, while two non-zero codes are shown
            // as a pair.
            if (firstMessage == 0)
            {
                errorMessageMan.SetError(secondMessage, button);
            }
            else if (secondMessage == 0)
            {
                errorMessageMan.SetError(firstMessage, button);
            }
            else
            {
                errorMessageMan.SetError(firstMessage, secondMessage, button);
            }
        }

        public virtual bool AddLogic(string key, object o)
        {
            lastError = 0;
            // Short-circuit: a wrong key leaves restoreDialog untouched, while the right key with
            // a non-RestoreDialog object sets it to null.
            if (key != "RestoreDialog" || (restoreDialog = o as RestoreDialog) == null)
            {
                SetLastError(800);
                return false;
            }
            return true;
        }

        public virtual bool CheckSetLogic()
        {
            lastError = 0;
            if (restoreDialog == null)
            {
                SetLastError(805);
                return false;
            }
            return true;
        }

        public virtual int LastError
        {
            get { return lastError; }
        }

        public virtual bool AddResource(string keyName, object resource)
        {
            lastError = 0;
            // Values are stored as text through ToString, so a null resource throws. A repeated
            // key overwrites the earlier value.
            resourceTable[keyName] = resource.ToString();
            return true;
        }

        public virtual bool AddConfirmingMessageCode(string messageKey, int messageCode)
        {
            lastError = 0;
            confirmingMessageCodeTable[messageKey] = messageCode;
            return true;
        }

        public virtual bool AddSubFunc(string key, ISubFunction subFunc)
        {
            lastError = 0;
            // The pre-check accepts any ISubFunction and is optional. The restore must be a
            // RestoreSubFunctionImpl because its two-argument DoSubFunction is called directly.
            if (key == "PreCheckSubFunction" && subFunc != null)
            {
                preCheckSubFunc = subFunc;
                return true;
            }
            if (key != "RestoreSubFunction" || (restoreSubFunc = subFunc as RestoreSubFunctionImpl) == null)
            {
                SetLastError(806);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Only the restore sub-function is required. A missing pre-check just skips that step.
        /// </summary>
        public virtual bool CheckSetSubFunc()
        {
            lastError = 0;
            if (restoreSubFunc == null)
            {
                SetLastError(808);
                return false;
            }
            return true;
        }

        public virtual bool CheckSetDialogView()
        {
            lastError = 0;
            if (dialogMan == null)
            {
                // Uses the same 808 code as a missing restore sub-function.
                SetLastError(808);
                return false;
            }
            return true;
        }

        public virtual bool SetDialogView(object dialogView)
        {
            lastError = 0;
            // An object that does not match also clears a dialog view set earlier.
            dialogMan = dialogView as DataSelectDialogViewManagerImpl;
            if (dialogMan == null)
            {
                SetLastError(1159);
                return false;
            }
            return true;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }

        private int GetLastError(int errorCode)
        {
            // Adds two fixed offsets to a local code. ProcessResult and
            // DataSelectDialogResultOkProcess call it directly to build a message code without
            // storing it.
            return errorCode + 0x18000000 + 0x03AE0000;
        }
    }
}
