/*
 * Extends the online mode manager with a drive check that runs whenever the manager goes online.
 * CheckSystemLogic is taken in by AddLogic, and CheckSetLogic verifies that it was supplied.
 * OnOnline asks it for two flags and fails the online step with a separate code for each flag that
 * comes back false.
 */
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// Online mode manager that also checks, right after logging in, that the connected drive
    /// is one the document can talk to (loadlogic CheckSystemLogic).
    /// </summary>
    public class OnlineModeManager2 : OnlineModeManager
    {
        /// <summary>
        /// Set only through AddLogic. OnOnline uses it without a null check, so CheckSetLogic must
        /// have passed first.
        /// </summary>
        protected CheckSystemLogic chkSysLgc;

        public OnlineModeManager2(IDocument doc, ClientWindowManager clientWinMan)
            : base(doc, clientWinMan)
        {
        }

        /// <summary>
        /// Takes any CheckSystemLogic whatever its key and replaces one set earlier. All other
        /// objects go to the base manager.
        /// </summary>
        public override bool AddLogic(string key, object o)
        {
            if (o is CheckSystemLogic)
            {
                lastError = 0;
                chkSysLgc = (CheckSystemLogic)o;
                return true;
            }
            return base.AddLogic(key, o);
        }

        public override bool CheckSetLogic()
        {
            if (!base.CheckSetLogic())
            {
                return false;
            }
            if (chkSysLgc == null)
            {
                SetLastError(800);
                return false;
            }
            return true;
        }

        protected override bool OnOnline()
        {
            bool sys;
            bool ok;
            // A failed call keeps the logic's own error code. Only false flags after a successful
            // call get this class's codes.
            if (!chkSysLgc.CheckSystem(out sys, out ok))
            {
                lastError = chkSysLgc.LastError;
                return false;
            }
            if (!sys)
            {
                // 通信不可能なMDです
                SetLastError(5648);
                return false;
            }
            if (!ok)
            {
                // 計測値が正しくありません
                SetLastError(5649);
                return false;
            }
            return true;
        }
    }
}
