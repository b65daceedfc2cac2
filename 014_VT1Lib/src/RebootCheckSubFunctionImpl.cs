/*
 * Sub-function that asks NvLogic whether the drive needs a reboot and turns the answer into a
 * message code and a next-step flag. Both message codes start at 0 and can be replaced through
 * AddConfirmingMessageCode. DoSubFunction resets its state on every call, so MessageSubject and
 * IsAllowedToDoNextStep always describe the latest run. A failed check returns false and clears
 * IsAllowedToDoNextStep, which makes OnlineModeManager3Impl stop its chain. A needed reboot still
 * returns true.
 */
using System.Collections.Generic;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// Sub-function that asks the drive (NvLogic, loadlogic) whether it must be rebooted to
    /// apply written parameters. MessageSubject is the SubFuncCompleted code when a reboot is
    /// needed, the SubFuncFail code when the check failed, 0 otherwise.
    /// </summary>
    public class RebootCheckSubFunctionImpl : ISubFunction, IFunction, IAddLogic, ILastError, IMemoryRelease, IConfirmingMessageCode2
    {
        /// <summary>
        /// Keys into confirmingMessageCodeTable. The constructor gives both keys a code of 0, so
        /// MessageSubject stays 0 until real codes are added.
        /// </summary>
        protected readonly string SUBFUNC_COMPLETED = "SubFuncCompleted";
        protected readonly string SUBFUNC_FAIL = "SubFuncFail";

        protected NvLogic nvLgc;
        protected int lastError;
        protected int messageSubject;
        protected bool isAllowedToDoNextStep = true;
        protected Dictionary<string, int> confirmingMessageCodeTable = new Dictionary<string, int>();

        public RebootCheckSubFunctionImpl()
        {
            confirmingMessageCodeTable.Add(SUBFUNC_COMPLETED, 0);
            confirmingMessageCodeTable.Add(SUBFUNC_FAIL, 0);
        }

        public virtual bool DoSubFunction()
        {
            lastError = 0;
            messageSubject = 0;
            isAllowedToDoNextStep = true;
            bool reboot;
            // Example: when the check succeeds with reboot false, the result is true and
            // MessageSubject is 0. With reboot true the result is still true, but MessageSubject
            // is the completed code.
            if (!nvLgc.CheckReboot(out reboot))
            {
                lastError = nvLgc.LastError;
                messageSubject = confirmingMessageCodeTable[SUBFUNC_FAIL];
                isAllowedToDoNextStep = false;
                return false;
            }
            if (reboot)
            {
                messageSubject = confirmingMessageCodeTable[SUBFUNC_COMPLETED];
            }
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
            // Any key is accepted. An object of another type leaves nvLgc null and fails with 800,
            // also clearing a logic set earlier.
            nvLgc = o as NvLogic;
            if (nvLgc == null)
            {
                SetLastError(800);
                return false;
            }
            return true;
        }

        public virtual bool CheckSetLogic()
        {
            lastError = 0;
            if (nvLgc == null)
            {
                // A logic missing at check time reports 805, which differs from the 800 of a
                // rejected AddLogic.
                SetLastError(805);
                return false;
            }
            return true;
        }

        public virtual bool AddConfirmingMessageCode(string messageKey, int messageCode)
        {
            lastError = 0;
            // Assigns through the indexer, so a key added in the constructor is overwritten and
            // any other key is added.
            confirmingMessageCodeTable[messageKey] = messageCode;
            return true;
        }

        public virtual int LastError
        {
            get { return lastError; }
        }

        public virtual void MemoryRelease()
        {
            new MEXE02CommonLib.MemoryRelease().MemRelease(this);
        }

        private void SetLastError(int errorCode)
        {
            // Only codes raised here get the offsets. Errors copied from nvLgc keep their value.
            lastError = errorCode + 402653184 + 58195968;
        }
    }
}
