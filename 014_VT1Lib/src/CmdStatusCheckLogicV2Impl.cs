using System.Collections;
using System.Threading;
using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
    /// <summary>
    /// Reads a status command (commandkey) of a V2 driver: the status is OK when its first mapped
    /// address reads 0. IsStatusWaitOk reads it again (up to maxtrycount times, the view updated
    /// between tries) until it is OK.
    /// </summary>
    public class CmdStatusCheckLogicV2Impl : IStatusCheckLogic, ICommandKeyName, ILastError
    {
        /// <summary>
        /// Pause between two reads while waiting (ms).
        /// </summary>
        protected const int WAIT_INTERVAL = 100;

        protected ProtocolManager2Impl protMan;
        protected IViewManager viewMan;
        protected string cmdKey = "";
        protected int maxTryCount = 1;
        protected int lastError = 0;

        public CmdStatusCheckLogicV2Impl(ProtocolManager2Impl protMan, IViewManager viewMan)
        {
            this.protMan = protMan;
            this.viewMan = viewMan;
        }

        public void SetMaxTryCount(int count)
        {
            maxTryCount = count;
        }

        public bool SetCommandKeyName(string name)
        {
            cmdKey = name;
            return true;
        }

        public bool IsStatusOk
        {
            get
            {
                int status;
                return ReadStatus(out status) && status == 0;
            }
        }

        public bool IsStatusWaitOk
        {
            get
            {
                for (int i = 0; i < maxTryCount; i++)
                {
                    int status;
                    if (!ReadStatus(out status))
                    {
                        return false;
                    }
                    if (status == 0)
                    {
                        return true;
                    }
                    viewMan.UpdateView();
                    Thread.Sleep(WAIT_INTERVAL);
                }
                return false;
            }
        }

        private bool ReadStatus(out int status)
        {
            status = 0;
            lastError = protMan.Write(cmdKey);
            if (lastError != 0)
            {
                return false;
            }
            ArrayList mapKeys = protMan.GetCommandData2(cmdKey).GetMapAddressKeyArray();
            status = protMan.GetAddressItem((string)mapKeys[0]).Data;
            return true;
        }

        public int LastError
        {
            get { return lastError; }
        }
    }
}
