/*
 * Runs one CmdWriteLogic write as a step of a multi-step function. If the document is offline, it
 * goes online only for the write and goes back offline afterwards. The result is reported through
 * LastError, IsAllowedToDoNextStep and MessageSubject. MessageSubject takes its codes from the
 * table that AddConfirmingMessageCode fills. AddLogic must supply the logic before DoSubFunction
 * runs.
 */
using System.Collections.Generic;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// A dialog step that writes one command (CmdWriteLogic): it goes online for the write when
    /// the document is offline and back offline afterwards. Its message is SubFunctionFail or
    /// SubFunctionCompleted (confirmingmessage2).
    /// </summary>
    public class CmdWriteRequestSubFunctionImpl : ISubFunction, IAddLogic, IConfirmingMessageCode2, ILastError
    {
        protected const string SUBFUNC_FAIL = "SubFunctionFail";
        protected const string SUBFUNC_COMPLETED = "SubFunctionCompleted";

        protected IOnlineModeManager onlineModeMan;
        protected CmdWriteLogic writeLgc;
        protected int lastError = 0;
        protected int messageSubject = 0;
        /// <summary>
        /// Stays true after success, and Fail clears it so the caller stops the remaining steps.
        /// </summary>
        protected bool isAllowedToDoNextStep = true;
        protected Dictionary<string, int> confirmingMessageCodeTable = new Dictionary<string, int>();

        public CmdWriteRequestSubFunctionImpl(IOnlineModeManager onlineModeMan)
        {
            this.onlineModeMan = onlineModeMan;
            // Both keys are seeded with 0 so the lookups in DoSubFunction and Fail find them even
            // when no message code is configured.
            confirmingMessageCodeTable.Add(SUBFUNC_FAIL, 0);
            confirmingMessageCodeTable.Add(SUBFUNC_COMPLETED, 0);
        }

        public virtual bool DoSubFunction()
        {
            // Reset on each run so a previous failure does not carry over.
            lastError = 0;
            isAllowedToDoNextStep = true;
            bool wentOnline = false;
            if (!onlineModeMan.IsOnline)
            {
                if (!onlineModeMan.RequestOnline())
                {
                    // The online request failed, so nothing is written and the online manager's
                    // error is reported.
                    return Fail(((ILastError)onlineModeMan).LastError);
                }
                // Remembered so that only a mode change made by this call is undone.
                wentOnline = true;
            }
            bool ret = writeLgc.WriteCmd();
            if (!ret)
            {
                lastError = writeLgc.LastError;
            }
            // Offline is requested even after a failed write. Its error replaces lastError only
            // when the write itself succeeded, so a write error takes precedence.
            if (wentOnline && !onlineModeMan.RequestOffline(false) && ret)
            {
                ret = false;
                lastError = ((ILastError)onlineModeMan).LastError;
            }
            if (!ret)
            {
                return Fail(lastError);
            }
            // Reached only when both the write and any return to offline succeeded.
            messageSubject = confirmingMessageCodeTable[SUBFUNC_COMPLETED];
            return true;
        }

        private bool Fail(int error)
        {
            lastError = error;
            isAllowedToDoNextStep = false;
            messageSubject = confirmingMessageCodeTable[SUBFUNC_FAIL];
            return false;
        }

        public virtual bool DoFunction()
        {
            return DoSubFunction();
        }

        public virtual bool AddLogic(string key, object o)
        {
            if (!(o is CmdWriteLogic))
            {
                // The code is offset by a base plus this class's number, e.g. 800 gives
                // 0x18350320.
                SetLastError(800);
                return false;
            }
            writeLgc = (CmdWriteLogic)o;
            return true;
        }

        public virtual bool CheckSetLogic()
        {
            if (writeLgc == null)
            {
                SetLastError(800);
                return false;
            }
            return true;
        }

        public bool AddConfirmingMessageCode(string messageKey, int messageCode)
        {
            // Overwrites an existing key instead of throwing like the Add calls in the
            // constructor. Any key is stored, but only the two constants are read.
            confirmingMessageCodeTable[messageKey] = messageCode;
            return true;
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

        public int LastError
        {
            get { return lastError; }
        }

        public virtual void MemoryRelease()
        {
            new MemoryRelease().MemRelease(this);
        }

        private int GetLastError(int errorCode)
        {
            return errorCode + 0x18000000 + (53 << 16);
        }
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
