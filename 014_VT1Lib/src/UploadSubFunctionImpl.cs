/*
 * Reads the whole parameter set from the drive into the document. DoSubFunction opens the port
 * only if it is closed, logs in and runs the upload. It always logs out and closes any port it
 * opened itself. On success it clears undo history, marks the document synchronised and redraws
 * every view. AddLogic must supply the login and upload logics, and CheckSetLogic confirms both
 * before a run. Finish turns the outcome into the configured completed or failure message and the
 * continuation flag.
 */
using System.Collections.Generic;
using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
    /// <summary>
    /// Sub-function of the upload dialog: opens the port, logs in, reads all parameters
    /// (UploadSuperLogic, range 0), logs out and closes the port again, then refreshes the
    /// views and marks the document as synchronised with the drive.
    /// </summary>
    public class UploadSubFunctionImpl : ISubFunction, IFunction, IAddLogic, ILastError, IMemoryRelease, IConfirmingMessageCode2
    {
        protected readonly string SUBFUNC_FAIL = "SubFunctionFail";
        protected readonly string SUBFUNC_COMPLETED = "SubFunctionCompleted";
        protected readonly string SUBFUNC_CANCELLED = "SubFunctionCancelled";

        protected IDocument doc;
        protected IDataManager dataMan;
        protected IProtocolManager protocolMan;
        protected LoginLogoutLogic loginoutLgc;
        protected UploadSuperLogicImpl uplSpLgc;
        protected int lastError;
        protected int messageSubject;
        protected bool isAllowedToDoNextStep = true;
        protected Dictionary<string, int> confirmingMessageCodeTable = new Dictionary<string, int>();

        public UploadSubFunctionImpl(IDocument doc, IDataManager dataMan, IProtocolManager protocolMan)
        {
            this.doc = doc;
            this.dataMan = dataMan;
            this.protocolMan = protocolMan;
            // Seeded with 0 so every lookup below succeeds even when no message code was
            // configured.
            confirmingMessageCodeTable.Add(SUBFUNC_FAIL, 0);
            confirmingMessageCodeTable.Add(SUBFUNC_COMPLETED, 0);
            confirmingMessageCodeTable.Add(SUBFUNC_CANCELLED, 0);
        }

        public virtual bool DoSubFunction()
        {
            lastError = 0;
            messageSubject = 0;
            isAllowedToDoNextStep = true;

            // Records whether this run opened the port, so a port that was already open stays open
            // afterwards.
            bool opened = false;
            if (!protocolMan.IsOpen)
            {
                if (!protocolMan.OpenPort(protocolMan.GetAxis()))
                {
                    // A port that will not open ends the run at once: no login or logout is
                    // attempted.
                    lastError = ((ILastError)protocolMan).LastError;
                    return Finish(false);
                }
                opened = true;
            }
            // Error responses during login go to OnErrorResponse, which stores the response code
            // in lastError.
            bool ret = loginoutLgc.Login(new CommandRequestResponseHandler(OnErrorResponse));
            if (!ret)
            {
                lastError = loginoutLgc.LastError;
            }
            else
            {
                // The upload runs only after a successful login.
                ret = uplSpLgc.UploadSuperLogicCore(0);
                if (!ret)
                {
                    lastError = uplSpLgc.LastError;
                }
            }
            // Logout runs after success or failure of either step and receives the current error
            // code, which is 0 on success.
            loginoutLgc.Logout(lastError);
            if (opened)
            {
                protocolMan.ClosePort();
            }
            // Cancellation is reported with the cancelled message and returns without Finish, so
            // the failure message is not used. The port is already closed at this point.
            if (!ret && uplSpLgc.Result == System.Windows.Forms.DialogResult.Cancel)
            {
                messageSubject = confirmingMessageCodeTable[SUBFUNC_CANCELLED];
                isAllowedToDoNextStep = false;
                return false;
            }
            if (ret)
            {
                // Undo/redo history is cleared before the document is marked synchronised, so
                // uploaded values cannot be undone into older ones.
                dataMan.ClearUndoRedoBuffer();
                doc.IsSynchro = true;
                CommuFunctionUtil util = new CommuFunctionUtil(doc);
                // A failed view refresh turns the result into a failure, although the document
                // stays marked synchronised.
                if (!util.UpdateAllView())
                {
                    lastError = util.LastError;
                    ret = false;
                }
            }
            return Finish(ret);
        }

        protected virtual bool Finish(bool ret)
        {
            // Example: ret = false picks the configured SubFunctionFail code and blocks the next
            // step.
            messageSubject = confirmingMessageCodeTable[ret ? SUBFUNC_COMPLETED : SUBFUNC_FAIL];
            isAllowedToDoNextStep = ret;
            return ret;
        }

        public virtual void OnErrorResponse(int result)
        {
            // Overwrites any earlier error code; the later error from the login logic replaces it
            // when login fails.
            lastError = result;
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
            if (key == "LoginLogoutLogic" && o is LoginLogoutLogic)
            {
                loginoutLgc = (LoginLogoutLogic)o;
                return true;
            }
            if (key == "UploadSuperLogic" && o is UploadSuperLogicImpl)
            {
                uplSpLgc = (UploadSuperLogicImpl)o;
                return true;
            }
            SetLastError(800);
            return false;
        }

        public virtual bool CheckSetLogic()
        {
            lastError = 0;
            if (loginoutLgc == null || uplSpLgc == null)
            {
                SetLastError(805);
                return false;
            }
            return true;
        }

        public virtual bool AddConfirmingMessageCode(string messageKey, int messageCode)
        {
            lastError = 0;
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
            // Two fixed shifted values are added to the local code, so 805 is never stored as the
            // raw number.
            lastError = errorCode + (24 << 24) + (906 << 16);
        }
    }
}
