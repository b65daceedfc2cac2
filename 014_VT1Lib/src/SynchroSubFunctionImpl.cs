/*
 * Checks whether the document already matches the drive and, if it does not, asks the user through
 * the select dialog for a direction and a range. It then runs, one after another, the
 * sub-functions registered under that direction and range. Set-up fills the table through
 * AddSubFunction and the dialog through AddLogic, and CheckSetLogic must pass before
 * DoSubFunction, which uses the dialog directly. Every run resets lastError, messageSubject and
 * isAllowedToDoNextStep, and the caller reads them afterwards through the matching properties.
 * MemoryRelease releases every registered sub-function before this object.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// Sub-function that brings a multi-axis drive and the document in step when they are not:
    /// the SynchroSelectDialog (loadlogic) chooses upload or download and the range, then the
    /// sub-functions loaded under that name ("SynchroUpload"/"SynchroDownload") and range run
    /// in order. Declining the dialog stops the following steps without an error.
    /// </summary>
    public class SynchroSubFunctionImpl : ISubFunction, IFunction, IAddLogic, ILastError, IMemoryRelease, IConfirmingMessageCode2
    {
        /// <summary>
        /// Keys into confirmingMessageCodeTable; both codes start at 0 until
        /// AddConfirmingMessageCode replaces them.
        /// </summary>
        protected readonly string SUBFUNC_FAIL = "SubFunctionFail";
        protected readonly string SUBFUNC_COMPLETED = "SubFunctionCompleted";

        protected IDocument doc;
        protected AxisBankInfoManagerImpl axisBankMan;
        protected SynchroSelectDialog selectDlg;
        // "key/range" -> sub-functions in load order
        protected Dictionary<string, List<ISubFunction>> subFuncTable = new Dictionary<string, List<ISubFunction>>();
        protected Dictionary<string, int> confirmingMessageCodeTable = new Dictionary<string, int>();
        protected int lastError;
        protected int messageSubject;
        /// <summary>
        /// False tells the calling sequence to stop. It is set false on failure, when the dialog is
        /// declined and when a child blocks continuation; it is true otherwise.
        /// </summary>
        protected bool isAllowedToDoNextStep = true;

        public SynchroSubFunctionImpl(IDocument doc, AxisBankInfoManagerImpl axisBankMan)
        {
            this.doc = doc;
            this.axisBankMan = axisBankMan;
            // Both keys are seeded so that the lookups in DoSubFunction never throw
            // KeyNotFoundException, even when no message code was configured.
            confirmingMessageCodeTable.Add(SUBFUNC_FAIL, 0);
            confirmingMessageCodeTable.Add(SUBFUNC_COMPLETED, 0);
        }

        public bool AddSubFunction(string key, int range, ISubFunction subFunc)
        {
            lastError = 0;
            if (subFunc == null)
            {
                SetLastError(806);
                return false;
            }
            // Key and range are joined with a slash, in the same form DoSubFunction builds from
            // the dialog's choice: key "SynchroUpload" with range 1 gives "SynchroUpload/1".
            // Entries under one key run in the order they were added, and adding the same object
            // twice makes it run twice.
            string tableKey = key + "/" + range;
            if (!subFuncTable.ContainsKey(tableKey))
            {
                subFuncTable.Add(tableKey, new List<ISubFunction>());
            }
            subFuncTable[tableKey].Add(subFunc);
            return true;
        }

        public virtual bool DoSubFunction()
        {
            lastError = 0;
            messageSubject = 0;
            isAllowedToDoNextStep = true;
            // If the document is already synchronised there is nothing to do, and the next step
            // stays allowed.
            if (doc.IsSynchro)
            {
                return true;
            }
            // A null target-axis list from the manager fails the run with the manager's own error
            // code. When no manager was given, this check is skipped.
            if (axisBankMan != null && axisBankMan.GetTargetAxis() == null)
            {
                lastError = axisBankMan.LastError;
                messageSubject = confirmingMessageCodeTable[SUBFUNC_FAIL];
                isAllowedToDoNextStep = false;
                return false;
            }
            selectDlg.DifferenceDataButtonEnabled = true;
            // Any result other than OK counts as declining. The method still returns true, so no
            // error is reported, but the following steps are blocked.
            if (selectDlg.ShowDialog() != DialogResult.OK)
            {
                isAllowedToDoNextStep = false;
                return true;
            }
            List<ISubFunction> list;
            // Fails when nothing was registered for the chosen pair. For example, the dialog
            // returns range 2 but only "SynchroUpload/0" and "SynchroUpload/1" exist.
            if (!subFuncTable.TryGetValue(selectDlg.CheckSelectFunc + "/" + selectDlg.CheckSelectRange, out list))
            {
                SetLastError(808);
                messageSubject = confirmingMessageCodeTable[SUBFUNC_FAIL];
                isAllowedToDoNextStep = false;
                return false;
            }
            foreach (ISubFunction subFunc in list)
            {
                bool ok = subFunc.DoSubFunction();
                messageSubject = subFunc.MessageSubject;
                if (!ok)
                {
                    lastError = subFunc.LastError;
                    isAllowedToDoNextStep = false;
                    // A failing child that sets no message of its own falls back to the configured
                    // failure code.
                    if (messageSubject == 0)
                    {
                        messageSubject = confirmingMessageCodeTable[SUBFUNC_FAIL];
                    }
                    return false;
                }
                // A child that succeeds but blocks continuation ends the run as a success, and the
                // document is not marked synchronised.
                if (!subFunc.IsAllowedToDoNextStep)
                {
                    isAllowedToDoNextStep = false;
                    return true;
                }
            }
            // Reached only when every child succeeded and allowed the next step; an empty list
            // would also reach here.
            doc.IsSynchro = true;
            messageSubject = confirmingMessageCodeTable[SUBFUNC_COMPLETED];
            return true;
        }

        public virtual bool DoFunction()
        {
            return DoSubFunction();
        }

        public virtual int MessageSubject
        {
            get { return messageSubject; }
        }

        public virtual bool IsAllowedToDoNextStep
        {
            get { return isAllowedToDoNextStep; }
        }

        public virtual bool BreakOperation { get; set; }

        public virtual bool AddLogic(string key, object o)
        {
            lastError = 0;
            selectDlg = o as SynchroSelectDialog;
            if (key != "SynchroSelectDialog" || selectDlg == null)
            {
                SetLastError(800);
                return false;
            }
            return true;
        }

        public virtual bool CheckSetLogic()
        {
            lastError = 0;
            if (selectDlg == null || subFuncTable.Count == 0)
            {
                SetLastError(805);
                return false;
            }
            return true;
        }

        public virtual bool AddConfirmingMessageCode(string messageKey, int messageCode)
        {
            lastError = 0;
            // Indexer assignment, so an existing key is overwritten and a new key is added.
            confirmingMessageCodeTable[messageKey] = messageCode;
            return true;
        }

        public virtual int LastError
        {
            get { return lastError; }
        }

        public virtual void MemoryRelease()
        {
            // Children are released first, while the table still holds them.
            foreach (List<ISubFunction> list in subFuncTable.Values)
            {
                foreach (ISubFunction subFunc in list)
                {
                    subFunc.MemoryRelease();
                }
            }
            new MEXE02CommonLib.MemoryRelease().MemRelease(this);
        }

        private void SetLastError(int errorCode)
        {
            // The local code is shifted by fixed offsets: 806 is stored as 806 + 402653184 +
            // 62193664, never as the raw number.
            lastError = errorCode + 402653184 + 62193664;
        }
    }
}
