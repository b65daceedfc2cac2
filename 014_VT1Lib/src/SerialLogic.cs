using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
    /// <summary>
    /// Keeps the serial number of the driver's data in step with the document's: CheckSerial
    /// reads the driver's serial (SerialRead) and compares it with doc.Serial; UpdateSerial gives
    /// both a new serial after the data were transferred (SerialWrite); ClearSerial sets both to 0.
    /// </summary>
    public class SerialLogic : ILastError
    {
        protected const string SERIALREAD = "SerialRead";
        protected const string SERIALWRITE = "SerialWrite";

        protected IDocument doc;
        protected IProtocolManager protMan;
        protected bool isSynchroSerial = false;
        protected int lastError = 0;

        public SerialLogic(IDocument doc)
        {
            this.doc = doc;
            this.protMan = (IProtocolManager)doc.GetProperty("ProtocolManager");
        }

        /// <summary>
        /// True when the last CheckSerial found the driver's serial equal to the document's.
        /// </summary>
        public bool IsSynchroSerial
        {
            get { return isSynchroSerial; }
        }

        public bool CheckSerial()
        {
            lastError = protMan.Write(SERIALREAD);
            if (lastError != 0)
            {
                return false;
            }
            int serial = ReadValue(SERIALREAD);
            isSynchroSerial = serial != 0 && serial == doc.Serial;
            return true;
        }

        /// <summary>
        /// Writes a new serial (one past the document's, skipping 0) to the driver and the document.
        /// </summary>
        public bool UpdateSerial()
        {
            int serial = doc.Serial + 1;
            if (serial <= 0)
            {
                serial = 1;
            }
            if (!WriteSerial(serial))
            {
                return false;
            }
            doc.Serial = serial;
            isSynchroSerial = true;
            return true;
        }

        public bool ClearSerial()
        {
            if (!WriteSerial(0))
            {
                return false;
            }
            doc.ClearSerial();
            isSynchroSerial = false;
            return true;
        }

        private bool WriteSerial(int serial)
        {
            WriteValue(SERIALWRITE, serial);
            lastError = protMan.Write(SERIALWRITE);
            return lastError == 0;
        }

        /// <summary>
        /// The value a command answered: in its first mapped address (V2 commands), else in its
        /// answer data.
        /// </summary>
        private int ReadValue(string cmdKey)
        {
            AddressItem item = GetMappedAddress(cmdKey);
            return item != null ? item.Data : protMan.GetCommandData(cmdKey).ResData;
        }

        private void WriteValue(string cmdKey, int value)
        {
            AddressItem item = GetMappedAddress(cmdKey);
            if (item != null)
            {
                item.Data = value;
            }
            else
            {
                protMan.GetCommandData(cmdKey).CmdData = value;
            }
        }

        private AddressItem GetMappedAddress(string cmdKey)
        {
            ProtocolManager2Impl protMan2 = protMan as ProtocolManager2Impl;
            CommandData2 cmdData = protMan2 == null ? null : protMan2.GetCommandData2(cmdKey);
            if (cmdData == null || cmdData.GetMapAddressKeyArray().Count == 0)
            {
                return null;
            }
            return protMan2.GetAddressItem((string)cmdData.GetMapAddressKeyArray()[0]);
        }

        public int LastError
        {
            get { return lastError; }
        }
    }
}
