/*
 * Reads and writes command values as a whole value, a word, a byte or a bit, choosing the path
 * from the protocolVersion string. For "V1" each accessor defers to the base CmdDataManagerImpl.
 * For "V2" it resolves the command to an AddressItem through the ProtocolManager2Impl held in
 * protMan, then reads or changes that item's Data, and the setters then call WriteCmd(cmdKey).
 * Setters require the command to map to exactly one address key, while getters look the
 * AddressItem up by the command key itself. Failures go into lastError, each code offset by
 * 0x19BD0000; with any other version string the methods return their default and leave lastError
 * alone.
 */
using System;
using System.Text;
using System.Collections;
using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
    public class CmdDataManager2Impl : CmdDataManagerImpl, IProtocolVersion, ILastError
    {
        /// <summary>
        /// Compared with the exact strings "V1" and "V2". The initial empty value matches neither,
        /// so every accessor returns its default (false, -1 or 0) until a version is assigned, for
        /// example by ParseVersionControl in CmdDataManager2ParserImpl.
        /// </summary>
        protected string protocolVersion = "";

        public CmdDataManager2Impl(IDocument doc) : base(doc) { }
        public string ProtocolVersion
        {
            set { protocolVersion = value; }
            get { return protocolVersion; }
        }
        /// <summary>
        /// In V2 the command must map to exactly one address key. A missing command, zero or
        /// several keys, or a missing address item each record 5745 and return false. On success
        /// the whole 32-bit Data is replaced and then WriteCmd(cmdKey) runs, so the result is what
        /// WriteCmd reports; the new Data is not restored if that write fails.
        /// </summary>
        public override bool SetValue(string cmdKey, int val)
        {
            bool ret = false;
            if (protocolVersion == "V1")
            {
                ret = base.SetValue(cmdKey, val);
            }
            else if (protocolVersion == "V2")
            {
                // Cleared first so that an error left by an earlier call is not taken for this
                // call's error.
                lastError = 0;
                // The V2 path needs protMan to be a ProtocolManager2Impl; otherwise this cast
                // throws InvalidCastException, which is not caught here.
                CommandData2 cmdData2 = ((ProtocolManager2Impl)protMan).GetCommandData2(cmdKey);
                if (cmdData2 == null)
                {
                    SetLastError(5745);
                    return false;
                }
                ArrayList list = cmdData2.GetMapAddressKeyArray();
                if ((list == null) || (list.Count != 1))
                {
                    SetLastError(5745);
                    return false;
                }
                AddressItem addressItem = ((ProtocolManager2Impl)protMan).GetAddressItem((string)list[0]);
                if (addressItem == null)
                {
                    SetLastError(5745);
                }
                else
                {
                    addressItem.Data = val;
                    ret = WriteCmd(cmdKey);
                }
            }
            return ret;
        }

        /// <summary>
        /// In V2 the key is used directly as an address key; it is not resolved through
        /// CommandData2 as SetValue does. Because -1 is both the failure result and a value Data
        /// can hold, callers tell them apart with LastError.
        /// </summary>
        public override int GetValue(string cmdKey)
        {
            int ret = -1;
            if (protocolVersion == "V1")
            {
                ret = base.GetValue(cmdKey);
            }
            else if (protocolVersion == "V2")
            {
                lastError = 0;
                AddressItem addressItem = ((ProtocolManager2Impl)protMan).GetAddressItem(cmdKey);
                if (addressItem == null)
                {
                    SetLastError(5745);
                }
                else
                {
                    ret = addressItem.Data;
                }
            }
            return ret;
        }
        /// <summary>
        /// Reads the Data of the index-th address key mapped to the command. With three mapped
        /// keys, index 2 reads the third key and index 3 or -1 returns -1. It uses the V2 manager
        /// whatever protocolVersion holds and does not clear lastError. Only a missing AddressItem
        /// sets 5745; a missing command or an out-of-range index returns -1 with no error set.
        /// </summary>
        public int GetValue(int index, string cmdkey)
        {
            int val = -1;
            CommandData2 cmdData2 = ((ProtocolManager2Impl)protMan).GetCommandData2(cmdkey);
            if (cmdData2 != null)
            {
                ArrayList list = cmdData2.GetMapAddressKeyArray();
                if (list != null && list.Count > index && index >= 0)
                {
                    string key = (string)list[index];
                    AddressItem addressItem = ((ProtocolManager2Impl)protMan).GetAddressItem(key);
                    if (addressItem == null)
                    {
                        SetLastError(5745);
                    }
                    else
                    {
                        val = addressItem.Data;
                    }
                    return val;
                }
            }
            return -1;
        }
        /// <summary>
        /// Word 0 goes to Data01 and word 1 to Data23 of the single mapped AddressItem.
        /// Convert.ToInt16 throws OverflowException for values outside -32768..32767; the catch
        /// turns that into 5744, and in that case nothing is written.
        /// </summary>
        public override bool SetWord(string cmdKey, int wordNo, int val)
        {
            bool ret = false;
            if (protocolVersion == "V1")
            {
                ret = base.SetWord(cmdKey, wordNo, val);
            }
            else if (protocolVersion == "V2")
            {
                lastError = 0;
                CommandData2 cmdData2 = ((ProtocolManager2Impl)protMan).GetCommandData2(cmdKey);
                if (cmdData2 == null)
                {
                    SetLastError(5745);
                    return false;
                }
                ArrayList list = cmdData2.GetMapAddressKeyArray();
                if ((list == null) || (list.Count != 1))
                {
                    SetLastError(5745);
                    return false;
                }
                AddressItem addressItem = ((ProtocolManager2Impl)protMan).GetAddressItem((string)list[0]);
                if (addressItem == null)
                {
                    SetLastError(5745);
                }
                else
                {
                    try
                    {
                        if (wordNo == 0)
                        {
                            addressItem.Data01 = Convert.ToInt16(val);
                        }
                        else if (wordNo == 1)
                        {
                            addressItem.Data23 = Convert.ToInt16(val);
                        }
                        else
                        {
                            SetLastError(5744);
                        }
                        ret = WriteCmd(cmdKey);
                    }
                    catch
                    {
                        SetLastError(5744);
                    }
                }
            }
            return ret;
        }
        /// <summary>
        /// Reads the 16-bit half chosen by wordNo (0 for Data01, 1 for Data23) from the AddressItem
        /// found under the command key itself. Any other word number records 5744 and returns -1.
        /// </summary>
        public override int GetWord(string cmdKey, int wordNo)
        {
            int ret = -1;
            if (protocolVersion == "V1")
            {
                ret = base.GetWord(cmdKey, wordNo);
            }
            else if (protocolVersion == "V2")
            {
                lastError = 0;
                AddressItem addressItem = ((ProtocolManager2Impl)protMan).GetAddressItem(cmdKey);
                if (addressItem == null)
                {
                    SetLastError(5745);
                }
                else
                {
                    try
                    {
                        if (wordNo == 0)
                        {
                            ret = Convert.ToInt32(addressItem.Data01);
                        }
                        else if (wordNo == 1)
                        {
                            ret = Convert.ToInt32(addressItem.Data23);
                        }
                        else
                        {
                            SetLastError(5744);
                        }
                    }
                    catch
                    {
                        SetLastError(5744);
                    }
                }
            }
            return ret;
        }
        /// <summary>
        /// Replaces one byte of the 32-bit Data. The value is split into bytes by BitConverter in
        /// machine byte order, the byteNo entry is overwritten and the bytes are joined again. On a
        /// little-endian machine byte 0 is the lowest: Data 0x00001234 with byteNo 1 and val 0x10
        /// gives the bytes 34 12 00 00, then 34 10 00 00, so Data becomes 0x00001034 before it is
        /// written.
        /// </summary>
        public override bool SetByte(string cmdKey, int byteNo, int val)
        {
            bool ret = false;
            if (protocolVersion == "V1")
            {
                ret = base.SetByte(cmdKey, byteNo, val);
            }
            else if (protocolVersion == "V2")
            {
                lastError = 0;
                CommandData2 cmdData2 = ((ProtocolManager2Impl)protMan).GetCommandData2(cmdKey);
                if (cmdData2 == null)
                {
                    SetLastError(5745);
                    return false;
                }
                ArrayList list = cmdData2.GetMapAddressKeyArray();
                if ((list == null) || (list.Count != 1))
                {
                    SetLastError(5745);
                    return false;
                }
                AddressItem addressItem = ((ProtocolManager2Impl)protMan).GetAddressItem((string)list[0]);
                if (addressItem == null)
                {
                    SetLastError(5745);
                }
                else
                {
                    try
                    {
                        Byte[] dataBuf = BitConverter.GetBytes(addressItem.Data);
                        // The sbyte round trip keeps every bit pattern, so the bytes that are not
                        // replaced come back unchanged.
                        sbyte[] sdata = new sbyte[dataBuf.Length];
                        for (int i = 0; i < dataBuf.Length; i++)
                        {
                            sdata[i] = (sbyte)dataBuf[i];
                        }
                        // Convert.ToSByte accepts only -128..127, so a value such as 200 throws
                        // OverflowException. A byteNo outside 0..3 throws IndexOutOfRangeException
                        // on the next line. Both end in the catch as 5744 before Data is changed.
                        sbyte setdata = Convert.ToSByte(val);
                        sdata[byteNo] = setdata;
                        for (int i = 0; i < sdata.Length; i++)
                        {
                            dataBuf[i] = (byte)sdata[i];
                        }
                        addressItem.Data = BitConverter.ToInt32(dataBuf, 0);
                        ret = WriteCmd(cmdKey);
                    }
                    catch
                    {
                        SetLastError(5744);
                    }
                }
            }
            return ret;
        }
        /// <summary>
        /// Returns the chosen byte sign-extended through sbyte, so a byte of 0xFF reads as -1. That
        /// is the same value returned on failure, so LastError tells them apart.
        /// </summary>
        public override int GetByte(string cmdKey, int byteNo)
        {
            int ret = -1;
            if (protocolVersion == "V1")
            {
                ret = base.GetByte(cmdKey, byteNo);
            }
            else if (protocolVersion == "V2")
            {
                lastError = 0;
                AddressItem addressItem = ((ProtocolManager2Impl)protMan).GetAddressItem(cmdKey);
                if (addressItem == null)
                {
                    SetLastError(5745);
                }
                else
                {
                    try
                    {
                        Byte[] dataBuf = BitConverter.GetBytes(addressItem.Data);
                        sbyte[] sdata = new sbyte[dataBuf.Length];
                        for (int i = 0; i < dataBuf.Length; i++)
                        {
                            sdata[i] = (sbyte)dataBuf[i];
                        }
                        ret = Convert.ToInt32(sdata[byteNo]);
                    }
                    catch
                    {
                        SetLastError(5744);
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Writes only when the bit differs. With Data 0b0101, bitNo 1 and val 1, bit 1 is 0, so
        /// num is 2 and Data becomes 0b0111 before WriteCmd runs. If the bit already matches, the
        /// method returns true without writing. val is compared with the extracted 0 or 1, so any
        /// other val flips the bit every time.
        /// </summary>
        public override bool SetBit(string cmdKey, int bitNo, int val)
        {
            bool ret = false;
            if (protocolVersion == "V1")
            {
                ret = base.SetBit(cmdKey, bitNo, val);
            }
            else if (protocolVersion == "V2")
            {
                lastError = 0;
                CommandData2 cmdData2 = ((ProtocolManager2Impl)protMan).GetCommandData2(cmdKey);
                if (cmdData2 == null)
                {
                    SetLastError(5745);
                    return false;
                }
                ArrayList list = cmdData2.GetMapAddressKeyArray();
                if ((list == null) || (list.Count != 1))
                {
                    SetLastError(5745);
                    return false;
                }
                AddressItem addressItem = ((ProtocolManager2Impl)protMan).GetAddressItem((string)list[0]);
                if (addressItem == null)
                {
                    SetLastError(5745);
                }
                else
                {
                    try
                    {
                        int data = addressItem.Data;
                        // C# masks an int shift count to its low five bits, so bitNo 33 acts as
                        // bit 1 and no exception comes from the shift.
                        if (((data >> bitNo) & 1) != val)
                        {
                            int num = 1 << bitNo;
                            data ^= num;
                            addressItem.Data = data;
                            ret = WriteCmd(cmdKey);
                            // A failed write XORs the same mask again, which restores the Data
                            // held before the call.
                            if (!ret)
                            {
                                data ^= num;
                                addressItem.Data = data;
                            }
                        }
                        else
                        {
                            ret = true;
                        }
                    }
                    catch
                    {
                        SetLastError(5744);
                    }
                }
            }
            return ret;
        }
        /// <summary>
        /// In V2 the bit is read from the AddressItem found under the command key. For a negative
        /// Data and bitNo 31 the arithmetic shift still gives 1 after the mask.
        /// </summary>
        public override int GetBit(string cmdKey, int bitNo)
        {
            // Before a version is known a bit reads as off (the colour logics use it as a factor).
            int ret = 0;
            if (protocolVersion == "V1")
            {
                ret = base.GetBit(cmdKey, bitNo);
            }
            else if (protocolVersion == "V2")
            {
                lastError = 0;
                AddressItem addressItem = ((ProtocolManager2Impl)protMan).GetAddressItem(cmdKey);
                if (addressItem == null)
                {
                    SetLastError(5745);
                }
                else
                {
                    try
                    {
                        ret = (addressItem.Data >> bitNo) & 1;
                    }
                    catch
                    {
                        SetLastError(5744);
                    }
                }
            }
            return ret;
        }
        /// <summary>
        /// Moves a local code into this class's range: 5745 becomes 0x19BD0000 + 0x1671 =
        /// 0x19BD1671.
        /// </summary>
        private int GetLastError(int errorCode) { return errorCode + 0x19BD0000; }
        private void SetLastError(int errorCode) { lastError = GetLastError(errorCode); }
    }
}
