/*
 * Runs an upload from a connected unit. It marks the status bar online, opens the port, logs in,
 * confirms the version, uploads through the upload super logic, then refreshes the views and the
 * stored serial. Collaborators arrive through AddLogic, which calls the setter registered under
 * the key in LgcTbl. CheckSetLogic must pass before DoFunction, which uses them without null
 * checks. Every exit after a successful port open closes the port and sets the status bar offline,
 * and every exit after the login attempt also logs out with the current lastError.
 */
using System;
using MEXE02CommonLib;
using System.Windows.Forms;

namespace VT1Lib
{
    public class SubUploadFunction2Impl : DataCommunicationFunctionImpl, IUploadFunction
    {
        protected SerialLogic seriLgc;
        protected UploadSuperLogicImpl uploadSuperLgc;
        protected CommuFunctionUtil commuFunctionUtil;
        protected VersionCheckLogicV2Impl versionCheckLogic;

        public SubUploadFunction2Impl(IDocument doc)
            : base(doc)
        {
            // Keys passed to AddLogic must match these strings. The port and login logics are not
            // registered here, but CheckSetLogic still requires them.
            this.LgcTbl.Add("SerialLogic", new SetLogic(this.SetSeriLgc));
            this.LgcTbl.Add("UploadSuperLogic", new SetLogic(this.SetUpldSuperLgc));
            this.LgcTbl.Add("VersionCheckLogic", new SetLogic(this.SetVersionCheckLgc));
            commuFunctionUtil = new CommuFunctionUtil(doc);
        }

        public override bool AddLogic(string key, object o)
        {
            // An empty key or a null object is rejected with local code 800 before the base
            // lookup.
            if (key.Equals("") || o == null)
            {
                this.SetLastError(800);
                return false;
            }

            return base.AddLogic(key, o);
        }

        public override bool CheckSetLogic()
        {
            if (portLgc == null || loginoutLgc == null || uploadSuperLgc == null ||
                seriLgc == null || versionCheckLogic == null)
            {
                SetLastError(800);
                return false;
            }

            return true;
        }

        public override bool DoFunction()
        {
            this.Result = DialogResult.None;

            object statusResource = this.resourceTable["StatusBarTxt"];
            String statusText = (String)statusResource;
            bool b = this.statusBarMan.SetOnline(statusText, 5456);
            if (!b)
            {
                lastError = this.statusBarMan.LastError;
                return false;
            }

            b = portLgc.Open();
            if (!b)
            {
                lastError = portLgc.LastError;
                // Login has not been attempted yet, so this path only closes the port and clears
                // the status bar, without a logout.
                portLgc.Close();
                this.statusBarMan.SetOffline();
                return false;
            }

            CommandRequestResponseHandler crrh = new CommandRequestResponseHandler(OnErrorResponse);
            b = loginoutLgc.Login(crrh);
            if (!b)
            {
                CommonFinishUpload(loginoutLgc.LastError);
                return false;
            }

            b = versionCheckLogic.ConfirmTheVersion();
            if (!b)
            {
                CommonFinishUpload(versionCheckLogic.LastError);
                return false;
            }

            // Range 0 is passed unconditionally, so this function always uploads with that range
            // value.
            int range = 0;
            b = uploadSuperLgc.UploadSuperLogicCore(range);
            // Result is copied from the upload logic whether or not the upload succeeded, so
            // callers can read it after a failure.
            this.Result = uploadSuperLgc.Result;
            if (!b)
            {
                lastError = uploadSuperLgc.LastError;
            }
            else
            {
                // b is reset so the refresh branch must prove success. With both managers present,
                // b becomes true only when the system is a SystemItem2 with an actuator; otherwise
                // the plain view refresh decides.
                b = false;
                IMechaSpecViewManager msvMan = fu.GetProperty("MechaSpecViewManager") as IMechaSpecViewManager;
                IMechaSpecManager msMan = fu.GetProperty("MechaSpecManager") as IMechaSpecManager;
                if (msvMan != null && msMan != null)
                {
                    SystemItem2 sys = fu.GetSystem() as SystemItem2;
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
                }
                else if (!seriLgc.UpdateSerial())
                {
                    lastError = seriLgc.LastError;
                    b = false;
                }
                else
                {
                    // Only a completed upload, refresh and serial update set fu.IsSynchro and
                    // clear fu.IsCanFileSave.
                    fu.IsSynchro = true;
                    fu.IsCanFileSave = false;
                }
            }

            CommonFinishUpload();
            return b;
        }

        /// <summary>
        /// Passed to Login as the error callback. It stores the reported result in lastError,
        /// overwriting any earlier value.
        /// </summary>
        public virtual void OnErrorResponse(int result)
        {
            lastError = result;
        }

        /// <summary>
        /// Sets last error and call CommonFinishUpload
        /// </summary>
        /// <param name="lasterror">Last error</param>
        protected virtual void CommonFinishUpload(int lasterror)
        {
            // Setting lastError first means the Logout below is called with the failing step's
            // error.
            lastError = lasterror;
            CommonFinishUpload();
        }

        /// <summary>
        /// Process when upload finishes.
        /// </summary>
        protected virtual void CommonFinishUpload()
        {
            loginoutLgc.Logout(lastError);
            portLgc.Close();
            this.statusBarMan.SetOffline();
        }

        public DialogResult Result { get; protected set; }

        /// <summary>
        /// The cast throws InvalidCastException if AddLogic passes an object of another type under
        /// this key.
        /// </summary>
        protected virtual void SetUpldSuperLgc(object o)
        {
            uploadSuperLgc = (UploadSuperLogicImpl)o;
        }

        protected virtual void SetSeriLgc(object o)
        {
            seriLgc = (SerialLogic)o;
        }

        protected virtual void SetVersionCheckLgc(object o)
        {
            versionCheckLogic = (VersionCheckLogicV2Impl)o;
        }

        private int GetLastError(int errorCode)
        {
            return errorCode + 402653184 + 30474240;
        }

        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }
    }
}
