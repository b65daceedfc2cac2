/*
 * Formats write commands and checks replies for general axis commands. GetWriteCommand builds an
 * eight-byte frame with the write-request bit set in the command byte and a trailing checksum.
 * ErrorResponse checks the reply's checksum, its header and a response code from the upper four
 * bits of byte 1 against the four-entry table set up in the constructor. Errors are stored in the
 * inherited lastError with this class's offset added, and any exception during the checks becomes
 * 0x1415.
 */
namespace VTCommonLib
{
    using MEXE02CommonLib;
    using System;

    public class GeneralCommandProtocolFormatter4Impl : CommandProtocolFormatterImpl
    {
        /// <summary>
        /// The bit that GetWriteCommand ORs into byte 1 to mark a write.
        /// </summary>
        protected const byte WRITE_REQEST_BIT = 0x80;

        public GeneralCommandProtocolFormatter4Impl(int commandSize, int responseSize) : base(commandSize, responseSize)
        {
            // Only codes 0, 1, 2 and 6 are recognised after this, keyed by int.
            base.resCodeTable.Clear();
            base.resCodeTable.Add(0, (MEXE02CommonLib.MEXE02_ERROR)0);
            base.resCodeTable.Add(1, VTCOMMON_ERROR.COMMUNI_RESPONSE_DATAERROR);
            base.resCodeTable.Add(2, VTCOMMON_ERROR.COMMUNI_RESPONSE_PRMIDERROR);
            base.resCodeTable.Add(6, VTCOMMON_ERROR.COMMUNI_RESPONSE_NVMEMORYERROR);
        }

        private int GetLastError(int errorCode)
        {
            return (errorCode + 0x14000000) + 0x370000;
        }

        public override byte[] GetWriteCommand(int axis, ICommandData data)
        {
            CommandData data2 = (CommandData) data;
            // Bytes 0 to 7 are written, so commandSize must be at least 8. Any bytes past index 7
            // stay zero.
            byte[] command = new byte[base.commandSize];
            // Stores the axis in the inherited axis field before it is ORed into the header byte.
            this.axis = (byte) axis;
            command[0] = (byte) (data2.CmdHeader | this.axis);
            // For example, Cmd 0x12 is sent as 0x92.
            command[1] = (byte) (data2.Cmd | 0x80);
            command[2] = data2.Opt;
            command[3] = data2.CmdData0;
            command[4] = data2.CmdData1;
            command[5] = data2.CmdData2;
            command[6] = data2.CmdData3;
            // The checksum is computed while byte 7 is still zero, so that byte does not affect
            // its own value.
            command[7] = this.CalcBcc(command);
            return command;
        }

        public override int ErrorResponse(int axis, ICommandData data, byte[] response)
        {
            int index = 0;
            // Reset so that a reply passing every check returns 0.
            base.lastError = 0;
            try
            {
                // A responseSize of 0 means no reply is expected, so nothing is checked and 0 is
                // returned.
                if (base.responseSize != 0)
                {
                    if (base.CalcBcc(response) != response[7])
                    {
                        this.SetLastError(0x1400);
                        return base.lastError;
                    }
                    int num2 = ((CommandData) data).ResHeader | axis;
                    if (response[0] != num2)
                    {
                        this.SetLastError(0x1401);
                        return base.lastError;
                    }
                    // The code sits in the upper four bits: 0x61 gives 6, which maps to
                    // COMMUNI_RESPONSE_NVMEMORYERROR. 0x51 gives 5, which has no entry and yields
                    // 0x1415.
                    index = response[1] >> 4;
                    if (!base.resCodeTable.ContainsKey(index))
                    {
                        this.SetLastError(0x1415);
                        return base.lastError;
                    }
                    // Code 0 maps to a zero value and leaves lastError at 0.
                    if (((int) base.resCodeTable[index]) != 0)
                    {
                        this.SetLastError((int) ((VTCOMMON_ERROR) base.resCodeTable[index]));
                    }
                    return base.lastError;
                }
                return 0;
            }
            catch (Exception)
            {
                this.SetLastError(0x1415);
                return base.lastError;
            }
        }

        private void SetLastError(int errorCode)
        {
            base.lastError = this.GetLastError(errorCode);
        }
    }
}
