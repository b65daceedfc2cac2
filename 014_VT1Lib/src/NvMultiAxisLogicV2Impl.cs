using System.Collections;
using System.Collections.Generic;
using System.Threading;
using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
    /// <summary>
    /// Backup and restore of the driver's NV memory on several axes (V2). The nvcmd elements give,
    /// per command type (AccessKey, WriteKey, Backup, Restore), one command key per axis. For each
    /// selected axis the keys are stored in its AccessKey / WriteKey commands and the commands are
    /// sent with the backup (or restore) command as one NV write.
    /// </summary>
    public class NvMultiAxisLogicV2Impl : IAddLogic, ILastError
    {
        protected const string ACCESSKEY = "AccessKey";
        protected const string WRITEKEY = "WriteKey";
        protected const string BACKUP = "Backup";
        protected const string RESTORE = "Restore";

        protected IProtocolManager protMan;
        protected int lastError = 0;
        protected Dictionary<string, List<string>> commandKeyTable = new Dictionary<string, List<string>>();
        protected ManualResetEvent manualEvent = new ManualResetEvent(false);
        protected int resCount;
        protected int sendCount;

        public NvMultiAxisLogicV2Impl(IProtocolManager protMan)
        {
            this.protMan = protMan;
        }

        /// <summary>
        /// Command keys (one per axis, in axis order) of a command type; a type given again
        /// replaces the earlier keys.
        /// </summary>
        public bool SetCommandKeyName(string type, List<string> cmdKeys)
        {
            commandKeyTable[type] = cmdKeys;
            return true;
        }

        /// <summary>
        /// This logic takes no further logics.
        /// </summary>
        public bool AddLogic(string key, object o)
        {
            SetLastError(800);
            return false;
        }

        /// <summary>
        /// The access key commands are needed by both backup and restore.
        /// </summary>
        public bool CheckSetLogic()
        {
            if (!commandKeyTable.ContainsKey(ACCESSKEY))
            {
                SetLastError(800);
                return false;
            }
            return true;
        }

        public virtual bool Backup(string accessKey, string writeKey, List<bool> axes)
        {
            return Transfer(BACKUP, axes, accessKey, writeKey);
        }

        public virtual bool Restore(string accessKey, List<bool> axes)
        {
            return Transfer(RESTORE, axes, accessKey, null);
        }
        /// <summary>Releases the operator-panel lock of the axes (nvcmd type "HMICancel").</summary>
        public virtual bool HMICancel(string accessKey, List<bool> axes)
        {
            return Transfer("HMICancel", axes, accessKey, null);
        }
        /// <summary>Initializes the parameters in NV of the axes (nvcmd type "Initialize").</summary>
        public virtual bool Initialize(List<bool> axes)
        {
            return Transfer("Initialize", axes, "", null);
        }

        /// <summary>
        /// For every selected axis: key values into AccessKey (and WriteKey; HMICancel takes the access
        /// key too), then one NV write of those commands and the command of the given type. Stops at
        /// the first failure.
        /// </summary>
        protected bool Transfer(string type, List<bool> axes, string accessKey, string writeKey)
        {
            lastError = 0;
            int access;
            int write = 0;
            if (!ParseKey(accessKey, out access) || (writeKey != null && !ParseKey(writeKey, out write)))
            {
                return false;
            }
            if (!commandKeyTable.ContainsKey(type) || (writeKey != null && !commandKeyTable.ContainsKey(WRITEKEY)))
            {
                SetLastError(800);
                return false;
            }
            for (int axis = 0; axis < axes.Count; axis++)
            {
                if (!axes[axis])
                {
                    continue;
                }
                List<string> keys = new List<string>();
                keys.Add(commandKeyTable[ACCESSKEY][axis]);
                SetCommandValue(keys[0], access);
                if (writeKey != null)
                {
                    keys.Add(commandKeyTable[WRITEKEY][axis]);
                    SetCommandValue(keys[1], write);
                }
                keys.Add(commandKeyTable[type][axis]);
                if (type == "HMICancel")
                {
                    SetCommandValue(keys[keys.Count - 1], access);
                }
                if (!NvWrite(keys.ToArray()))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// A key is decimal digits; empty means 0.
        /// </summary>
        private bool ParseKey(string key, out int value)
        {
            value = 0;
            if (key.Equals(""))
            {
                return true;
            }
            foreach (char c in key)
            {
                if (c < '0' || '9' < c)
                {
                    SetLastError(5655);
                    return false;
                }
            }
            if (!int.TryParse(key, out value))
            {
                SetLastError(5656);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Puts a value in the first address a command maps.
        /// </summary>
        private void SetCommandValue(string cmdKey, int value)
        {
            ProtocolManager2Impl protMan2 = (ProtocolManager2Impl)protMan;
            ArrayList mapKeys = protMan2.GetCommandData2(cmdKey).GetMapAddressKeyArray();
            protMan2.GetAddressItem((string)mapKeys[0]).Data = value;
        }

        private bool NvWrite(string[] cmdKeys)
        {
            resCount = 0;
            sendCount = cmdKeys.Length;
            manualEvent.Reset();
            SendDataIdItem id = protMan.NVWriteMulti(cmdKeys, new CommandRequestResponseHandler(OnNvWriteResponse));
            if (id == null)
            {
                lastError = ((ILastError)protMan).LastError;
                return false;
            }
            manualEvent.WaitOne();
            protMan.DeleteSendData(id);
            return lastError == 0;
        }

        protected void OnNvWriteResponse(int result)
        {
            if (result != 0)
            {
                lastError = result;
                manualEvent.Set();
                return;
            }
            resCount++;
            if (resCount >= sendCount)
            {
                manualEvent.Set();
            }
        }

        public int LastError
        {
            get { return lastError; }
        }

        private int GetLastError(int errorCode)
        {
            return errorCode + 0x18000000 + (117 << 16);
        }
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
