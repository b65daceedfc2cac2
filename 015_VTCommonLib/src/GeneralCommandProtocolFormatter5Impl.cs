/*
 * Formats write commands and checks replies for general axis commands where the response code is
 * only the top two bits of byte 1. GetWriteCommand builds an eight-byte frame with the
 * write-request bit and a checksum. ErrorResponse checks checksum, header and code in that order
 * against the four-entry table installed by the constructor. Errors are stored in the inherited
 * lastError with this class's offset added, and any exception during the checks becomes 0x1415.
 */
namespace VTCommonLib
{
    using MEXE02CommonLib;
    using System;

    public class GeneralCommandProtocolFormatter5Impl : CommandProtocolFormatterImpl
    {
        protected const byte WRITE_REQEST_BIT = 0x80;

        public GeneralCommandProtocolFormatter5Impl(int commandSize, int responseSize) : base(commandSize, responseSize)
        {
            // The codes here are 0 to 3, so code 3, not 6, stands for the non-volatile memory
            // error.
            base.resCodeTable.Clear();
            base.resCodeTable.Add(0, (MEXE02CommonLib.MEXE02_ERROR)0);
            base.resCodeTable.Add(1, VTCOMMON_ERROR.COMMUNI_RESPONSE_DATAERROR);
            base.resCodeTable.Add(2, VTCOMMON_ERROR.COMMUNI_RESPONSE_PRMIDERROR);
            base.resCodeTable.Add(3, VTCOMMON_ERROR.COMMUNI_RESPONSE_NVMEMORYERROR);
        }

        private int GetLastError(int errorCode)
        {
            return (errorCode + 0x14000000) + 0x380000;
        }

        public override byte[] GetWriteCommand(int axis, ICommandData data)
        {
            CommandData data2 = (CommandData) data;
            // Bytes 0 to 7 are written, so commandSize must be at least 8.
            byte[] command = new byte[base.commandSize];
            // Stores the axis in the inherited axis field before it is ORed into the header byte.
            this.axis = (byte) axis;
            command[0] = (byte) (data2.CmdHeader | this.axis);
            // Sets the write-request bit: Cmd 0x05 is sent as 0x85.
            command[1] = (byte) (data2.Cmd | 0x80);
            command[2] = data2.Opt;
            command[3] = data2.CmdData0;
            command[4] = data2.CmdData1;
            command[5] = data2.CmdData2;
            command[6] = data2.CmdData3;
            // The checksum is computed while byte 7 is still zero.
            command[7] = this.CalcBcc(command);
            return command;
        }

        public override int ErrorResponse(int axis, ICommandData data, byte[] response)
        {
            int index = 0;
            base.lastError = 0;
            try
            {
                // A responseSize of 0 means no reply is expected, so 0 is returned unchecked.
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
                    // Shifting by 6 keeps only the top two bits, so the index is 0 to 3. For
                    // example, 0xC4 gives 3, which maps to COMMUNI_RESPONSE_NVMEMORYERROR, and
                    // 0x85 gives 2, which maps to COMMUNI_RESPONSE_PRMIDERROR.
                    index = response[1] >> 6;
                    if (index > base.resCodeTable.Count)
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
