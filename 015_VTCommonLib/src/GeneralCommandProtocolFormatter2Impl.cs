/*
 * Checks replies to general axis commands. It replaces the inherited response-code table with four
 * entries. ErrorResponse then checks the checksum, the header and the response code held in the
 * upper four bits of byte 1, and returns the composed error or 0. Every failure is also stored in
 * the inherited lastError, and any exception during the checks is reported as 0x1415.
 */
namespace VTCommonLib
{
    using MEXE02CommonLib;
    using System;

    public class GeneralCommandProtocolFormatter2Impl : CommandProtocolFormatterImpl
    {
        public GeneralCommandProtocolFormatter2Impl(int commandSize, int responseSize) : base(commandSize, responseSize)
        {
            // Clearing first means only codes 0, 1, 2 and 6 are recognised. The keys are ints,
            // matching the int index used in ErrorResponse.
            base.resCodeTable.Clear();
            base.resCodeTable.Add(0, (MEXE02CommonLib.MEXE02_ERROR)0);
            base.resCodeTable.Add(1, VTCOMMON_ERROR.COMMUNI_RESPONSE_DATAERROR);
            base.resCodeTable.Add(2, VTCOMMON_ERROR.COMMUNI_RESPONSE_PRMIDERROR);
            base.resCodeTable.Add(6, VTCOMMON_ERROR.COMMUNI_RESPONSE_NVMEMORYERROR);
        }

        private int GetLastError(int errorCode)
        {
            return (errorCode + 0x14000000) + 0x1d0000;
        }

        public override int ErrorResponse(int axis, ICommandData data, byte[] response)
        {
            int index = 0;
            // Reset so that a reply passing every check returns 0 rather than an earlier error.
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
                    // Byte 0 must equal the expected response header with the axis number ORed in.
                    int num2 = ((CommandData) data).ResHeader | axis;
                    if (response[0] != num2)
                    {
                        this.SetLastError(0x1401);
                        return base.lastError;
                    }
                    // For example, byte 1 = 0x21 gives index 2, which maps to
                    // COMMUNI_RESPONSE_PRMIDERROR. Byte 1 = 0x31 gives index 3, which has no entry
                    // and yields 0x1415.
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
