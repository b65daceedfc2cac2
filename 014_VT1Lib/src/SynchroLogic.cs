using System;
using System.Collections;
using System.Windows.Forms;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// Base of the logics that bring the driver and the document in step when communication
    /// starts (CheckSynchro, per subclass): the user picks upload or download of a range in the
    /// SynchroSelectDialog, the data are transferred, and when the driver must be restarted to
    /// take them, the user is asked to restart it, then the data are verified and a new serial is
    /// written. Logics come through loadlogic (PortLogic, LoginLogoutLogic, DownloadSuperLogic,
    /// SerialLogic, UploadSuperLogic, VerifySuperLogic, NvLogic, SynchroSelectDialog).
    /// </summary>
    public abstract class SynchroLogic : DataCommunicationLogic
    {
        protected delegate void SetLogic(object o);
        protected delegate bool SynchroFunc(int range);

        protected IDocument doc;
        protected CommuFunctionUtil commuFunctionUtil;
        protected SynchroSelectDialog selectDlg;
        protected PortLogic portLgc;
        protected LoginLogoutLogic loginoutLgc;
        protected DownloadSuperLogicImpl downSpLgc;
        protected SerialLogic seriLgc;
        protected UploadSuperLogicImpl upSpLgc;
        protected VerifySuperLogic vfSpLgc;
        protected NvLogic nvLgc;
        protected int rebootVerifyRange;
        protected CommandRequestResponseHandler loginKeepCrrh;
        protected ErrorMessageManager errMesManager = ErrorMessageManager.GetErrorMessageManager();

        /// <summary>
        /// loadlogic key → setter, and the dialog's choice (SynchroUpload / SynchroDownload) →
        /// transfer.
        /// </summary>
        protected Hashtable LgcTbl = new Hashtable();
        protected Hashtable syncFuncTbl = new Hashtable();

        public SynchroLogic(IDocument doc)
        {
            this.doc = doc;
            LgcTbl.Add("PortLogic", new SetLogic(o => portLgc = (PortLogic)o));
            LgcTbl.Add("LoginLogoutLogic", new SetLogic(o => loginoutLgc = (LoginLogoutLogic)o));
            LgcTbl.Add("DownloadSuperLogic", new SetLogic(o => downSpLgc = (DownloadSuperLogicImpl)o));
            LgcTbl.Add("SerialLogic", new SetLogic(o => seriLgc = (SerialLogic)o));
            LgcTbl.Add("UploadSuperLogic", new SetLogic(o => upSpLgc = (UploadSuperLogicImpl)o));
            LgcTbl.Add("VerifySuperLogic", new SetLogic(o => vfSpLgc = (VerifySuperLogic)o));
            LgcTbl.Add("NvLogic", new SetLogic(o => nvLgc = (NvLogic)o));
            LgcTbl.Add("SynchroSelectDialog", new SetLogic(o => selectDlg = (SynchroSelectDialog)o));
            syncFuncTbl.Add("SynchroUpload", new SynchroFunc(SynchroUpload));
            syncFuncTbl.Add("SynchroDownload", new SynchroFunc(SynchroDownload));
            commuFunctionUtil = new CommuFunctionUtil(doc);
        }

        public override bool AddLogic(string key, object o)
        {
            SetLogic setLgc = (SetLogic)LgcTbl[key];
            if (o == null || setLgc == null)
            {
                SetLastError(832);
                return false;
            }
            setLgc(o);
            return true;
        }

        public override bool CheckSetLogic()
        {
            if (loginoutLgc == null || downSpLgc == null || seriLgc == null ||
                upSpLgc == null || vfSpLgc == null || nvLgc == null || selectDlg == null)
            {
                SetLastError(836);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Range verified after the driver was restarted (rebootverifyrange).
        /// </summary>
        public virtual bool AddRebootVerifyRange(string range)
        {
            int value;
            if (!int.TryParse(range, out value))
            {
                SetLastError(864);
                return false;
            }
            rebootVerifyRange = value;
            return true;
        }

        /// <summary>
        /// Brings driver and document in step; crrh receives the errors of the login kept open.
        /// </summary>
        public abstract bool CheckSynchro(CommandRequestResponseHandler crrh);

        protected virtual bool SynchroUpload(int range)
        {
            if (!upSpLgc.UploadSuperLogicCore(range))
            {
                lastError = upSpLgc.LastError;
                return false;
            }
            if (!commuFunctionUtil.UpdateAllView())
            {
                lastError = commuFunctionUtil.LastError;
                return false;
            }
            doc.IsSynchro = true;
            doc.IsCanFileSave = false;
            return DriverRebootCheck();
        }

        protected virtual bool SynchroDownload(int range)
        {
            if (!downSpLgc.DownloadSuperLogicCore(range))
            {
                lastError = downSpLgc.LastError;
                return false;
            }
            ((DataManager)doc.GetProperty("DataManager")).ClearDownloadModify();
            doc.IsSynchro = true;
            if (!commuFunctionUtil.UpdateAllView())
            {
                lastError = commuFunctionUtil.LastError;
                return false;
            }
            return DriverRebootCheck();
        }

        /// <summary>
        /// When the driver needs a restart for the new data: asks the user to restart it (with the
        /// port closed) until it no longer does, then verifies rebootVerifyRange and writes a new
        /// serial.
        /// </summary>
        protected virtual bool DriverRebootCheck()
        {
            bool reboot;
            if (!nvLgc.CheckReboot(out reboot))
            {
                lastError = nvLgc.LastError;
                loginoutLgc.Logout(lastError);
                return false;
            }
            if (!reboot)
            {
                return true;
            }
            do
            {
                loginoutLgc.Logout(lastError);
                portLgc.Close();
                if (errMesManager.SetError(GetLastError(5451), GetLastError(5445), MessageBoxButtons.OKCancel) == DialogResult.Cancel)
                {
                    return false;
                }
                portLgc.Open();
                if (!Login())
                {
                    return false;
                }
                if (!nvLgc.CheckReboot(out reboot))
                {
                    lastError = nvLgc.LastError;
                    loginoutLgc.Logout(lastError);
                    return false;
                }
            } while (reboot);
            if (!vfSpLgc.Verify(rebootVerifyRange))
            {
                lastError = vfSpLgc.LastError;
                return false;
            }
            if (!seriLgc.UpdateSerial())
            {
                lastError = seriLgc.LastError;
                return false;
            }
            return true;
        }

        protected virtual bool Login()
        {
            if (!loginoutLgc.Login(loginKeepCrrh))
            {
                lastError = loginoutLgc.LastError;
                loginoutLgc.Logout(lastError);
                return false;
            }
            return true;
        }

        private int GetLastError(int errorCode)
        {
            return errorCode + 0x18000000 + (123 << 16);
        }
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
