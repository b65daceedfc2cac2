/*
 * Puts a status gate in front of the inherited set-position-and-download function. The status
 * logic is registered in the base's logic table, must be present for CheckSetLogic to pass, and is
 * asked before each run.
 */
using System.Windows.Forms;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// SetPositionDataAndDownloadFunctionWithUpdateGridImpl that first asks its StatusCheckLogic
    /// (loadlogic) whether the drive is in a state to take the data, and does nothing otherwise.
    /// </summary>
    public class SetPositionDataAndDownloadFunctionWithUpdateGridAfterCheckStatusImpl : SetPositionDataAndDownloadFunctionWithUpdateGridImpl
    {
        protected IStatusCheckLogic statusCheckLgc;

        public SetPositionDataAndDownloadFunctionWithUpdateGridAfterCheckStatusImpl(IDocument doc, string viewManName)
            : base(doc, viewManName)
        {
            // Registered under "StatusCheckLogic", so an object supplied under that key is passed
            // to SetStatusCheckLgc.
            LgcTbl.Add("StatusCheckLogic", new SetLogic(SetStatusCheckLgc));
        }

        protected virtual void SetStatusCheckLgc(object o)
        {
            statusCheckLgc = (IStatusCheckLogic)o;
        }

        public override bool CheckSetLogic()
        {
            // Checked before the base so that DoFunction can rely on statusCheckLgc not being
            // null.
            if (statusCheckLgc == null)
            {
                SetLastError(800);
                return false;
            }
            return base.CheckSetLogic();
        }

        public override bool DoFunction(Control ctl)
        {
            lastError = 0;
            if (!statusCheckLgc.IsStatusOk)
            {
                // Keeps the status logic's own error when it gave one; only a zero error is
                // replaced with this class's code. The base function is not run in either case.
                lastError = statusCheckLgc.LastError;
                if (lastError == 0)
                {
                    // 状態が書き込みを許さない
                    SetLastError(2562);
                }
                return false;
            }
            return base.DoFunction(ctl);
        }

        private void SetLastError(int errorCode)
        {
            lastError = errorCode + 0x18000000 + 0x3480000;
        }
    }
}
