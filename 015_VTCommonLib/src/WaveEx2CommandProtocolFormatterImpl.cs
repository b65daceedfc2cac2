/*
 * Formats and checks responses for the wave commands handled by WaveEx2CommandDataImpl.
 * ProcessResponse passes such responses to that data object and everything else to the base
 * formatter. ErrorResponse checks, in order, the expected response size, an XOR checksum over the
 * whole response, the header byte, and the error byte mapped through resCodeTable. Errors are
 * stored in lastError with this class's offset and returned.
 */
using System;
using MEXE02CommonLib;

namespace VTCommonLib
{
    public class WaveEx2CommandProtocolFormatterImpl : VTCommonLib.CommandProtocolFormatterImpl
    {
        public WaveEx2CommandProtocolFormatterImpl(int commandSize, int responseSize) : base(commandSize, responseSize)
        {
        }

        public override void ProcessResponse(ICommandData commandData, byte[] response)
        {
            if (commandData is WaveEx2CommandDataImpl)
            {
                WaveEx2CommandDataImpl eData = (WaveEx2CommandDataImpl)commandData;
                // SetResData's false result is not checked here. A length error is kept only in
                // the data object's own error state.
                eData.SetResData(response);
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
            try
            {
                // A command with no expected response passes without checks and returns zero.
                if (responseSize == VTGlobals.ZERO)
                {
                    return VTGlobals.ZERO;
                }

                // The XOR of every byte, BCC byte included, must be zero; for example, bytes 12 34
                // 26 give 0x12 ^ 0x34 ^ 0x26 = 0.
                if (CalcBccEx(response) != VTGlobals.ZERO)
                {
                    SetLastError(VTGlobals.VTCOMMON_RELAYATOM_WAVESTORE_CALCBCC_ERROR);
                    return lastError;
                }
                // The header byte at RESPONSE_HEL must equal ResHeader ORed with the axis number,
                // for example 0x80 | 2 = 0x82.
                int retHeader = ((VTCommonLib.CommandData)data).ResHeader | axis;

                if (response[VTGlobals.RESPONSE_HEL] != retHeader)
                {
                    SetLastError(VTGlobals.VTCOMMON_RELAYATOM_WAVESTORE_RES_PACKETHEADER_ERROR);
                    return lastError;
                }
                // The whole error byte is the table key here. Values above the table's entry count
                // are reported as a result error before any lookup.
                errType = response[VTGlobals.RESPONSE_ERR];
                if (errType > resCodeTable.Count)
                {
                    SetLastError(VTGlobals.VTCOMMON_RELAYATOM_WAVESTORE_RESULT_ERROR);
                    return lastError;
                }
                if ((int)resCodeTable[errType] != VTGlobals.ZERO)
                {
                    SetLastError((int)resCodeTable[errType]);
                }
                return lastError;
            }
            catch (Exception)
            {
                // Any failure, such as a short response or a failed lookup, becomes the wave-store
                // result error.
                SetLastError(VTGlobals.VTCOMMON_RELAYATOM_WAVESTORE_RESULT_ERROR);
                return lastError;
            }
        }

        /// <summary>
        /// Folds every byte with XOR, so a response whose last byte is the XOR of all the others
        /// yields zero.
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
            return (errorCode + VTGlobals.VTCOMMON_ERROR_OFFSET + VTGlobals.VTCOMMON_RELAYATOM_WAVESTORE_CMDPROTO);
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
