/*
 * Runs a multi-axis upload as one function. It makes sure the drive is online, reads every
 * parameter group of the listed edit data managers from each target bank, writes the result into
 * the document's DataManager and then runs the sub-functions. Setup order is: AddLogic with the
 * upload logic (which also builds the CommuCommonLogic used for cancelling),
 * AddEditDataManagerName for each manager, AddSubFunc for each sub-function, then CheckSetLogic.
 * The online state is restored at the end only if this call changed it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
    /// <summary>
    /// Upload for multi-axis drives: reads the parameters of the listed edit data managers
    /// (editdatamanlist) from every bank of the target axes (UploadLogic: a multi-bank upload
    /// logic), stores them in "DataManager", then runs its sub-functions (e.g. the view update)
    /// in the order they were loaded. Goes online for the upload when it is not online.
    /// </summary>
    public class SubUploadMultiAxisFunctionImpl : IFunction, IAddLogic, IAddSubFunc, ILastError, ICancelLogic, IMemoryRelease
    {
        protected IDocument doc;
        protected IOnlineModeManager onlineModeMan;
        protected AxisBankInfoManagerImpl axisBankMan;
        protected UploadMultiBankLogicV2Impl uplLgc;
        protected CommuCommonLogic commuCommonLgc;
        protected ArrayList editDataManNameList = new ArrayList();
        /// <summary>
        /// Keeps the order of the AddSubFunc calls, which the Dictionary alone does not promise.
        /// </summary>
        protected List<string> subFuncKeyList = new List<string>();
        protected Dictionary<string, ISubFunction> subFuncTable = new Dictionary<string, ISubFunction>();
        protected ErrorMessageManager errMesManager = ErrorMessageManager.GetErrorMessageManager();
        protected int lastError;

        public SubUploadMultiAxisFunctionImpl(IDocument doc, IOnlineModeManager onlineModeMan, AxisBankInfoManagerImpl axisBankMan)
        {
            this.doc = doc;
            this.onlineModeMan = onlineModeMan;
            this.axisBankMan = axisBankMan;
        }

        public bool BreakOperation { get; set; }

        public bool AddEditDataManagerName(string name)
        {
            lastError = 0;
            // Each name may be listed only once; a repeat returns false with an error.
            if (editDataManNameList.Contains(name))
            {
                SetLastError(801);
                return false;
            }
            editDataManNameList.Add(name);
            return true;
        }

        public virtual bool DoFunction()
        {
            lastError = 0;
            bool requestOnline = false;
            // When offline, the call goes online first and remembers that it did. A refused
            // request ends the call with a message and nothing uploaded.
            if (!onlineModeMan.IsOnline)
            {
                if (!onlineModeMan.RequestOnline())
                {
                    lastError = ((ILastError)onlineModeMan).LastError;
                    errMesManager.SetError(lastError, MessageBoxButtons.OK);
                    return false;
                }
                requestOnline = true;
            }

            bool ret = Upload();
            if (ret)
            {
                foreach (string key in subFuncKeyList)
                {
                    ISubFunction subFunc = subFuncTable[key];
                    bool ok = subFunc.DoSubFunction();
                    // A message is shown for a sub-function that failed, and also for one that
                    // reports a subject even though it succeeded.
                    if (!ok || subFunc.MessageSubject != 0)
                    {
                        ShowMessage(subFunc.MessageSubject, subFunc.LastError);
                    }
                    // A failure stops the chain only if that sub-function asks to break; otherwise
                    // the next one still runs. IsAllowedToDoNextStep being false also stops the
                    // chain, but without making the result false.
                    if (!ok && subFunc.BreakOperation)
                    {
                        lastError = subFunc.LastError;
                        ret = false;
                        break;
                    }
                    if (!subFunc.IsAllowedToDoNextStep)
                    {
                        break;
                    }
                }
            }
            else if (lastError != 0)
            {
                // A cancelled upload leaves lastError at 0, so no message is shown.
                errMesManager.SetError(lastError, MessageBoxButtons.OK);
            }

            // RequestOffline always runs when this call went online. Its failure is reported only
            // when everything before it succeeded, so an earlier error is not overwritten.
            if (requestOnline && !onlineModeMan.RequestOffline(false) && ret)
            {
                lastError = ((ILastError)onlineModeMan).LastError;
                errMesManager.SetError(lastError, MessageBoxButtons.OK);
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// Reads the data of every target bank; false with lastError 0 when the user cancelled.
        /// </summary>
        protected virtual bool Upload()
        {
            DataManager dataMan = (DataManager)doc.GetProperty("DataManager");
            // Collects the group ids of all managers without repeats, in first-seen order; e.g.
            // managers with [1, 2] and [2, 3] give [1, 2, 3] and three Data objects.
            ArrayList gidList = new ArrayList();
            List<Data> dataList = new List<Data>();
            foreach (string name in editDataManNameList)
            {
                IEditDataManager editDataMan = doc.GetProperty(name) as IEditDataManager;
                if (editDataMan == null)
                {
                    SetLastError(393);
                    return false;
                }
                foreach (int gid in editDataMan.GetGidList())
                {
                    if (!gidList.Contains(gid))
                    {
                        gidList.Add(gid);
                        dataList.Add(dataMan.GetData(gid));
                    }
                }
            }

            List<bool> targetAxis = axisBankMan.GetTargetAxis();
            // A null from either the axis query or the bank query stops the upload with
            // axisBankMan's error.
            List<int> banks = targetAxis == null ? null : axisBankMan.GetTargetBank(targetAxis);
            if (banks == null)
            {
                lastError = axisBankMan.LastError;
                return false;
            }
            Dictionary<int, Data[]> datas = new Dictionary<int, Data[]>();
            // Every bank gets its own array holding the same Data objects; e.g. banks [0, 2] give
            // {0: [d1, d2, d3], 2: [d1, d2, d3]}.
            foreach (int bank in banks)
            {
                datas[bank] = dataList.ToArray();
            }
            // A false from Upload stops the call before any progress dialog is shown.
            if (!uplLgc.Upload(datas))
            {
                lastError = uplLgc.LastError;
                return false;
            }

            ProgressDialog sendDlg = uplLgc.GetDialog();
            sendDlg.SetCancelLogic(this);
            DialogResult result = sendDlg.ShowDialog(errMesManager.OwnerWindow);
            // Cleared after the dialog whatever its result, including cancel and error.
            uplLgc.ClearWriteMultiCommand();
            if (result == DialogResult.Cancel)
            {
                lastError = 0;
                return false;
            }
            if (result != DialogResult.OK)
            {
                lastError = uplLgc.LastError;
                return false;
            }
            // Uploaded values are stored only after an OK result. After that, the download-modify
            // marks of the read groups and the undo/redo history are cleared.
            if (!dataMan.SetValue(uplLgc.GetUploadData(), ""))
            {
                lastError = dataMan.LastError;
                return false;
            }
            dataMan.ClearDownloadModify(gidList);
            dataMan.ClearUndoRedoBuffer();
            return true;
        }

        protected virtual void ShowMessage(int messageSubject, int error)
        {
            // There are four cases: with no subject and no error nothing is shown; otherwise the
            // error alone, the subject alone, or the subject together with the error is shown.
            if (messageSubject == 0)
            {
                if (error != 0)
                {
                    errMesManager.SetError(error, MessageBoxButtons.OK);
                }
            }
            else if (error == 0)
            {
                errMesManager.SetError(messageSubject, MessageBoxButtons.OK);
            }
            else
            {
                errMesManager.SetError(messageSubject, error, MessageBoxButtons.OK);
            }
        }

        public virtual bool AddLogic(string key, object o)
        {
            lastError = 0;
            // Accepted only under the key "UploadLogic" and as an UploadMultiBankLogicV2Impl; a
            // wrong key or type returns false.
            uplLgc = o as UploadMultiBankLogicV2Impl;
            if (key != "UploadLogic" || uplLgc == null)
            {
                SetLastError(800);
                return false;
            }
            // Built from the document's protocol manager. CancelProcess and ShutDownCancelProcess
            // use it, so AddLogic must succeed before an upload can be cancelled.
            commuCommonLgc = new CommuCommonLogic((IProtocolManager)doc.GetProperty("ProtocolManager"));
            return true;
        }

        public virtual bool CheckSetLogic()
        {
            lastError = 0;
            // Needs both an upload logic and at least one edit data manager name.
            if (uplLgc == null || editDataManNameList.Count == 0)
            {
                SetLastError(805);
                return false;
            }
            return true;
        }

        public virtual bool AddSubFunc(string key, ISubFunction subFunc)
        {
            lastError = 0;
            // Null, empty or repeated keys are refused.
            if (subFunc == null || key == "" || subFuncTable.ContainsKey(key))
            {
                SetLastError(806);
                return false;
            }
            subFuncTable.Add(key, subFunc);
            subFuncKeyList.Add(key);
            return true;
        }

        public virtual bool CheckSetSubFunc()
        {
            lastError = 0;
            return true;
        }

        public virtual void CancelProcess()
        {
            // This object is handed to the progress dialog as its cancel logic, and cancelling
            // asks the communication logic to stop.
            commuCommonLgc.Cancel();
        }

        public virtual void ShutDownClearSendData()
        {
        }

        public virtual void ShutDownCancelProcess()
        {
            commuCommonLgc.Cancel();
        }

        public int LastError
        {
            get { return lastError; }
        }

        public virtual void MemoryRelease()
        {
            new MEXE02CommonLib.MemoryRelease().MemRelease(this);
        }

        private void SetLastError(int errorCode)
        {
            // Adds this class's fixed base to the local code; LastError returns the sum.
            lastError = errorCode + 0x18000000 + 0x3B20000;
        }
    }
}
