/*
 * Holds a NetworkAddressManager and forwards address lookups by series name to it. Each lookup has
 * a fallback for when no manager has been set: null for the name list, 0xffff for read and write
 * addresses, and an empty string for option data. SetNetAddressManager can be called at any time
 * and replaces the manager; passing null sends lookups back to these fallbacks.
 */
using MEXE02CommonLib;
using System.Collections.Generic;

namespace VT1Lib {
    public class InputSupportDataManager : BasicDataManager {

        protected NetworkAddressManager netAddressManager;

        /// <summary>
        /// Both fields start at 0xffff, the same value GetWriteAddress and GetReadAddress return
        /// when no manager is set.
        /// </summary>
        protected int setWriteAddress = 0xffff;
        protected int setReadAddress = 0xffff;

        public InputSupportDataManager(IDocument doc) : base(doc) {
            this.doc = doc;
        }

        public bool SetNetAddressManager(NetworkAddressManager netAddressManager) {
            this.netAddressManager = netAddressManager;
            return true;
        }


        virtual public System.Collections.Generic.List<string> GetAddressNameListViewItem(string seriesName, string group) {
            if (netAddressManager == null) {
                return null;
            }
            return netAddressManager.GetAddressNameList(seriesName, group);
        }

        virtual public int GetWriteAddress(string seriesName, string name)
        {
            if (netAddressManager == null) {
                return 0xffff;
            }
            return netAddressManager.GetWriteAddressFromName(seriesName, name);
        }

        virtual public int GetReadAddress(string seriesName, string name) {
            if (netAddressManager == null) {
                return 0xffff;
            }
            return netAddressManager.GetReadAddressFromName(seriesName, name);
        }

        /// <summary>
        /// optionKey defaults to indef when omitted and is passed through unchanged.
        /// </summary>
        virtual public string GetOptionDataFromAddressName(string seriesName, string addressNameStr, string optionKey = "indef")
        {
            if (netAddressManager == null) {
                return "";
            }
            return netAddressManager.CreateAddressMemolize(seriesName, addressNameStr, optionKey);
        }

        private int GetLastError(int errorCode) {
            return errorCode + 402653184 + 49020928;
        }

        private void SetLastError(int errorCode) {
            lastError = GetLastError(errorCode);
        }
    }
}
