/*
 * Keeps the document and a connected unit in step. CheckSynchro compares serials and the unit's
 * reboot configuration and lets the user choose an upload or download through a selection dialog.
 * When a change needs a unit reboot, DriverRebootCheck waits through it and then verifies the
 * result. Collaborators are injected by key through AddLogic and the LgcTbl setters, and the
 * chosen action is found by name in syncFuncTbl. When the unit's configuration reports a serial
 * cycle, the user is offered ConfigurationFunction.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using MEXE02CommonLib;

namespace VT1Lib
{
    public class SynchroLogic3 : DataCommunicationLogic
    {
        /// <summary>
        /// SetLogic setters each store one collaborator. SynchroFunc runs an upload or download
        /// with the range chosen in the dialog.
        /// </summary>
        protected delegate void SetLogic(object o);
        protected delegate bool SynchroFunc(int range);

        protected IDocument doc;
        protected CommuFunctionUtil commuFunctionUtil;
        protected SynchroSelectDialog selectDlg;
        protected PortLogic portLgc;
        protected LoginLogoutLogic loginoutLgc;
        protected DownloadSuperLogic3Impl downSpLgc;
        protected SerialLogic seriLgc;
        protected UploadSuperLogicImpl upSpLgc;
        protected VerifySuperLogic vfSpLgc;
        protected NvConfigLogic nvLgc;
        /// <summary>
        /// Set by AddRebootVerifyRange and passed to Verify after a driver reboot. It stays 0 if
        /// never set.
        /// </summary>
        protected int rebootVerifyRange;
        /// <summary>
        /// Set by CheckSynchro and reused by every Login call, so re-logins after the port is
        /// reopened keep the caller's error handler.
        /// </summary>
        protected CommandRequestResponseHandler loginKeepCrrh;
        protected ErrorMessageManager errMesManager = ErrorMessageManager.GetErrorMessageManager();
        protected Hashtable LgcTbl = new Hashtable();
        protected Hashtable syncFuncTbl = new Hashtable();

        public SynchroLogic3(IDocument doc)
        {
            this.doc = doc;
            // These keys are the only ones AddLogic can handle.
            LgcTbl.Add("PortLogic", new SetLogic(SetPortLgc));
            LgcTbl.Add("LoginLogoutLogic", new SetLogic(SetLoginoutLgc));
            LgcTbl.Add("DownloadSuperLogic", new SetLogic(SetDlSuperLgc));
            LgcTbl.Add("SerialLogic", new SetLogic(SetSerialLgc));
            LgcTbl.Add("UploadSuperLogic", new SetLogic(SetUpSuperLgc));
            LgcTbl.Add("VerifySuperLogic", new SetLogic(SetVrfSuperLgc));
            LgcTbl.Add("NvLogic", new SetLogic(SetNvLgc));
            LgcTbl.Add("SynchroSelectDialog", new SetLogic(SetSelectDlg));

            // The dialog's CheckSelectFunc must return one of these two keys.
            syncFuncTbl.Add("SynchroUpload", new SynchroFunc(SynchroUpload));
            syncFuncTbl.Add("SynchroDownload", new SynchroFunc(SynchroDownload));

            commuFunctionUtil = new CommuFunctionUtil(doc);
        }

        /// <summary>
        /// A null object gives local code 832. A key missing from LgcTbl gives a null delegate, so
        /// the call throws NullReferenceException rather than returning false. An object of the
        /// wrong type throws InvalidCastException in the setter.
        /// </summary>
        public override bool AddLogic(string key, object o)
        {
            if (o == null)
            {
                this.SetLastError(832);
                return false;
            }

            ((SetLogic)LgcTbl[key])(o);
            return true;
        }

        public override bool CheckSetLogic()
        {
            bool b = true;

            // If any of these seven collaborators is missing, the result is local code 836.
            if (loginoutLgc == null || downSpLgc == null || seriLgc == null ||
                upSpLgc == null || vfSpLgc == null || nvLgc == null || 
                selectDlg == null)
            {
                SetLastError(836);
                b = false;
            }

            return b;
        }

        public bool DoLogic(CommandRequestResponseHandler crrh)
        {
            return CheckSynchro(crrh);
        }

        /// <summary>
        /// Adds the verify range after driver reboot
        /// </summary>
        public virtual bool AddRebootVerifyRange(string range)
        {
            // Convert.ToInt32 reads decimal text, so "3" stores 3. Text that is not a number or
            // does not fit an int throws; the exception is caught and reported as local code 864,
            // and rebootVerifyRange is left unchanged.
            try
            {
                //Range
                rebootVerifyRange = Convert.ToInt32(range);
                return true;
            }
            catch
            {
                SetLastError(864);
                return false;
            }
        }

        /// <summary>
        /// Returns true at once when the document is synchronized, the serial matches, and the unit
        /// needs neither a reboot nor a serial cycle. Otherwise each pass logs out, closes the
        /// port, shows the selection dialog and runs the chosen action. The loop ends once a
        /// configuration check reports cycleSerial, and the user is then asked whether to run
        /// ConfigurationFunction.
        /// </summary>
        public virtual bool CheckSynchro(CommandRequestResponseHandler crrh)
        {
            bool b = false;
            loginKeepCrrh = crrh;
            lastError = 0;

            bool reboot, cycleSerial;
            do
            {
                b = seriLgc.CheckSerial();
                if (!b)
                {
                    lastError = seriLgc.LastError;
                    loginoutLgc.Logout(lastError);
                    return false;
                }


                reboot = false;
                cycleSerial = false;
                b = nvLgc.CheckRebootConfig(out reboot, out cycleSerial);
                if (!b)
                {
                    lastError = nvLgc.LastError;
                    loginoutLgc.Logout(lastError);
                    return false;
                }

                if (doc.IsSynchro == true && seriLgc.IsSynchroSerial == true && cycleSerial == false && reboot == false)
                {
                    b = true;
                    return b;
                }

                if (doc.IsSynchro == false && seriLgc.IsSynchroSerial == true)
                {
                    selectDlg.DifferenceDataButtonEnabled = true;
                }
                else
                {
                    selectDlg.DifferenceDataButtonEnabled = false;
                }

                loginoutLgc.Logout(lastError);
                portLgc.Close();
                // Reaching this test with all three conditions true means cycleSerial was true. A
                // continue in a do-while jumps to the while condition, which ends the loop and
                // skips the dialog, going straight to the configuration prompt.
                if (doc.IsSynchro == true && seriLgc.IsSynchroSerial == true && reboot == false)
                {
                    continue;
                }

                DialogResult dr = selectDlg.ShowDialog();
                // The port is reopened before the cancel check, so a cancel returns with the port
                // open and without a new Login.
                portLgc.Open();
                if (dr == DialogResult.Cancel)
                {
                    b = false;
                    return b;
                }
                string synchroFunc = selectDlg.CheckSelectFunc;
                int range = selectDlg.CheckSelectRange;

                Login();

                // A key missing from syncFuncTbl gives a null delegate, and this call throws
                // NullReferenceException.
                b = ((SynchroFunc)syncFuncTbl[synchroFunc])(range);
                if (!b)
                {
                    return b;
                }

                b = seriLgc.UpdateSerial();
                if (!b)
                {
                    lastError = seriLgc.LastError;
                    return b;
                }

                //Synchro BackupMemory[Serch value/JOG speed/Max speed] when download execution
                if (doc.IsSynchro == true)
                {
                    // Runs only when the document is marked synchronized, which both SynchroUpload
                    // and SynchroDownload set on success.
                    DataManager dataMan = (DataManager)doc.GetProperty("DataManager");
                    dataMan.SetUndoBufferDownloadModify();
                    dataMan.SetRedoBufferDownloadModify();
                }

                reboot = false;
                cycleSerial = false;
                b = nvLgc.CheckRebootConfig(out reboot, out cycleSerial);
                if (!b)
                {
                    lastError = nvLgc.LastError;
                    return b;
                }

                // A serial cycle request ends the loop here with the session closed. Otherwise the
                // next pass checks the serial and the configuration again.
                if (cycleSerial == true)
                {
                    loginoutLgc.Logout(lastError);
                    portLgc.Close();
                }
            } while (cycleSerial == false);

            // Reached only after logout with the port closed. If ConfigurationFunction is not
            // registered, b keeps the true from the last configuration check; answering No returns
            // false. The port is reopened and Login runs in every case, but Login's outcome does
            // not change the returned value.
            DialogResult result = errMesManager.SetError(GetLastError(5604), System.Windows.Forms.MessageBoxButtons.YesNo);
            if (result == DialogResult.Yes)
            {
                IFunction function = doc.GetFunction("ConfigurationFunction");
                if (function != null)
                {
                    b = function.DoFunction();            
                }
            }
            else
            {
                b = false;
            }

            portLgc.Open();
            Login();

            return b;
        }

        /// <summary>
        /// After a successful upload, the views are refreshed through the mecha spec managers when
        /// both exist, otherwise through commuFunctionUtil. The document is then marked
        /// synchronized and not saveable before any driver reboot is handled.
        /// </summary>
        protected virtual bool SynchroUpload(int range)
        {
            if (!upSpLgc.UploadSuperLogicCore(range))
            {
                lastError = upSpLgc.LastError;
                return false;
            }
            bool b = false;
            IMechaSpecViewManager msvMan = doc.GetProperty("MechaSpecViewManager") as IMechaSpecViewManager;
            IMechaSpecManager msMan = doc.GetProperty("MechaSpecManager") as IMechaSpecManager;
            if (msvMan != null && msMan != null)
            {
                SystemItem2 sys = doc.GetSystem() as SystemItem2;
                if (sys != null)
                {
                    ActuatorItem act = sys.GetActuator();
                    if (act != null)
                    {
                        bool mechaFormChanged = msMan.RequestOverWriteWizType();
                        msMan.SetUnitInformation(mechaFormChanged, (MEC_TYPE)act.MechaForm);
                        msvMan.SetDisplayResource(false);
                        msvMan.UpdateAllView();
                        b = true;
                    }
                }
            }
            else
            {
                b = commuFunctionUtil.UpdateAllView();
            }
            if (!b)
            {
                lastError = commuFunctionUtil.LastError;
                return false;
            }
            doc.IsSynchro = true;
            doc.IsCanFileSave = false;

            b = DriverRebootCheck();
            if (!b)
            {
                return false;
            }

            return true;
        }

        protected virtual bool SynchroDownload(int range)
        {
            if (!downSpLgc.DownloadSuperLogicCore(range))
            {
                lastError = downSpLgc.LastError;
                return false;
            }

            // Download-modify marks are cleared and IsSynchro is set before the view refresh, so a
            // refresh failure still leaves the document marked synchronized.
            DataManager dataMan = (DataManager)doc.GetProperty("DataManager");
            dataMan.ClearDownloadModify();

            doc.IsSynchro = true;

            if (!commuFunctionUtil.UpdateAllView())
            {
                lastError = commuFunctionUtil.LastError;
                return false;
            }

            if (!DriverRebootCheck())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns true at once when the unit needs no reboot. Otherwise it closes the session and
        /// shows an OK/Cancel message, then reconnects and rechecks until no reboot is pending.
        /// After that it verifies with rebootVerifyRange and refreshes the stored serial.
        /// </summary>
        protected virtual bool DriverRebootCheck()
        {
            bool reboot = true;
            bool cycleSerial = true;
            if (!nvLgc.CheckRebootConfig(out reboot, out cycleSerial))
            {
                lastError = nvLgc.LastError;
                loginoutLgc.Logout(lastError);
                return false;
            }

            if (reboot == false)
            {
                return true;
            }

            do
            {
                loginoutLgc.Logout(lastError);
                portLgc.Close();

                // Cancel returns false with the port closed after logout, and lastError is not
                // changed here.
                if (errMesManager.SetError(GetLastError(5451), GetLastError(5445), MessageBoxButtons.OKCancel) == DialogResult.Cancel)
                {
                    return false;
                }

                portLgc.Open();
                if (!Login())
                {
                    lastError = loginoutLgc.LastError;
                    loginoutLgc.Logout(lastError);
                    return false;
                }

                // This recheck uses CheckReboot rather than CheckRebootConfig, and the loop
                // repeats while it still reports a pending reboot.
                if (!nvLgc.CheckReboot(out reboot))
                {
                    lastError = nvLgc.LastError;
                    loginoutLgc.Logout(lastError);
                    return false;
                }
            } while (reboot == true);

            // Verification uses the range from AddRebootVerifyRange, or 0 if none was parsed.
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

        /// <summary>
        /// Login to drive via LoginLogoutLogic
        /// </summary>
        protected virtual bool Login()
        {
            // On failure the session is logged out with the login error and false is returned, so
            // callers do not log out again.
            bool b = loginoutLgc.Login(loginKeepCrrh);
            if (!b)
            {
                lastError = loginoutLgc.LastError;
                loginoutLgc.Logout(lastError);
                return false;
            }
            return true;
        }

        protected virtual void SetPortLgc(object o)
        {
            // Each setter casts to its field type, so an object of another type throws
            // InvalidCastException.
            portLgc = (PortLogic)o;
        }

        protected virtual void SetLoginoutLgc(object o)
        {
            loginoutLgc = (LoginLogoutLogic)o;
        }

        protected virtual void SetDlSuperLgc(object o)
        {
            downSpLgc = (DownloadSuperLogic3Impl)o;
        }

        protected virtual void SetSerialLgc(object o)
        {
            seriLgc = (SerialLogic)o;
        }

        protected virtual void SetUpSuperLgc(object o)
        {
            upSpLgc = (UploadSuperLogicImpl)o;
        }

        protected virtual void SetVrfSuperLgc(object o)
        {
            vfSpLgc = (VerifySuperLogic)o;
        }

        protected virtual void SetNvLgc(object o)
        {
            nvLgc = (NvConfigLogic)o;
        }

        protected virtual void SetSelectDlg(object o)
        {
            selectDlg = (SynchroSelectDialog)o;
        }

        private int GetLastError(int errorCode)
        {
            return errorCode + 402653184 + 29818880;
        }

        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }
    }
}
