using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// Logs in to the driver (LOGIN) and keeps the login alive (NOP sent on the login-keep queue);
    /// errors of the keep-alive go to the handler given to Login. Logout sends CUTOFF.
    /// </summary>
    public class LoginLogoutLogic : ILoginLogoutLogic, ILastError
    {
        /// <summary>
        /// Command keys of the login, keep-alive and logout commands.
        /// </summary>
        protected const string LOGIN = "LOGIN";
        protected const string NOP = "NOP";
        protected const string CUTOFF = "CUTOFF";

        protected IProtocolManager protMan;
        protected CommandRequestResponseHandler ch;
        protected SendDataIdItem sendDataIdItem;
        protected int lastError = 0;

        public LoginLogoutLogic(IProtocolManager protMan)
        {
            this.protMan = protMan;
        }

        public virtual bool Login(CommandRequestResponseHandler ch)
        {
            this.ch = ch;
            lastError = protMan.WriteSP(LOGIN);
            if (lastError != 0)
            {
                return false;
            }
            sendDataIdItem = protMan.LoginKeep(new string[] { NOP }, new CommandRequestResponseHandler(OnLoginKeepResponse));
            if (sendDataIdItem == null)
            {
                lastError = protMan.LastError;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Drops what is still queued and sends CUTOFF, unless errNo is a port error (then the
        /// line is gone and the logout counts as done).
        /// </summary>
        public virtual bool Logout(int errNo)
        {
            lastError = 0;
            protMan.ClearSendData();
            if (protMan.CheckPortError(errNo))
            {
                return true;
            }
            lastError = protMan.Write(CUTOFF);
            return lastError == 0;
        }

        /// <summary>
        /// Drops every queued command, the keep-alive included.
        /// </summary>
        public void ClearSendData()
        {
            protMan.ClearSendData();
            sendDataIdItem = null;
        }

        public void OnLoginKeepResponse(int result)
        {
            if (result != 0 && ch != null)
            {
                ch(result);
            }
        }

        public int LastError
        {
            get { return lastError; }
        }
    }
}
