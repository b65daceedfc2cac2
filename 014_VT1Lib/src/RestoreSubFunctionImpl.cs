/*
 * Performs the restore for a given access key and list of axis flags as one online session.
 * DoSubFunction refuses to start while online, then goes online. It checks that axis information
 * is available and that at least one axis is selected, prohibits driving, restores, permits
 * driving again and goes back offline. The two logics are registered through a key-to-setter
 * table. Errors taken from other objects pass through GetSwapLastError, which can remap their low
 * 16 bits through AddSwapMessageCode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// Restores the backed-up parameters of the selected axes: goes online, prohibits driving,
    /// sends the restore command through the multi-axis NV logic, permits driving and goes
    /// offline again. Counterpart of BackupSubFunctionImpl.
    /// </summary>
    public class RestoreSubFunctionImpl : ISubFunction, IFunction, IAddLogic, ILastError, IMemoryRelease,
        IConfirmingMessageCode2, ISwapMessageCode
    {
        protected int lastError = 0;

        protected readonly string SUBFUNC_FAIL = "SubFunctionFail";
        protected readonly string SUBFUNC_COMPLETED = "SubFunctionCompleted";

        protected int messageSubject = 0;
        protected bool isAllowedToDoNextStep = true;

        protected NvMultiAxisLogicV2Impl restoreLogic = null;
        protected DriveManageMultiAxisLogicImpl driveManagerLogic = null;
        protected IOnlineModeManager onlineModeManager = null;
        protected AxisBankInfoManagerImpl axisBankMan = null;

        protected Dictionary<string, int> confirmingMessageCodeTable = new Dictionary<string, int>();
        /// <summary>
        /// Maps each accepted AddLogic key to a setter. The setter stores the object in its field
        /// and reports whether the type matched.
        /// </summary>
        protected Dictionary<string, Func<object, bool>> setLogicTable = new Dictionary<string, Func<object, bool>>();
        protected Dictionary<int, int> swapKeyCodeTable = new Dictionary<int, int>();

        public RestoreSubFunctionImpl(IOnlineModeManager onlineModeMan, AxisBankInfoManagerImpl axisBankMan)
        {
            onlineModeManager = onlineModeMan;
            this.axisBankMan = axisBankMan;

            confirmingMessageCodeTable.Add(SUBFUNC_FAIL, 0);
            confirmingMessageCodeTable.Add(SUBFUNC_COMPLETED, 0);

            setLogicTable.Add("NvLogic", o => (restoreLogic = o as NvMultiAxisLogicV2Impl) != null);
            setLogicTable.Add("DriveManageLogic", o => (driveManagerLogic = o as DriveManageMultiAxisLogicImpl) != null);
        }

        public virtual bool DoSubFunction(string accessKey, List<bool> selectedInfo)
        {
            lastError = 0;
            messageSubject = 0;
            isAllowedToDoNextStep = true;

            // リストアはオフラインから行う
            if (onlineModeManager.IsOnline)
            {
                // Refused before going online. This code is local and does not pass through the
                // swap table.
                SetLastError(0xB00);
                messageSubject = confirmingMessageCodeTable[SUBFUNC_FAIL];
                return false;
            }
            if (!onlineModeManager.RequestOnline())
            {
                messageSubject = confirmingMessageCodeTable[SUBFUNC_FAIL];
                lastError = GetSwapLastError(((ILastError)onlineModeManager).LastError);
                return false;
            }

            bool failedFlg = false;
            // Only checks that axis information can be read. The returned list is not used; the
            // axes come from selectedInfo.
            if (axisBankMan.GetTargetAxis() == null)
            {
                lastError = GetSwapLastError(axisBankMan.LastError);
                failedFlg = true;
            }
            else if (selectedInfo.All(isTarget => !isTarget))
            {
                lastError = GetSwapLastError(0x1401);
                failedFlg = true;
            }
            else if (!driveManagerLogic.ProhibitionDrive(selectedInfo))
            {
                lastError = GetSwapLastError(driveManagerLogic.LastError);
                failedFlg = true;
            }
            else if (!restoreLogic.Restore(accessKey, selectedInfo))
            {
                lastError = GetSwapLastError(restoreLogic.LastError);
                // Driving is permitted again even though the restore failed. This call's result is
                // ignored so that the restore error is kept.
                driveManagerLogic.PermissionDrive(selectedInfo);
                failedFlg = true;
            }
            else if (!driveManagerLogic.PermissionDrive(selectedInfo))
            {
                lastError = GetSwapLastError(driveManagerLogic.LastError);
                failedFlg = true;
            }

            // Runs after every path that went online, including failures. A failed offline request
            // overwrites any earlier error.
            if (!onlineModeManager.RequestOffline(false))
            {
                lastError = GetSwapLastError(((ILastError)onlineModeManager).LastError);
                failedFlg = true;
            }

            // Example: if the restore fails and offline succeeds, failedFlg is true, so the result
            // is false, the next step is blocked and MessageSubject becomes the fail code.
            isAllowedToDoNextStep = !failedFlg;
            messageSubject = confirmingMessageCodeTable[failedFlg ? SUBFUNC_FAIL : SUBFUNC_COMPLETED];
            return !failedFlg;
        }

        public virtual bool DoSubFunction()
        {
            // Needs the access key and the axes: DoSubFunction(string, List<bool>)
            SetLastError(0x489);
            // Returns false and leaves MessageSubject and IsAllowedToDoNextStep as the last
            // two-argument run set them.
            return false;
        }

        public virtual bool DoFunction()
        {
            SetLastError(0x489);
            return false;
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
            Func<object, bool> setter;
            // An unknown key and an object of the wrong type both fail with 1152. The wrong type
            // also clears that field.
            if (!setLogicTable.TryGetValue(key, out setter) || !setter(o))
            {
                SetLastError(1152);
                return false;
            }
            return true;
        }

        public virtual bool CheckSetLogic()
        {
            lastError = 0;
            // Both logics are needed, since DoSubFunction calls them without null checks.
            if (restoreLogic == null || driveManagerLogic == null)
            {
                SetLastError(0x485);
                return false;
            }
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

        public virtual bool AddConfirmingMessageCode(string messageKey, int messageCode)
        {
            lastError = 0;
            confirmingMessageCodeTable[messageKey] = messageCode;
            return true;
        }

        public virtual bool AddSwapMessageCode(int orgCode, int newCode)
        {
            lastError = 0;
            // Duplicates are refused, so the first mapping for a code is kept.
            if (swapKeyCodeTable.ContainsKey(orgCode))
            {
                SetLastError(0x127);
                return false;
            }
            swapKeyCodeTable.Add(orgCode, newCode);
            return true;
        }

        protected virtual int GetSwapLastError(int orgLastError)
        {
            // Splits the error into its upper bits and its low 16 bits, and looks up only the low
            // part. Example: 0x00030005 gives base 0x00030000 and low part 5. With a mapping from
            // 5 to 9 the result is 0x00030009; without one the code is unchanged.
            int basCode = orgLastError & ~(int)0xFFFF;
            int errCode = orgLastError - basCode;
            if (swapKeyCodeTable.ContainsKey(errCode))
            {
                errCode = swapKeyCodeTable[errCode];
            }
            return basCode + errCode;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }

        private int GetLastError(int errorCode)
        {
            // Codes set through here get fixed offsets and never pass through the swap table.
            return errorCode + 0x18000000 + 0x3AC0000;
        }
    }
}
