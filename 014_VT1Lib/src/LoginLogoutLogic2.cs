/*
 * Logs in by trying pipe-separated login command keys through the protocol manager, then starts a
 * keep-alive with a single NOP command. A key that succeeded is remembered in
 * protMan.LatestLoginCommandKey and reused on later logins. A failed write clears that key, so the
 * next login walks the whole list again. LoginCommandList must be set before the first Login that
 * has no remembered key.
 */
using System;

using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// LoginLogoutLogic2の概要の説明です。
    /// </summary>
    public class LoginLogoutLogic2 : LoginLogoutLogic
    {
        /// <summary>
        /// Candidate login command keys, in the order Login tries them; filled by LoginCommandList.
        /// </summary>
        protected string[] loginArray;

        public LoginLogoutLogic2(IProtocolManager protMan) : base(protMan)
        {
        }

        public virtual string LoginCommandList
        {
            set
            {
                string lcl = value;

                // Split on '|': "A|B" gives {"A","B"}, and an empty segment as in "A||B" yields an
                // empty key.
                this.loginArray = lcl.Split('|');
            }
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
                for (int i = 0; i < this.loginArray.Length; i++)
                {
                    string lck = this.loginArray[i];
                    // The remembered key is empty on this branch, so this test only skips empty
                    // entries.
                    if (lck != protMan.LatestLoginCommandKey)
                    {
                        lastError = protMan.WriteSP(lck);
                        if (lastError == 0)
                        {
                            protMan.LatestLoginCommandKey = lck;
                            break;
                        }
                    }
                }
            }
            if (lastError != 0)
            {
                protMan.LatestLoginCommandKey = "";
                return false;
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

        private int GetLastError(int errorCode)
        {
            int LastError = errorCode;

            // The code stays in the low bits and a fixed prefix is added above it: 290 becomes
            // 0x19640000 + 0x122 = 0x19640122.
            LastError += (((6) << 26) | ((22) << 20) | (4 << 16));
            return LastError;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
            return;
        }

    }
}
