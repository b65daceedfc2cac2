/*
 * Extends a multi-command read so that, under protocol V2, a successful read is followed by
 * assigning one named address item's Data to another named item. SetCopyCommand must run first to
 * choose the source and target names, and ReadData looks them up through the protocol manager. Any
 * other protocol version only performs the base read.
 */
using System;
using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
    public class CmdReadMultiLogicForIoTestImpl : CmdReadMultiLogic
    {
        protected string fromCommand1 = "";
        protected string fromCommand2 = "";
        protected string toCommand = "";
        public CmdReadMultiLogicForIoTestImpl(IProtocolManager protMan) : base(protMan)
        {
        }
        /// <summary>
        /// fromCommand1 and toCommand are required: if either is empty the call fails with
        /// FILE_EDIT_FILE_ATTRIBUTE and the earlier names stay in place. An empty fromCommand2 is
        /// accepted and turns off the second transfer in ReadData.
        /// </summary>
        public virtual bool SetCopyCommand(string fromCommand1, string fromCommand2, string toCommand)
        {
            if (fromCommand1.Equals("") || toCommand.Equals(""))
            {
                SetLastError((int)VT1Errno.FILE_EDIT_FILE_ATTRIBUTE);
                return false;
            }
            this.fromCommand1 = fromCommand1;
            this.fromCommand2 = fromCommand2;
            this.toCommand = toCommand;
            return true;
        }
        public override bool ReadData()
        {
            bool ret = base.ReadData();
            if (!ret)
            {
                return ret;
            }
            // The assignment runs only after the base read has succeeded, so the target receives
            // values from this read.
            if (protocolVersion == "V2")
            {
                AddressItem fromItem1 = ((ProtocolManager2Impl)protMan).GetAddressItem(fromCommand1);
                AddressItem toItem = ((ProtocolManager2Impl)protMan).GetAddressItem(toCommand);
                toItem.Data = fromItem1.Data;
                if (!fromCommand2.Equals(""))
                {
                    AddressItem fromItem2 = ((ProtocolManager2Impl)protMan).GetAddressItem(fromCommand2);
                    toItem.Data23 = fromItem2.Data01;
                }
            }
            return true;
        }
        private int GetLastError(int errorCode) { return errorCode + 0x18000000 + (int)VTLibCategory.CMD_READ_MULTI_LOGIC_FOR_IO_TEST_IMPL; }
        private void SetLastError(int errorCode) { lastError = GetLastError(errorCode); } 

    }
}
