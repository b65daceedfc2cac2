using System.Collections;
using System.Threading;
using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
    /// <summary>
    /// Waits until the driver's NV memory has finished writing: polls the status command (given by
    /// a commandkey element) until NV busy turns on and then off again. If busy is not seen within
    /// three polls the write is taken as already finished.
    /// </summary>
    public class WaitNvBusyLogicV2Impl : IProtocolVersion, ICommandKeyName, ILastError
    {
        protected IProtocolManager protMan;
        protected int lastError = 0;
        protected string protocolVersion = "";
        protected string cmdKey = "";
        protected ManualResetEvent manualEvent = new ManualResetEvent(false);
        protected SendDataIdItem sendDataIdItem;
        protected int checkCount;
        protected int checkStatus;
        protected bool nvBusyFlg;

        public WaitNvBusyLogicV2Impl(IProtocolManager protMan)
        {
            this.protMan = protMan;
        }

        public virtual string ProtocolVersion
        {
            get { return protocolVersion; }
            set { protocolVersion = value; }
        }

        public bool SetCommandKeyName(string name)
        {
            cmdKey = name;
            return true;
        }

        /// <summary>
        /// Blocks until NV busy is over; false with LastError when the polling fails.
        /// </summary>
        public virtual bool WaitNvBusy()
        {
            lastError = 0;
            manualEvent.Reset();
            checkCount = 0;
            checkStatus = 1;
            nvBusyFlg = false;

            sendDataIdItem = protMan.NvPollingMulti(new string[] { cmdKey }, new CommandRequestResponseHandler(OnNvPolingMultiResponse));
            if (sendDataIdItem == null)
            {
                lastError = ((ILastError)protMan).LastError;
                return false;
            }
            manualEvent.WaitOne();
            protMan.DeleteSendData(sendDataIdItem);
            return lastError == 0;
        }

        protected virtual void OnNvPolingMultiResponse(int result)
        {
            if (result != 0)
            {
                lastError = result;
                manualEvent.Set();
                return;
            }
            // the first address mapped to the status command holds the busy flag
            ArrayList mapKeys = ((ProtocolManager2Impl)protMan).GetCommandData2(cmdKey).GetMapAddressKeyArray();
            int status = ((ProtocolManager2Impl)protMan).GetAddressItem((string)mapKeys[0]).Data;

            bool done = false;
            if (status == checkStatus)
            {
                if (nvBusyFlg)
                {
                    done = true;
                }
                else
                {
                    nvBusyFlg = true;
                    checkStatus = 0;
                }
            }
            else if (!nvBusyFlg && ++checkCount >= 3)
            {
                done = true;
            }
            if (done)
            {
                manualEvent.Set();
            }
        }

        public int LastError
        {
            get { return lastError; }
        }
    }
}
