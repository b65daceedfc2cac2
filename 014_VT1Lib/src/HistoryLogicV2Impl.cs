using System.Collections;
using System.Threading;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// Alarm/warning history of a V2 driver: reads the present code (CodeRead), reads the history
    /// (the HistoryUpdate keys, '|'-separated, in one WriteMulti) and clears it (HistoryClear).
    /// commandkey2 elements map a role name to the command key(s) of the active protocol version;
    /// without one the role name is the command key.
    /// </summary>
    public class HistoryLogicV2Impl : ICodeLogic, IProtocolVersion, ICommandKeyName2, ILastError
    {
        protected const string CODEREAD = "CodeRead";
        protected const string HISTORYUPDATE = "HistoryUpdate";
        protected const string HISTORYCLEAR = "HistoryClear";

        protected IProtocolManager protMan;
        protected int lastError = 0;
        protected string protocolVersion = "";
        protected Hashtable commandKeyNameTable = new Hashtable();
        protected Hashtable commandVersionTable = new Hashtable();
        protected string[] historyUpdateCmdKey;
        protected int resCount;
        protected ManualResetEvent manualEvent = new ManualResetEvent(false);

        public HistoryLogicV2Impl(IProtocolManager protMan)
        {
            this.protMan = protMan;
            commandKeyNameTable.Add(CODEREAD, CODEREAD);
            commandKeyNameTable.Add(HISTORYUPDATE, HISTORYUPDATE);
            commandKeyNameTable.Add(HISTORYCLEAR, HISTORYCLEAR);
        }

        /// <summary>
        /// Starts (or returns to) the key table of a protocol version; it begins as a copy of the
        /// current table.
        /// </summary>
        public virtual bool AddCommandVersionTable(string version)
        {
            if (!commandVersionTable.ContainsKey(version))
            {
                commandVersionTable.Add(version, new Hashtable(commandKeyNameTable));
            }
            commandKeyNameTable = (Hashtable)commandVersionTable[version];
            return true;
        }

        public virtual string ProtocolVersion
        {
            get { return protocolVersion; }
            set
            {
                protocolVersion = value;
                if (commandVersionTable.ContainsKey(value))
                {
                    commandKeyNameTable = (Hashtable)commandVersionTable[value];
                }
            }
        }

        public bool SetCommandKeyName(string name, string addrMapKey)
        {
            commandKeyNameTable[name] = addrMapKey;
            return true;
        }

        public virtual bool ReadCode()
        {
            return CommandWrite((string)commandKeyNameTable[CODEREAD]);
        }

        public virtual bool ResetHistory()
        {
            return CommandWrite((string)commandKeyNameTable[HISTORYCLEAR]);
        }

        public virtual bool ReadHistory()
        {
            lastError = 0;
            historyUpdateCmdKey = ((string)commandKeyNameTable[HISTORYUPDATE]).Split('|');
            resCount = 0;
            manualEvent.Reset();
            SendDataIdItem id = protMan.WriteMulti(historyUpdateCmdKey, new CommandRequestResponseHandler(OnHistoryResponse));
            if (id == null)
            {
                lastError = ((ILastError)protMan).LastError;
                return false;
            }
            manualEvent.WaitOne();
            protMan.DeleteSendData(id);
            return lastError == 0;
        }

        protected bool CommandWrite(string cmdKey)
        {
            lastError = protMan.Write(cmdKey);
            return lastError == 0;
        }

        /// <summary>
        /// One answer per history key; the first error or the last answer releases ReadHistory.
        /// </summary>
        public void OnHistoryResponse(int result)
        {
            if (result != 0)
            {
                lastError = result;
                manualEvent.Set();
                return;
            }
            resCount++;
            if (resCount >= historyUpdateCmdKey.Length)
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
