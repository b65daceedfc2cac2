/*
 * Extends the pipe-list login with protocol version negotiation. When no login key is remembered,
 * each version name is set on the protocol manager in priority order and the fixed LOGIN command
 * is tried until one succeeds. The winning version stays set on the protocol manager and is copied
 * to an optional VersionControl before the NOP keep-alive starts. Logout forgets the remembered
 * key after a nonzero errNo, drops queued send data, and sends CUTOFF unless the port itself
 * reported the error.
 */
using System.Collections;

using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// LoginLogoutLogic3の概要の説明です。
    /// </summary>
    public class LoginLogoutLogic3 : LoginLogoutLogic2
    {
        /// <summary>
        /// Version names in the order Login tries them; duplicates are kept.
        /// </summary>
        protected ArrayList protocolPriorityList = new ArrayList();
        protected VersionControl versionControl;

        public LoginLogoutLogic3(IProtocolManager protMan) : base(protMan)
        {
        }

        public virtual bool AddPriorityList(string item)
        {
            try
            {
                protocolPriorityList.Add(item);
                return true;
            }
            catch
            {
                SetLastError(290);
                return false;
            }
        }

        public virtual bool SetVersionControl(VersionControl versionControl)
        {
            if (versionControl == null)
            {
                SetLastError(290);
                return false;
            }
            this.versionControl = versionControl;
            return true;
        }

        public override bool Login(CommandRequestResponseHandler ch)
        {
            this.ch = ch;

            lastError = 0;
            if (protMan.LatestLoginCommandKey != "")
            {
                lastError = protMan.WriteSP(protMan.LatestLoginCommandKey);
            }
            else
            {
                for (int i = 0; i < this.protocolPriorityList.Count; i++)
                {
                    string versionName = (string)this.protocolPriorityList[i];
                    ((IProtocolVersion)protMan).ProtocolVersion = versionName;
                    lastError = protMan.WriteSP(LOGIN);
                    if (lastError == 0)
                    {
                        // Only LOGIN is ever stored here, so a later Login rewrites LOGIN with
                        // whatever version protMan currently holds.
                        protMan.LatestLoginCommandKey = LOGIN;
                        break;
                    }
                }
            }
            if (lastError != 0)
            {
                protMan.LatestLoginCommandKey = "";
                return false;
            }

            if (versionControl != null)
            {
                versionControl.ProtocolVersion = ((IProtocolVersion)protMan).ProtocolVersion;
            }
            string[] nop = new string[1] { NOP };
            CommandRequestResponseHandler crrHandler =
                new CommandRequestResponseHandler(OnLoginKeepResponse);
            sendDataIdItem = protMan.LoginKeep(nop, crrHandler);
            if (sendDataIdItem == null)
            {
                lastError = protMan.LastError;
                return false;
            }
            return true;
        }

        public override bool Logout(int errNo)
        {
            lastError = 0;
            if (errNo != 0)
            {
                // Forgetting the key on any nonzero errNo makes the next Login negotiate the
                // version again.
                protMan.LatestLoginCommandKey = "";
            }
            protMan.ClearSendData();
            // If the port reported errNo, no CUTOFF is sent and the logout counts as successful.
            if (protMan.CheckPortError(errNo))
            {
                return true;
            }
            lastError = protMan.Write(CUTOFF);
            if (lastError != 0)
            {
                return false;
            }
            return true;
        }

        private int GetLastError(int errorCode)
        {
            int LastError = errorCode;

            // Unlike the sibling classes there is no third field: 290 becomes 0x19A00000 + 0x122 =
            // 0x19A00122.
            LastError += (((6) << 26) | ((26) << 20));
            return LastError;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
            return;
        }

    }
}
