/*
 * Handles replies to extended I/O commands. When the command data is an IoExCommandData,
 * ProcessResponse copies the option byte and sixteen 16-bit values into it, and ErrorResponse
 * checks the reply with an XOR checksum and a whole-byte response code. Any other command data is
 * passed to the inherited implementations. Errors are stored in the inherited lastError with this
 * class's offset added.
 */
namespace VTCommonLib
{
    using MEXE02CommonLib;
    using System;
    using System.Runtime.CompilerServices;

    public class IoExCommandProtocolFormatterImpl : CommandProtocolFormatterImpl
    {
        public IoExCommandProtocolFormatterImpl(int commandSize, int responseSize) : base(commandSize, responseSize)
        {
        }

        /// <summary>
        /// XORs every byte, including the reply's own check byte, so a well-formed reply yields 0
        /// rather than a value to compare with a single byte.
        /// </summary>
        protected virtual byte CalcBccEx(byte[] data)
        {
            byte num = 0;
            for (int i = 0; i < data.Length; i++)
            {
                num = (byte) (num ^ data[i]);
            }
            return num;
        }

        private int GetLastError(int errorCode)
        {
            return (errorCode + 0x14000000) + 0x170000;
        }

        public override void ProcessResponse(ICommandData commandData, byte[] response)
        {
            if (commandData is IoExCommandData)
            {
                IoExCommandData data = (IoExCommandData) commandData;
                data.Opt = response[2];
                // Reads bytes 4 to 35, so the response must be at least 36 bytes or ToInt16
                // throws. Slots beyond the data object's length are dropped by its indexer.
                for (int i = 0; i < 0x10; i++)
                {
                    data[i] = new Nullable<short>(BitConverter.ToInt16(response, 4 + (i * 2)));
                }
            }
            else
            {
                base.ProcessResponse(commandData, response);
            }
        }

        public override int ErrorResponse(int axis, ICommandData data, byte[] response)
        {
            int index = 0;
            // Reset so that a reply passing every check returns 0.
            base.lastError = 0;
            if (data is IoExCommandData)
            {
                try
                {
                    // A responseSize of 0 means no reply is expected, so 0 is returned.
                    if (base.responseSize != 0)
                    {
                        if (this.CalcBccEx(response) != 0)
                        {
                            this.SetLastError(0x1400);
                        }
                        else
                        {
                            // Byte 0 must equal the expected response header with the axis ORed
                            // in.
                            int num2 = ((CommandData) data).ResHeader | axis;
                            if (response[0] != num2)
                            {
                                this.SetLastError(0x1401);
                            }
                            else
                            {
                                // Here the whole of byte 1 is the code, not just its upper bits.
                                index = response[1];
                                if (index > base.resCodeTable.Count)
                                {
                                    this.SetLastError(0x1415);
                                }
                                else if (((int) base.resCodeTable[index]) != 0)
                                {
                                    this.SetLastError((int) ((VTCOMMON_ERROR) base.resCodeTable[index]));
                                }
                            }
                        }
                        // Every checked outcome ends here; 0 means the reply passed.
                        return base.lastError;
                    }
                    return 0;
                }
                catch
                {
                    this.SetLastError(0x1415);
                    return base.lastError;
                }
            }
            // Data that is not an IoExCommandData is checked by the inherited rules.
            return base.ErrorResponse(axis, data, response);
        }

        private void SetLastError(int errorCode)
        {
            base.lastError = this.GetLastError(errorCode);
        }
    }
}
