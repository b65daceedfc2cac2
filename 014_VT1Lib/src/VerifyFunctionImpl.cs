/*
 * Runs a verify. It refuses when the port is already open, puts the status bar online and asks for
 * a range. It then either reopens the last result or opens the port, logs in, checks the connected
 * system and compares the range's data with the drive. Every exit after the port opens goes
 * through CommonFinishVerify, which logs out with the current lastError, closes the port and goes
 * offline, so lastError must be set before it is called. The differences end in verifyResultList
 * and are shown by "VerifyResultFunction"; errors are shown instead, and a user cancel still
 * counts as success.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
    /// <summary>
    /// Verify: after the range dialog, compares the document's data of that range with the
    /// drive (VerifySuperLogic) and shows the differences through "VerifyResultFunction".
    /// A drive of another system is verified only when its pid/sid is in the download permit
    /// table (downloadpermitgroup) and the user agrees.
    /// </summary>
    public class VerifyFunctionImpl : DataCommunicationFunctionImpl, IVerifyResultHolder
    {
        /// <summary>
        /// Set through LgcTbl under "VerifySuperLogic"; CheckSetLogic refuses to run while it is
        /// null.
        /// </summary>
        protected VerifySuperLogic vrfSpLgc;
        protected bool chkDlPermit;
        protected ArrayList downloadPermitTbl;
        /// <summary>
        /// Replaced only by a successful verify; every failing path leaves the previous list
        /// untouched.
        /// </summary>
        protected ArrayList verifyResultList = new ArrayList();

        public VerifyFunctionImpl(IDocument doc)
            : base(doc)
        {
            LgcTbl.Add("VerifySuperLogic", new SetLogic(SetVrfSpLgc));
            LgcTbl.Add("VerifyDataRangeSelectDialog", new SetLogic(SetDialog));
        }

        public override bool CheckSetLogic()
        {
            if (vrfSpLgc == null || dataRangeSelectDlg == null)
            {
                SetLastError(800);
                return false;
            }
            return base.CheckSetLogic();
        }

        public virtual void SetDownloadPermitTbl(ArrayList downloadPermitTbl)
        {
            this.downloadPermitTbl = downloadPermitTbl;
        }

        public override bool DoFunction()
        {
            // Cleared first because every check below reports only through lastError, and the
            // block at the end decides on it alone.
            lastError = 0;
            bool viewResultOnly = false;
            vrfSpLgc.ClearResult();
            if (portLgc.IsOpen)
            {
                SetLastError(5800);
            }
            else if (!statusBarMan.SetOnline((string)resourceTable["StatusBarTxt"], 5459))
            {
                lastError = statusBarMan.LastError;
            }
            else if (dataRangeSelectDlg.ShowDialog() == DialogResult.Cancel)
            {
                SetLastError(5448);
                statusBarMan.SetOffline();
            }
            else
            {
                // With ViewResult set the drive is never contacted; only the status bar goes back
                // offline.
                viewResultOnly = dataRangeSelectDlg.ViewResult;
                if (viewResultOnly)
                {
                    statusBarMan.SetOffline();
                }
                else
                {
                    DoFunction(dataRangeSelectDlg.Range);
                }
            }

            // GetLastError adds 0x1A760000, whose low 16 bits are zero, so masking with 0xFFFF
            // gives back the raw code: 5448 becomes 0x1A761548 and masks back to 0x1548, which is
            // 5448. Cancellations return true; other errors are passed with GetLastError(5634) as
            // the first argument and return false.
            if (lastError != 0)
            {
                // 5448: the user cancelled the range dialog, shown alone
                if ((lastError & 0xFFFF) == 5448 || vrfSpLgc.Result == DialogResult.Cancel)
                {
                    errMesManager.SetError(lastError, MessageBoxButtons.OK);
                    return true;
                }
                errMesManager.SetError(GetLastError(5634), lastError, MessageBoxButtons.OK);
                return false;
            }
            // Results are shown by a separate function looked up by name; if it is missing or of
            // another type, 394 is reported and false returned.
            VerifyResultFunctionImpl vResultFunc = fu.GetFunction("VerifyResultFunction") as VerifyResultFunctionImpl;
            if (vResultFunc == null)
            {
                errMesManager.SetError(GetLastError(5634), GetLastError(394), MessageBoxButtons.OK);
                return false;
            }
            if (viewResultOnly)
            {
                vResultFunc.DoFunction();
            }
            else
            {
                // Only a real verify passes its new list; a view-only run has none, so it uses the
                // parameterless call above.
                vResultFunc.DoFunction(verifyResultList);
            }
            return true;
        }

        /// <summary>
        /// Talks to the drive for the chosen range; the outcome is in lastError and
        /// verifyResultList. Always ends offline.
        /// </summary>
        public virtual void DoFunction(int range)
        {
            // No login has happened yet, so this cleanup skips the Logout that CommonFinishVerify
            // would send.
            if (!portLgc.Open())
            {
                lastError = portLgc.LastError;
                portLgc.Close();
                statusBarMan.SetOffline();
                return;
            }
            if (!loginoutLgc.Login(new CommandRequestResponseHandler(OnErrorResponse)))
            {
                CommonFinishVerify(loginoutLgc.LastError);
                return;
            }
            bool isSame;
            bool isSameDevice;
            if (!chkSysLgc.CheckSystem(out isSame, out isSameDevice))
            {
                CommonFinishVerify(chkSysLgc.LastError);
                return;
            }
            chkDlPermit = false;
            // Example: isSame is false and a table row has the drive's pid and sid. If the user
            // answers Yes, chkDlPermit stays true and both mismatch checks below are skipped; if
            // the answer is No, it is reset and 5648 is reported. Rows must hold boxed uint values
            // under "pid" and "sid", or the casts throw.
            if ((!isSame || !isSameDevice) && downloadPermitTbl != null)
            {
                SystemItem si = chkSysLgc.GetSystem();
                foreach (Hashtable ht in downloadPermitTbl)
                {
                    if ((uint)ht["pid"] == si.Pid && (uint)ht["sid"] == si.Sid)
                    {
                        chkDlPermit = true;
                    }
                }
                if (chkDlPermit && errMesManager.SetError(GetLastError(5550), MessageBoxButtons.YesNo) == DialogResult.No)
                {
                    chkDlPermit = false;
                }
            }
            // When both system and device differ, the system mismatch is the one reported.
            if (!chkDlPermit && !isSame)
            {
                SetLastError(5648);
                CommonFinishVerify();
                return;
            }
            if (!chkDlPermit && !isSameDevice)
            {
                SetLastError(5649);
                CommonFinishVerify();
                return;
            }
            Data[] data = GetDatas(range);
            // An empty range is reported as 5646 without comparing anything, after a normal
            // logout.
            if (data.Length == 0)
            {
                SetLastError(5646);
                CommonFinishVerify();
                return;
            }
            // The comparison reads the shared "DataManager" property; on failure the logic's own
            // error is kept and passed to Logout.
            if (!vrfSpLgc.Verify((DataManager)fu.GetProperty("DataManager"), data))
            {
                CommonFinishVerify(vrfSpLgc.LastError);
                return;
            }
            verifyResultList = vrfSpLgc.GetVerifyResult();
            CommonFinishVerify();
        }

        protected virtual void CommonFinishVerify(int error)
        {
            lastError = error;
            CommonFinishVerify();
        }

        /// <summary>
        /// Logs out with the current error, closes the port and takes the status bar offline.
        /// </summary>
        protected virtual void CommonFinishVerify()
        {
            loginoutLgc.Logout(lastError);
            portLgc.Close();
            statusBarMan.SetOffline();
        }

        /// <summary>
        /// The last verify's differences (VerifyResultCopyFunction copies them), kept for "Show the last
        /// result only" too.
        /// </summary>
        public virtual ArrayList GetVerifyResult()
        {
            return verifyResultList;
        }

        /// <summary>
        /// Given to Login as its error-response callback; the code it stores is what
        /// CommonFinishVerify later passes to Logout.
        /// </summary>
        public virtual void OnErrorResponse(int result)
        {
            lastError = result;
        }

        protected virtual void SetVrfSpLgc(object o)
        {
            vrfSpLgc = (VerifySuperLogic)o;
        }

        /// <summary>
        /// Adds the fixed offset 0x1A760000 to the raw code; for example, 5800 (0x16A8) becomes
        /// 0x1A7616A8.
        /// </summary>
        private int GetLastError(int errorCode)
        {
            return errorCode + 0x18000000 + 0x02760000;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
