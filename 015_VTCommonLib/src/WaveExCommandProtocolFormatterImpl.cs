/*
 * Decodes and checks responses for the wave commands carried by WaveExCommandData, passing every
 * other command data to the base formatter. ProcessResponse copies the option byte, two 32-bit I/O
 * words and SHORT_NUMBER pairs of 16-bit samples from fixed offsets. ErrorResponse checks the
 * expected size, an XOR checksum over the whole response, and the header byte, then maps the error
 * byte through resCodeTable. Errors are stored in lastError with this class's offset and returned.
 */
using System;
using MEXE02CommonLib;

namespace VTCommonLib
{
    public class WaveExCommandProtocolFormatterImpl : VTCommonLib.CommandProtocolFormatterImpl
    {
        public WaveExCommandProtocolFormatterImpl(int commandSize, int responseSize) : base(commandSize, responseSize)
        {
        }

        public override void ProcessResponse(ICommandData commandData, byte[] response)
        {
            if (commandData is WaveExCommandData)
            {
                WaveExCommandData wData = (WaveExCommandData)commandData;
                wData.Opt = response[VTGlobals.RESPONSE_OPT];

                // BitConverter reads in machine byte order. Assigning IoA also changes ResData and
                // the byte and half-word views that share its storage.
                wData.IoA = BitConverter.ToInt32(response, VTGlobals.WAVE_EX_IOA);
                wData.IoB = BitConverter.ToInt32(response, VTGlobals.WAVE_EX_IOB);


                for (Int32 i = VTGlobals.ZERO; i < VTGlobals.SHORT_NUMBER; i++)
                {
                    // Sample i of each channel sits at its base offset plus 2 * i; for i = 3 that
                    // is WAVE_EX_DATAA + 6 and WAVE_EX_DATAB + 6. A response too short for these
                    // offsets makes BitConverter throw, and this method does not catch it.
                    wData.SetValueA(i, BitConverter.ToInt16(response, VTGlobals.WAVE_EX_DATAA + i * VTGlobals.TWO));
                    wData.SetValueB(i, BitConverter.ToInt16(response, VTGlobals.WAVE_EX_DATAB + i * VTGlobals.TWO));
                }
            }
            else
            {
                base.ProcessResponse(commandData, response);
            }
        }

        public override int ErrorResponse(int axis, ICommandData data, byte[] response)
        {
            int errType = VTGlobals.ZERO;
            lastError = VTGlobals.ZERO;
            // Only WaveExCommandData responses get these checks. Other data goes to the base
            // implementation.
            if (data is VTCommonLib.WaveExCommandData)
            {
                try
                {
                    // With no expected response there is nothing to check, so zero is returned.
                    if (responseSize == VTGlobals.ZERO)
                    {
                        return VTGlobals.ZERO;
                    }

                    // The XOR of all bytes, checksum byte included, must be zero; otherwise the
                    // BCC error is stored.
                    if (CalcBccEx(response) != VTGlobals.ZERO)
                    {
                        SetLastError(VTGlobals.VTCOMMON_RELAYATOM_ORG_CALCBCC_ERROR);
                        return lastError;
                    }
                    int retHeader = ((VTCommonLib.CommandData)data).ResHeader | axis;

                    // The header must equal ResHeader ORed with the axis, such as 0x90 | 1 = 0x91.
                    if (response[VTGlobals.RESPONSE_HEL] != retHeader)
                    {
                        SetLastError(VTGlobals.VTCOMMON_RELAYATOM_ORG_RES_PACKETHEADER_ERROR);
                        return lastError;
                    }
                    errType = response[VTGlobals.RESPONSE_ERR];
                    // The raw error byte is used as the key. A value larger than the table's entry
                    // count is a result error without any lookup.
                    if (errType > resCodeTable.Count)
                    {
                        SetLastError(VTGlobals.VTCOMMON_RELAYATOM_ORG_RESULT_ERROR);
                        return lastError;
                    }
                    if ((int)resCodeTable[errType] != VTGlobals.ZERO)
                    {
                        SetLastError((int)resCodeTable[errType]);
                    }
                    return lastError;
                }
                catch
                {
                    // The untyped catch turns any failure, such as a short response or a failed
                    // lookup, into the result error.
                    SetLastError(VTGlobals.VTCOMMON_RELAYATOM_ORG_RESULT_ERROR);
                    return lastError;
                }
            }
            else
            {
                return base.ErrorResponse(axis, data, response);
            }
        }

        /// <summary>
        /// XOR of every byte. It is zero when the final byte is the XOR of all before it, as in
        /// 0x0F, 0xF0, 0xFF.
        /// </summary>
        protected virtual byte CalcBccEx(byte[] data)
        {
            byte sum = VTGlobals.ZERO;
            for (int i = VTGlobals.ZERO; i < data.Length; i++)
            {
                sum = (byte)(sum ^ data[i]);
            }
            return sum;
        }

        #region プライベート関数
        /// <summary>指定したエラーコードにオフセット値を加算して返す。</summary>
        /// <param name="errorCode">オフセットを加えるエラーコード。</param>
        /// <returns>オフセットを加えたエラーコード。</returns>
        private int GetLastError(int errorCode)
        {
            return (errorCode + VTGlobals.VTCOMMON_ERROR_OFFSET + VTGlobals.VTCOMMON_RELAYATOM_ORG_CMDPROTO);
        }

        /// <summary>指定したエラーコードにオフセット値を加算してプロパティにセットする。</summary>
        /// <param name="errorCode">オフセットを加えるエラーコード。</param>
        /// <returns>なし。</returns>
        private void SetLastError(int errorCode)
        {
            base.lastError = GetLastError(errorCode);
        }
        #endregion
    }
}
