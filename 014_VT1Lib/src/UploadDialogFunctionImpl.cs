/*
 * Performs an upload driven by a dialog. It puts the status bar online, confirms unsaved changes,
 * then opens the port, logs in, checks the system and writes a command before showing the dialog.
 * It then runs the handler that processTable maps to the dialog's result. When login or a system
 * check fails after the port has opened, the registered NoClientUploadSubFunction runs as a
 * fallback; if that fallback succeeds, its message is shown and DoFunction returns true. Any other
 * failure to communicate asks the user whether to continue, and declining cancels. CheckSetSubFunc
 * requires the fallback to have been registered through AddSubFunc.
 */
using System;
using System.Windows.Forms;

using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
    public class UploadDialogFunctionImpl : CommunicationDialogFunctionImpl
    {
        /// <summary>
        /// Looked up from the document on the first DoFunction call and reused after that.
        /// </summary>
        protected ClientWindowManager clientWindowMan;
        protected ISubFunction noClientUploadSubFunction;

        protected IDocument doc;

        /// <summary>
        /// The key under which the offline fallback sub-function must be registered.
        /// </summary>
        protected readonly string NOCLIENTUPLOADSUBFUNC = "NoClientUploadSubFunction";

        public UploadDialogFunctionImpl(IDocument doc)
        {
            this.doc = doc;
        }

        #region CommunicationDialogFunctionImpl メンバー

        public override bool DoFunction()
        {
            lastError = 0;

            int nOnlineCheckMessageCode;
            // Without a registered COMMUNICATION_ACTIVE entry, message code 0 is passed to
            // SetOnline.
            if (!confirmingMessageCodeTable.TryGetValue(COMMUNICATION_ACTIVE, out nOnlineCheckMessageCode))
                nOnlineCheckMessageCode = 0;

            //画面反映中

            bool result = statusBarMan.SetOnline(statusBarTxt, nOnlineCheckMessageCode);

            // If the status bar cannot go online, it is reset to offline and an abort message is
            // shown, and no connection is attempted.
            if (!result)
            {
                lastError = statusBarMan.LastError;

                statusBarMan.SetOffline();

                ShowFunctionMessage(FUNCTION_ABORT, lastError, MessageBoxButtons.OK);
                return false;
            }

            // The lookup repeats only while the field is still null.
            clientWindowMan = clientWindowMan ?? doc.GetProperty("ClientWindowManager") as ClientWindowManager;

            if (clientWindowMan == null)
            {
                SetLastError(393); // error:ウィンドウマネージャは登録されていません。
                ShowFunctionMessage(FUNCTION_ABORT, lastError, MessageBoxButtons.OK);
                return false;
            }

            //変更確認
            if (!clientWindowMan.CheckSave())
            {
                // A declined save shows the cancel message but returns true, so DoFunction does
                // not report it as a failure.
                lastError = clientWindowMan.LastError;

                statusBarMan.SetOffline();

                ShowFunctionMessage(FUNCTION_CANCEL, lastError, MessageBoxButtons.OK);
                return true;
            }

            // If the port is already open, it is not opened again: error 5800 counts as a failed
            // connection.
            if (portLogic.IsOpen)
            {
                lastError = 5800; //com handle already opened
                result = false;
            }
            else
            {
                //通信確立
                result = portLogic.Open();

                if (!result)
                {
                    lastError = portLogic.LastError;

                    portLogic.Close();
                }
                else
                {

                    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                    // The callback stores the login result code in lastError, and the Logout calls
                    // below receive that value.
                    result = loginLogoutLogic.Login(
                        delegate(int r)
                        {
                            lastError = r;
                        }
                    );
                    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;


                    if (!result)
                    {
                        System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                        loginLogoutLogic.Logout(lastError);
                        System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;

                        portLogic.Close();

                        statusBarMan.SetOffline();

                        // If the fallback fails, result stays false and control falls through to
                        // the no-communication question below.
                        bool er = noClientUploadSubFunction.DoSubFunction();
                        if (er)
                        {
                            ShowFunctionMessage(noClientUploadSubFunction.MessageSubject, ((ILastError)noClientUploadSubFunction).LastError, MessageBoxButtons.OK);
                            return er;
                        }
                    }
                    else
                    {
                        bool r1 = true;
                        bool r2 = true;
                        bool r4 = true;
                        // Only the V2 checker provides the third flag; otherwise r4 stays true and
                        // only r1 and r2 decide.
                        if (chkSysLogic is CheckSystemLogic2V2Impl)
                        {
                            result = ((CheckSystemLogic2V2Impl)chkSysLogic).CheckSystem(out r1, out r2, out r4);
                        }
                        else
                        {
                            result = chkSysLogic.CheckSystem(out r1, out r2);
                        }
                        if (!result)
                        {
                            loginLogoutLogic.Logout(lastError);

                            portLogic.Close();

                            statusBarMan.SetOffline();

                            bool er = noClientUploadSubFunction.DoSubFunction();
                            if (er)
                            {
                                ShowFunctionMessage(noClientUploadSubFunction.MessageSubject, ((ILastError)noClientUploadSubFunction).LastError, MessageBoxButtons.OK);
                                return er;
                            }
                        }
                        else
                        {
                            // lastError takes the code of the first false flag in the order r1,
                            // r2, r4; for example, r1 true with r2 and r4 both false gives 5649.
                            bool r = r1 & r4 & r2;

                            if (!r1)
                            {
                                lastError = 5648; // error:画面番号が異なります。
                            }
                            else if (!r2)
                            {
                                lastError = 5649;
                            }
                            else if (!r4)
                            {
                                lastError = 5657;
                            }

                            if (!r)
                            {
                                loginLogoutLogic.Logout(lastError);

                                portLogic.Close();

                                statusBarMan.SetOffline();

                                bool er = noClientUploadSubFunction.DoSubFunction();
                                if (er)
                                {
                                    ShowFunctionMessage(noClientUploadSubFunction.MessageSubject, ((ILastError)noClientUploadSubFunction).LastError, MessageBoxButtons.OK);
                                    return er;
                                }
                            }
                            else
                            {
                                // The command is written only after the port is open, the login
                                // has succeeded and all system flags are true.
                                result = cmdWriteLogic.WriteCmd();

                                if (!result)
                                {
                                    lastError = cmdWriteLogic.LastError;

                                    loginLogoutLogic.Logout(lastError);

                                    portLogic.Close();

                                    statusBarMan.SetOffline();
                                }
                                else
                                {
                                    // After a successful write the status bar stays online until
                                    // the dialog handler has finished.
                                    loginLogoutLogic.Logout(lastError);

                                    portLogic.Close();
                                }
                            }
                        }
                    }
                }
            }            //画面反映成否ダイアログ

            bool isProceed = true;

            if (!result)
            {
                int messageNoCommunication;
                // Without a registered warning code, message code 0 is used for the question.
                if (!confirmingMessageCodeTable.ContainsKey(NOCOMMUNICATION_WARNING))
                {
                    messageNoCommunication = 0;
                }
                else
                {
                    messageNoCommunication = confirmingMessageCodeTable[NOCOMMUNICATION_WARNING];
                }

                // Any answer other than Yes cancels the upload.
                if (errorMessageMan.SetError(messageNoCommunication, MessageBoxButtons.YesNo) != DialogResult.Yes)
                {
                    isProceed = false;
                }
            }

            if (!isProceed)
            {
                statusBarMan.SetOffline();

                ShowFunctionMessage(FUNCTION_CANCEL, 0, MessageBoxButtons.OK);

                return false;
            }

            // The dialog is shown either after successful communication or after the user agreed
            // to continue without it.
            DialogResult dRslt = dialogMan.ShowDialog();

            Func<bool> proc;
            // A dialog result that has no handler records 2563 and ends offline.
            if (!processTable.TryGetValue(dRslt, out proc))
            {
                SetLastError(2563); // error:ダイアログの戻り値がDialogResultの何れでもありません。
                statusBarMan.SetOffline();
                return false;
            }
            // The handler's return value becomes the result of DoFunction, and the status bar goes
            // offline whatever that result is.
            result = proc();

            statusBarMan.SetOffline();

            return result;
        }

        public override bool AddSubFunc(string key, ISubFunction subFunc)
        {
            lastError = 0;

            // The fallback is kept in a field for the direct calls in DoFunction and is still
            // passed on to the base registration.
            if (key.Equals(NOCLIENTUPLOADSUBFUNC))
            {
                noClientUploadSubFunction = subFunc;
            }
            return base.AddSubFunc(key, subFunc);
        }

        public override bool CheckSetSubFunc()
        {
            lastError = 0;

                    // A missing offline upload sub-function records error 808 and the check
                    // fails; otherwise the result comes from the base check.
                    if (!this.keyToSubFunctionTable.ContainsKey(NOCLIENTUPLOADSUBFUNC))
            {
                SetLastError(808);
                return false;
            }
           
            return base.CheckSetSubFunc();
        }
        #endregion



        #region LastError関連
        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }

        private int GetLastError(int errorCode)
        {
            // For example, 808 becomes 808 + 402653184 + 59768832 = 462422824.
            return (errorCode + 402653184 + 59768832);
        }
        #endregion

    }
}
