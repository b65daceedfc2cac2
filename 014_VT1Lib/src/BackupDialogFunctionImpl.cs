/*
 * Runs a backup through two dialogs. DoFunction marks the status bar online, shows the backup
 * dialog and dispatches its result through a table of handlers. On OK the handler requires
 * onlineModeMan to be offline, goes online only for an optional pre-check sub-function, goes
 * offline, then shows the data selection dialog; on its OK the backup dialog's keys and a per-axis
 * selection go to the backup sub-function. The dialog, view, sub-functions, resources and message
 * codes are injected beforehand, and the CheckSet methods confirm the required ones. ShowMessage
 * reports results with one or two message codes.
 */
using MEXE02CommonLib;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace VT1Lib
{
    public class BackupDialogFunctionImpl : IFunction, IAddLogic, ILastError, IConfirmingMessageCode2, IResourceData, IAddSubFunc
    {
        protected AxisBankInfoManagerImpl axisBankMan;
        protected BackupDialog backupDialog;
        protected DataSelectDialogViewManagerImpl dialogMan;
        protected IOnlineModeManager onlineModeMan;
        protected BackupSubFunctionImpl backupSubFunc;
        protected ISubFunction preCheckSubFucntion;
        protected int lastError;
        protected readonly String FUNC_DIALOGCANCELLED = "FunctionCancelled";
        protected readonly String FUNC_DIALOGABORT = "FunctionAbort";
        protected readonly String FUNC_FAIL = "FunctionFail";
        protected readonly String COMMU_ACTIVE = "CommunicationActive";
        /// <summary>
        /// Maps each dialog result to its handler; a result with no entry is reported as failure
        /// with code 2816 in this class's range.
        /// </summary>
        protected Dictionary<DialogResult, Func<bool>> backupDialogResultTable = new Dictionary<DialogResult, Func<bool>>();
        protected Dictionary<DialogResult, Func<bool>> dataSelectDialogResultTable = new Dictionary<DialogResult, Func<bool>>();
        protected ErrorMessageManager errorMessageMan = ErrorMessageManager.GetErrorMessageManager();
        protected Dictionary<String, int> confirmingMessageCodeTable = new Dictionary<string, int>();
        protected Dictionary<String, String> resourceTable = new Dictionary<string, string>();
        /// <summary>
        /// Chooses the per-axis flags from the data selection dialog's Range: 1 takes the axes for
        /// the axis type last reported to axisBankMan, 2 takes the dialog's own selection.
        /// </summary>
        protected Dictionary<int, Func<List<bool>>> getSelectedInfoTable = new Dictionary<int, Func<List<bool>>>();
        /// <summary>
        /// Key-to-setter tables behind AddSubFunc and AddLogic; an unknown key throws in the lookup
        /// and the caller's catch turns it into an error code.
        /// </summary>
        protected Dictionary<String, Func<object, bool>> setSubFuncTable = new Dictionary<string, Func<object, bool>>();
        protected Dictionary<String, Func<object, bool>> setLogicTable = new Dictionary<string, Func<object, bool>>();
        protected List<Func<bool>> checkSetSubFuncList = new List<Func<bool>>();
        protected List<Func<bool>> checkSetLogicList = new List<Func<bool>>();
        protected StatusBarManager statusBarMan = StatusBarManager.GetStatusBarManager();

        public BackupDialogFunctionImpl(IOnlineModeManager onlineModeMan, AxisBankInfoManagerImpl axisBankMan)
        {
            this.onlineModeMan = onlineModeMan;
            this.axisBankMan = axisBankMan;

            this.backupDialogResultTable.Add(DialogResult.OK, BackupDialogResultOkProcess);
            this.backupDialogResultTable.Add(DialogResult.Cancel, CommonCancelProcess);
            this.backupDialogResultTable.Add(DialogResult.Abort, CommonAbortProcess);

            this.dataSelectDialogResultTable.Add(DialogResult.OK, DataSelectDialogResultOkProcess);
            this.dataSelectDialogResultTable.Add(DialogResult.Cancel, () => CommonCancelProcess());
            this.dataSelectDialogResultTable.Add(DialogResult.Abort, () => CommonAbortProcess());

            this.getSelectedInfoTable.Add(1, () => axisBankMan.GetTargetAxis());
            this.getSelectedInfoTable.Add(2, () => dialogMan.GetSelectedInfo());

            this.setSubFuncTable.Add("BackupSubFunction", SetBackupSubFunc);
            this.setSubFuncTable.Add("PreCheckSubFunction", SetPreCheckSubFunc);
            this.setLogicTable.Add("BackupDialog", SetBackupDialog);

            // CheckSetLogic passes only once the backup dialog is set.
            this.checkSetLogicList.Add(() => backupDialog != null);


            // CheckSetSubFunc needs the dialog view and the backup sub-function; the pre-check
            // sub-function is optional and not checked.
            this.checkSetSubFuncList.Add(() => dialogMan != null);
            this.checkSetSubFuncList.Add(() => backupSubFunc != null);

            // A code of 0 makes ShowMessage show only the other code given;
            // AddConfirmingMessageCode may replace these defaults.
            this.confirmingMessageCodeTable.Add(FUNC_DIALOGABORT, 0);
            this.confirmingMessageCodeTable.Add(FUNC_DIALOGCANCELLED, 0);
            this.confirmingMessageCodeTable.Add(FUNC_FAIL, 0);

            this.confirmingMessageCodeTable.Add(COMMU_ACTIVE, 5467);
        }

        public virtual bool BreakOperation
        {
            get;
            set;
        }

        public virtual bool DoFunction()
        {
            this.lastError = 0;
            // Needs a StatusBarTxt resource from AddResource; without it the indexer throws.
            String communicatingMsg = resourceTable["StatusBarTxt"].ToString() ?? "";
            if (!statusBarMan.SetOnline(communicatingMsg, confirmingMessageCodeTable[COMMU_ACTIVE]))
            {
                lastError = statusBarMan.LastError;
                ShowMessage(confirmingMessageCodeTable[FUNC_FAIL], lastError);
                return false;
            }

            // backupDialog must be set through AddLogic before DoFunction runs.
            DialogResult dr = backupDialog.ShowDialog();
            bool ret;
            if (backupDialogResultTable.ContainsKey(dr))
            {
                ret = backupDialogResultTable[dr]();
            }
            else
            {
                ShowMessage(confirmingMessageCodeTable[FUNC_FAIL],
                    GetLastError(2816));
                ret = false;
            }
            // Runs after every handler that returns, so the status bar goes offline whatever the
            // dialog result.
            statusBarMan.SetOffline();
            return ret;
        }

        protected virtual bool BackupDialogResultOkProcess()
        {
            // If onlineModeMan is already online the backup is refused, showing the COMMU_ACTIVE
            // code as the second message.
            if (onlineModeMan.IsOnline)
            {
                ShowMessage(confirmingMessageCodeTable[FUNC_FAIL],
                    confirmingMessageCodeTable[COMMU_ACTIVE]);
                return false;
            }

            if (!onlineModeMan.RequestOnline())
            {
                ShowMessage(confirmingMessageCodeTable[FUNC_FAIL], ((ILastError)onlineModeMan).LastError);
                return false;
            }

            bool isContinue;
            // The pre-check runs while online, and every path after a successful RequestOnline
            // calls RequestOffline before returning or showing the next dialog.
            if (!PreCheck(out isContinue))
            {
                onlineModeMan.RequestOffline(false);
                ShowMessage(confirmingMessageCodeTable[FUNC_FAIL], lastError);
                return false;
            }

            // A pre-check that disallows the next step is handled as a user cancel: the cancel
            // message is shown and the result is true.
            if (!isContinue)
            {
                onlineModeMan.RequestOffline(false);
                CommonCancelProcess();
                return true;
            }

            if (!onlineModeMan.RequestOffline(false))
            {
                ShowMessage(confirmingMessageCodeTable[FUNC_FAIL], ((ILastError)onlineModeMan).LastError);
                return false;
            }

            // The data selection dialog opens only after the connection is back offline; dialogMan
            // must have been set through SetDialogView.
            DialogResult dr = dialogMan.ShowDialog();
            if (dataSelectDialogResultTable.ContainsKey(dr))
            {
                return dataSelectDialogResultTable[dr]();
            }
            else
            {
                ShowMessage(confirmingMessageCodeTable[FUNC_FAIL],
                    GetLastError(2816));
                return false;
            }
        }

        /// <summary>
        /// Succeeds with isContinue true when no pre-check sub-function is set. Otherwise
        /// isContinue is taken from IsAllowedToDoNextStep even after a failure, and a failure
        /// copies the sub-function's error into lastError; the caller tests the returned value
        /// first.
        /// </summary>
        protected bool PreCheck(out bool isContinue)
        {
            isContinue = true;
            if (preCheckSubFucntion == null)
            {
                return true;
            }

            bool ok = preCheckSubFucntion.DoSubFunction();
            if (!ok)
            {
                lastError = ((ILastError)preCheckSubFucntion).LastError;
            }
            isContinue = preCheckSubFucntion.IsAllowedToDoNextStep;

            //ステップ継続可否はここで返さない。エラーコードを返してしまって不要なダイアログを表示しないように
            return ok;
        }

        protected virtual bool DataSelectDialogResultOkProcess()
        {
            // Both keys come from the backup dialog, which was shown first, and are passed to the
            // sub-function in write, access order.
            String accessKey = backupDialog.GetAccessKey();
            String writeKey = backupDialog.GetWriteKey();

            // Range values other than 1 and 2 fail with code 2816 before the backup sub-function
            // runs.
            int range = this.dialogMan.Range;
            if (!getSelectedInfoTable.ContainsKey(range))
            {
                ShowMessage(confirmingMessageCodeTable[FUNC_FAIL],
                    GetLastError(2816));
                return false;
            }
            List<bool> info = getSelectedInfoTable[range]();
            bool ok = backupSubFunc.DoSubFunction(writeKey, accessKey, info);

            // The sub-function's result message is shown on success and on failure; by
            // ShowMessage's zero rules a zero subject shows only its error code.
            ShowMessage(backupSubFunc.MessageSubject, backupSubFunc.LastError);

            return ok;
        }

        protected virtual bool CommonCancelProcess()
        {
            ShowMessage(confirmingMessageCodeTable[FUNC_DIALOGCANCELLED]);
            return true;
        }

        protected virtual bool CommonAbortProcess()
        {
            ShowMessage(confirmingMessageCodeTable[FUNC_DIALOGABORT]);
            return true;
        }

        /// <summary>
        /// A zero first code shows only the second, a zero second code shows only the first,
        /// otherwise both are shown together; e.g. (0, 5467) shows 5467 alone.
        /// </summary>
        protected virtual void ShowMessage(int firstMessage, int secondMessage = 0, MessageBoxButtons button = MessageBoxButtons.OK)
        {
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

        /// <summary>
        /// Only the BackupDialog key is registered; an unknown key or an object that is not a
        /// BackupDialog gives 800.
        /// </summary>
        public virtual bool AddLogic(string key, object o)
        {
            lastError = 0;
            try
            {
                return setLogicTable[key](o);
            }
            catch
            {
                SetLastError(800);
                return false;
            }
        }

        protected virtual bool SetBackupDialog(object o)
        {
            backupDialog = o as BackupDialog;
            if (backupDialog == null)
            {
                SetLastError(800);
                return false;
            }
            return true;
        }

        public virtual bool CheckSetLogic()
        {
            this.lastError = 0;
            bool ret = this.checkSetLogicList.All((method) => method.Invoke());
            if (!ret)
            {
                SetLastError(805);
            }
            return ret;
        }

        public virtual int LastError
        {
            get
            {
                return lastError;
            }
        }

        /// <summary>
        /// Stores the resource's text, replacing any entry under the same key; a null resource
        /// throws on ToString and gives 801.
        /// </summary>
        public virtual bool AddResource(string keyName, object resource)
        {
            lastError = 0;
            try
            {
                resourceTable[keyName] = resource.ToString();
            }
            catch
            {
                SetLastError(801);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Adds or overwrites, so it can replace the constructor's defaults, including the
        /// COMMU_ACTIVE code.
        /// </summary>
        public virtual bool AddConfirmingMessageCode(string messageKey, int messageCode)
        {
            lastError = 0;
            try
            {
                confirmingMessageCodeTable[messageKey] = messageCode;
            }
            catch
            {
                SetLastError(297);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Only BackupSubFunction and PreCheckSubFunction keys are registered; an unknown key
        /// throws in the lookup and gives 806.
        /// </summary>
        public virtual bool AddSubFunc(string key, ISubFunction subFunc)
        {
            lastError = 0;
            try
            {
                setSubFuncTable[key](subFunc);
            }
            catch
            {
                SetLastError(806);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Needs the concrete BackupSubFunctionImpl, since the data selection step calls its
        /// three-argument DoSubFunction and reads MessageSubject.
        /// </summary>
        protected virtual bool SetBackupSubFunc(object o)
        {
            backupSubFunc = o as BackupSubFunctionImpl;
            if (backupSubFunc == null)
            {
                SetLastError(806);
                return false;
            }
            return true;
        }

        protected virtual bool SetPreCheckSubFunc(object o)
        {
            preCheckSubFucntion = o as ISubFunction;
            if (preCheckSubFucntion == null)
            {
                SetLastError(806);
                return false;
            }
            return true;
        }

        public virtual bool CheckSetSubFunc()
        {
            lastError = 0;

            bool ret = this.checkSetSubFuncList.All((method) => method.Invoke());

            if (!ret)
            {
                SetLastError(808);
                return false;
            }
            return ret;
        }

        public virtual bool CheckSetDialogView()
        {
            lastError = 0;
            if (dialogMan == null)
            {
                SetLastError(808);
                return false;
            }
            return true;
        }

        /// <summary>
        /// An object of any other type leaves dialogMan null and sets 1159, so CheckSetDialogView
        /// and CheckSetSubFunc then fail.
        /// </summary>
        public virtual bool SetDialogView(object dialogView)
        {
            this.lastError = 0;
            this.dialogMan = dialogView as DataSelectDialogViewManagerImpl;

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

        /// <summary>
        /// Adds this class's fixed offset, e.g. 806 becomes 0x18000000 + 0x03AD0000 + 806.
        /// </summary>
        private int GetLastError(int errorCode)
        {
            return errorCode + 0x18000000 + 0x03AD0000;
        }
    }
}
