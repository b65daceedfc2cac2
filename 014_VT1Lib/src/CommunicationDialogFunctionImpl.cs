using System;
using System.Collections.Generic;
using System.Windows.Forms;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// A menu function that shows a data-select dialog (the "view" element) and, on OK, runs the
    /// sub-functions registered (loadsubfunc keyname range) for the range the user picked, in
    /// order, until one fails or asks to stop. Cancel / Abort show their configured messages. The
    /// status bar shows the StatusBarTxt resource meanwhile. Subclasses that go online first use
    /// the port, login, system-check and command-write logics (loadlogic keys PortLogic,
    /// LoginLogoutLogic, CheckSystemLogic, CmdWriteLogic).
    /// </summary>
    public class CommunicationDialogFunctionImpl : IFunction, IAddLogic, ILastError, IConfirmingMessageCode2, IResourceData, IAddSubFunc
    {
        /// <summary>
        /// confirmingmessage2 keys: confirmation before going online, warning when the driver
        /// does not answer, and the messages after a cancelled / aborted dialog.
        /// </summary>
        protected const string COMMUNICATION_ACTIVE = "CommunicationActive";
        protected const string NOCOMMUNICATION_WARNING = "NoCommunicationWarning";
        protected const string FUNCTION_CANCELLED = "FunctionCancelled";
        protected const string FUNCTION_ABORTED = "FunctionAbort";

        protected int lastError = 0;
        protected bool breakOperation;

        protected StatusBarManager statusBarMan = StatusBarManager.GetStatusBarManager();
        protected ErrorMessageManager errorMessageMan = ErrorMessageManager.GetErrorMessageManager();
        protected DataSelectDialogViewManagerImpl dialogMan;

        protected Dictionary<string, int> confirmingMessageCodeTable = new Dictionary<string, int>();
        protected Dictionary<string, object> resourceTable = new Dictionary<string, object>();
        protected Dictionary<DialogResult, Func<bool>> processTable = new Dictionary<DialogResult, Func<bool>>();

        /// <summary>
        /// key → sub-function, and range → sub-functions in the order they were given.
        /// </summary>
        protected Dictionary<string, ISubFunction> keyToSubFunctionTable = new Dictionary<string, ISubFunction>();
        protected Dictionary<int, List<ISubFunction>> rangeToSubFunctionTable = new Dictionary<int, List<ISubFunction>>();

        protected PortLogic portLogic;
        protected LoginLogoutLogic loginLogoutLogic;
        protected CheckSystemLogic chkSysLogic;
        protected CmdWriteLogic cmdWriteLogic;

        public CommunicationDialogFunctionImpl()
        {
            processTable.Add(DialogResult.OK, DoSelectedSubFunctions);
            processTable.Add(DialogResult.Cancel, () => { ShowFunctionMessage(FUNCTION_CANCEL, 0, MessageBoxButtons.OK); return true; });
            processTable.Add(DialogResult.Abort, () => { ShowFunctionMessage(FUNCTION_ABORT, 0, MessageBoxButtons.OK); return true; });
        }

        /// <summary>
        /// Message codes shown after a cancelled / aborted dialog (0: none).
        /// </summary>
        protected int FUNCTION_CANCEL
        {
            get { return GetMessageCode(FUNCTION_CANCELLED); }
        }
        protected int FUNCTION_ABORT
        {
            get { return GetMessageCode(FUNCTION_ABORTED); }
        }

        /// <summary>
        /// The status-bar text while the function runs (resource StatusBarTxt).
        /// </summary>
        protected string statusBarTxt
        {
            get
            {
                object txt;
                return resourceTable.TryGetValue("StatusBarTxt", out txt) ? txt.ToString() : "";
            }
        }

        public virtual bool BreakOperation
        {
            get { return breakOperation; }
            set { breakOperation = value; }
        }

        public virtual bool DoFunction()
        {
            lastError = 0;
            if (!statusBarMan.SetOnline(statusBarTxt, GetMessageCode(COMMUNICATION_ACTIVE)))
            {
                lastError = statusBarMan.LastError;
                statusBarMan.SetOffline();
                ShowFunctionMessage(FUNCTION_ABORT, lastError, MessageBoxButtons.OK);
                return false;
            }
            DialogResult dr = dialogMan.ShowDialog();
            Func<bool> process;
            bool ret;
            if (processTable.TryGetValue(dr, out process))
            {
                ret = process();
            }
            else
            {
                SetLastError(2563);
                ret = false;
            }
            statusBarMan.SetOffline();
            return ret;
        }

        /// <summary>
        /// Runs the sub-functions of the range chosen in the dialog; the message of the last one
        /// run is shown.
        /// </summary>
        protected virtual bool DoSelectedSubFunctions()
        {
            List<ISubFunction> subFunctions;
            if (!rangeToSubFunctionTable.TryGetValue(dialogMan.Range, out subFunctions))
            {
                SetLastError(808);
                ShowFunctionMessage(FUNCTION_ABORT, lastError, MessageBoxButtons.OK);
                return false;
            }
            ISubFunction last = null;
            foreach (ISubFunction subFunc in subFunctions)
            {
                last = subFunc;
                if (!DoSubFunction(subFunc))
                {
                    lastError = subFunc.LastError;
                    ShowFunctionMessage(subFunc.MessageSubject, lastError, MessageBoxButtons.OK);
                    return false;
                }
                if (!subFunc.IsAllowedToDoNextStep)
                {
                    break;
                }
            }
            if (last != null)
            {
                ShowFunctionMessage(last.MessageSubject, 0, MessageBoxButtons.OK);
            }
            return true;
        }

        /// <summary>
        /// Runs a sub-function with what it takes: the axes checked in the dialog and / or its
        /// options (the multi-axis steps), else plainly.
        /// </summary>
        protected virtual bool DoSubFunction(ISubFunction subFunc)
        {
            if (subFunc is ISubFunctionWithInfoOption)
            {
                return ((ISubFunctionWithInfoOption)subFunc).DoSubFunction(dialogMan.GetSelectedInfo(), dialogMan.IsOptionChecked);
            }
            if (subFunc is ISubFunctionWithInfo)
            {
                return ((ISubFunctionWithInfo)subFunc).DoSubFunction(dialogMan.GetSelectedInfo());
            }
            if (subFunc is ISubFunctionWithOption)
            {
                return ((ISubFunctionWithOption)subFunc).DoSubFunction(dialogMan.IsOptionChecked);
            }
            return subFunc.DoSubFunction();
        }

        /// <summary>
        /// Shows a message: the subject code with the error code as its detail; a 0 code is left
        /// out, and nothing is shown when both are 0.
        /// </summary>
        protected virtual DialogResult ShowFunctionMessage(int subject, int errorCode, MessageBoxButtons buttons)
        {
            if (subject == 0 && errorCode == 0)
            {
                return DialogResult.None;
            }
            if (subject == 0)
            {
                return errorMessageMan.SetError(errorCode, buttons);
            }
            if (errorCode == 0)
            {
                return errorMessageMan.SetError(subject, buttons);
            }
            return errorMessageMan.SetError(subject, errorCode, buttons);
        }

        protected int GetMessageCode(string key)
        {
            int code;
            return confirmingMessageCodeTable.TryGetValue(key, out code) ? code : 0;
        }

        #region view / sub-function
        public bool SetDialogView(object view)
        {
            dialogMan = view as DataSelectDialogViewManagerImpl;
            if (dialogMan == null)
            {
                SetLastError(807);
                return false;
            }
            return true;
        }

        public bool CheckSetDialog()
        {
            if (dialogMan == null)
            {
                SetLastError(807);
                return false;
            }
            return true;
        }

        public bool AddSubFunction(string key, int range, ISubFunction subFunc)
        {
            if (!AddSubFunc(key, subFunc))
            {
                return false;
            }
            if (!rangeToSubFunctionTable.ContainsKey(range))
            {
                rangeToSubFunctionTable.Add(range, new List<ISubFunction>());
            }
            rangeToSubFunctionTable[range].Add(subFunc);
            return true;
        }

        public virtual bool AddSubFunc(string key, ISubFunction subFunc)
        {
            if (key.Equals("") || subFunc == null || keyToSubFunctionTable.ContainsKey(key))
            {
                SetLastError(806);
                return false;
            }
            keyToSubFunctionTable.Add(key, subFunc);
            return true;
        }

        public virtual bool CheckSetSubFunc()
        {
            if (keyToSubFunctionTable.Count == 0)
            {
                SetLastError(808);
                return false;
            }
            return true;
        }
        #endregion

        #region IAddLogic
        public virtual bool AddLogic(string key, object o)
        {
            lastError = 0;
            if (key == "PortLogic" && o is PortLogic)
            {
                portLogic = (PortLogic)o;
            }
            else if (key == "LoginLogoutLogic" && o is LoginLogoutLogic)
            {
                loginLogoutLogic = (LoginLogoutLogic)o;
            }
            else if (key == "CheckSystemLogic" && o is CheckSystemLogic)
            {
                chkSysLogic = (CheckSystemLogic)o;
            }
            else if (key == "CmdWriteLogic" && o is CmdWriteLogic)
            {
                cmdWriteLogic = (CmdWriteLogic)o;
            }
            else
            {
                SetLastError(800);
                return false;
            }
            return true;
        }

        /// <summary>
        /// The logics to go online come as a set: with any of port, login or system check, all
        /// three are needed.
        /// </summary>
        public virtual bool CheckSetLogic()
        {
            bool any = portLogic != null || loginLogoutLogic != null || chkSysLogic != null;
            bool all = portLogic != null && loginLogoutLogic != null && chkSysLogic != null;
            if (any && !all)
            {
                SetLastError(805);
                return false;
            }
            return true;
        }
        #endregion

        public virtual bool AddConfirmingMessageCode(string key, int code)
        {
            confirmingMessageCodeTable[key] = code;
            return true;
        }

        public virtual bool AddResource(string keyName, object resource)
        {
            if (keyName.Equals("") || resource == null)
            {
                SetLastError(801);
                return false;
            }
            resourceTable[keyName] = resource;
            return true;
        }

        public virtual int LastError
        {
            get { return lastError; }
        }

        private int GetLastError(int errorCode)
        {
            return errorCode + 0x18000000 + (122 << 16);
        }
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
