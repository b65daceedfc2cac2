using System.Collections.Generic;
using System.Linq;
using System.Threading;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// Writes several commands in one batch, in the order given by the cmdkeyorder elements
    /// (index → command key), and waits for all answers.
    /// </summary>
    public class CmdWriteMultiLogicImpl : IAddLogic, ILastError
    {
        protected IProtocolManager protocolMan;
        protected int lastError = 0;
        protected SendDataIdItem sendDataIdItem;

        /// <summary>
        /// index → command key.
        /// </summary>
        protected Dictionary<int, string> cmdkeyTable = new Dictionary<int, string>();

        private int resCount;
        private int sendCount;
        private ManualResetEvent writeEvent = new ManualResetEvent(false);

        public CmdWriteMultiLogicImpl(IProtocolManager protocolMan)
        {
            this.protocolMan = protocolMan;
        }

        public bool AddCommandKey(int index, string key)
        {
            if (cmdkeyTable.ContainsKey(index))
            {
                SetLastError(302);
                return false;
            }
            cmdkeyTable.Add(index, key);
            return true;
        }

        /// <summary>
        /// This logic takes no further logics.
        /// </summary>
        public virtual bool AddLogic(string key, object o)
        {
            SetLastError(800);
            return false;
        }

        public virtual bool CheckSetLogic()
        {
            if (cmdkeyTable.Count == 0)
            {
                SetLastError(800);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Writes the commands in index order; false with LastError at the first error answer.
        /// </summary>
        public virtual bool WriteCmd()
        {
            lastError = 0;
            string[] cmds = cmdkeyTable.OrderBy(p => p.Key).Select(p => p.Value).ToArray();
            resCount = 0;
            sendCount = cmds.Length;
            writeEvent.Reset();
            sendDataIdItem = protocolMan.WriteMulti(cmds, new CommandRequestResponseHandler(OnWriteMultiResponse));
            if (sendDataIdItem == null)
            {
                lastError = protocolMan.LastError;
                return false;
            }
            writeEvent.WaitOne();
            protocolMan.DeleteSendData(sendDataIdItem);
            return lastError == 0;
        }

        public virtual void OnWriteMultiResponse(int result)
        {
            if (result != 0)
            {
                lastError = result;
                writeEvent.Set();
                return;
            }
            resCount++;
            if (resCount >= sendCount)
            {
                writeEvent.Set();
            }
        }

        public int LastError
        {
            get { return lastError; }
        }

        private int GetLastError(int errorCode)
        {
            return errorCode + 0x18000000 + (121 << 16);
        }
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
