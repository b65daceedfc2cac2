/*
 * Runs an ordered chain of sub-functions after the drive check when going online. AddSubFunc
 * stores each sub-function in a hashtable and its key in a list, so OnOnline can run them in the
 * order they were added. CheckSetLogic checks the base logic first and then every sub-function. A
 * sub-function stops the chain either by failing with BreakOperation set or by clearing
 * IsAllowedToDoNextStep. MemoryRelease releases all sub-functions before the base.
 */
using System.Collections;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// Online mode manager for multi-axis drives: after the system check it runs its
    /// sub-functions (loadsubfunc) in the order they were added. A failing sub-function takes
    /// the manager offline again unless its breakoperation is false.
    /// </summary>
    public class OnlineModeManager3Impl : OnlineModeManager2, IAddSubFunc
    {
        /// <summary>
        /// Keeps the insertion order, which the Hashtable does not keep. OnOnline goes through this
        /// list, not the table.
        /// </summary>
        protected ArrayList subFuncKeyList = new ArrayList();
        protected Hashtable subFuncTable = new Hashtable();

        public OnlineModeManager3Impl(IDocument doc, ClientWindowManager clientWinMan)
            : base(doc, clientWinMan)
        {
        }

        public bool AddSubFunc(string key, ISubFunction subFunc)
        {
            lastError = 0;
            if (subFunc == null)
            {
                SetLastError(800);
                return false;
            }
            // Duplicate keys are refused with 801, so the first sub-function added under a key is
            // kept. A null key makes Hashtable.ContainsKey throw.
            if (subFuncTable.ContainsKey(key))
            {
                SetLastError(801);
                return false;
            }
            subFuncTable.Add(key, subFunc);
            subFuncKeyList.Add(key);
            return true;
        }

        public bool CheckSetSubFunc()
        {
            lastError = 0;
            // Goes through the table in its own order and stops at the first sub-function whose
            // logic is missing, taking over its error code.
            foreach (ISubFunction subFunc in subFuncTable.Values)
            {
                if (!subFunc.CheckSetLogic())
                {
                    lastError = subFunc.LastError;
                    return false;
                }
            }
            return true;
        }

        public override bool CheckSetLogic()
        {
            return base.CheckSetLogic() && CheckSetSubFunc();
        }

        protected override bool OnOnline()
        {
            if (!base.OnOnline())
            {
                return false;
            }
            foreach (string key in subFuncKeyList)
            {
                ISubFunction subFunc = (ISubFunction)subFuncTable[key];
                // DoSubFunction always runs first. A failure aborts only when BreakOperation is
                // true; otherwise the next sub-function still runs.
                if (!subFunc.DoSubFunction() && subFunc.BreakOperation)
                {
                    lastError = subFunc.LastError;
                    // A failing sub-function may leave its error at 0, so a generic refusal code
                    // is set to keep the failure visible.
                    if (lastError == 0)
                    {
                        SetLastError(REQUEST_REFUSED);
                    }
                    return false;
                }
                // Stopping here ends the chain early but still reports success. For example, a
                // reboot check whose read failed, with BreakOperation false, clears this flag.
                if (!subFunc.IsAllowedToDoNextStep)
                {
                    break;
                }
            }
            return true;
        }

        public override void MemoryRelease()
        {
            foreach (ISubFunction subFunc in subFuncTable.Values)
            {
                subFunc.MemoryRelease();
            }
            base.MemoryRelease();
        }
    }
}
