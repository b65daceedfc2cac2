/*
 * Writes a command through the protocol manager. "V1" writes go to the base CmdWriteLogic2. Every
 * other version stores the parsed value in the command's single AddressItem and then calls
 * protMan.Write.
 */
using System;
using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
    /// <summary>
    /// 指令書き込みロジッククラスです。（プロトコルリビジョン２．０）
    /// </summary>
    public class CmdWriteLogic2V2 : CmdWriteLogic2, ICommandKeyName, ILastError
    {
        /// <summary>
        /// The command key starts empty and is filled in later through SetCommandKeyName.
        /// </summary>
        public CmdWriteLogic2V2(IProtocolManager protMan) : base(protMan, "") { }
        public bool SetCommandKeyName(string name)
        {
            cmdKey = name;
            return true;
        }
        public override bool WriteCmd(string setData)
        {
            if (((ProtocolManager2Impl)protMan).ProtocolVersion == "V1") { return base.WriteCmd(setData); }

            int ret;

            lastError = 0;

            // An empty setData skips the update, so the Data already held in the AddressItem is
            // written unchanged.
            if (setData != "")
            {
                CommandData2 cmdData2 = ((ProtocolManager2Impl)protMan).GetCommandData2(cmdKey);
                if (cmdData2 == null)
                {
                    SetLastError(5745);
                    return false;
                }
                System.Collections.ArrayList list = cmdData2.GetMapAddressKeyArray();
                if ((list == null) || (list.Count != 1))
                {
                    SetLastError(5745);
                    return false;
                }
                AddressItem addressItem = ((ProtocolManager2Impl)protMan).GetAddressItem((string)list[0]);
                if (addressItem == null)
                {
                    SetLastError(5745);
                    return false;
                }
                // Int32.Parse is not guarded, so text that is not a number, or is out of range,
                // throws to the caller.
                int setValue = Int32.Parse(setData);
                PacketFormatterBaseImpl bp = cmdData2.PacketFormatter;
                if (bp is SingleWritePacketFormatterImpl)
                {
                    // A negative DefaultData on a single-write formatter negates the value, so
                    // setData "5" is stored as -5.
                    if (((SingleWritePacketFormatterImpl)bp).DefaultData < 0)
                    {
                        setValue = 0 - setValue;
                    }
                }
                addressItem.Data = setValue;
            }
            ret = protMan.Write(cmdKey);
            if (ret != 0)
            {
                // Codes returned by protMan.Write are kept as they are, without this class's
                // offset.
                lastError = ret;
                return false;
            }
            return true;
        }
        private int GetLastError(int errorCode) { return errorCode + 0x19950000; }
        private void SetLastError(int errorCode) { lastError =  GetLastError(errorCode); }
    }
}
