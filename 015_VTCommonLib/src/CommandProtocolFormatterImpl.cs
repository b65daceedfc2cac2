/*
 * Turns a CommandData into a request laid out in eight bytes and checks a reply with the same
 * layout. Byte 0 is a header ORed with the axis number. Bytes 1 and 2 carry the command and option
 * in a request, and the result code and option in a reply. Bytes 3 to 6 hold the 32-bit value and
 * byte 7 holds a BCC. GetWriteCommand builds the request, ErrorResponse validates the reply and
 * maps its result code to an error, and ProcessResponse copies the reply's option and value into
 * the same CommandData.
 */
using System;
using System.Collections;
using MEXE02CommonLib;

namespace VTCommonLib
{
    /// <summary>
    /// コマンドプロトコルフォーマッタクラス
    /// </summary>
    public class CommandProtocolFormatterImpl :
            ICommandProtocolFormatter
    {
        protected byte axis;
        protected int lastError;
        protected readonly int commandSize;
        protected readonly int responseSize;
        /// <summary>
        /// Maps reply byte 1 to an error code. 0 means no error, and both 4 and 7 map to
        /// COMMUNI_RESPONSE_UNKNOWN.
        /// </summary>
        protected Hashtable resCodeTable = new Hashtable();

        public CommandProtocolFormatterImpl(int commandSize, int responseSize)
        {
            this.commandSize = commandSize;
            this.responseSize = responseSize;

            resCodeTable.Add(0, MEXE02_ERROR.COMMON_NOERROR);
            resCodeTable.Add(1, VTCOMMON_ERROR.COMMUNI_RESPONSE_EXCUTEERROR);
            resCodeTable.Add(2, VTCOMMON_ERROR.COMMUNI_RESPONSE_DATAERROR);
            resCodeTable.Add(3, VTCOMMON_ERROR.COMMUNI_RESPONSE_OPTERROR);
            resCodeTable.Add(4, VTCOMMON_ERROR.COMMUNI_RESPONSE_UNKNOWN);
            resCodeTable.Add(5, VTCOMMON_ERROR.COMMUNI_RESPONSE_NVMEMORYACCESSBUSY);
            resCodeTable.Add(6, VTCOMMON_ERROR.COMMUNI_RESPONSE_NVMEMORYERROR);
            resCodeTable.Add(7, VTCOMMON_ERROR.COMMUNI_RESPONSE_UNKNOWN);
            resCodeTable.Add(8, VTCOMMON_ERROR.COMMUNI_RESPONSE_WAVEERROR);
        }

        /// <summary>
        /// 指定したコマンドデータからコマンド生成する
        /// </summary>
        /// <param name="axis">軸番号</param>
        /// <param name="data">コマンドデータ</param>
        /// <returns>コマンドされたパケット</returns>
        public virtual byte[] GetWriteCommand(int axis, ICommandData data)
        {
            CommandData cmd = (CommandData)data;
            // Indexes 0 to 7 are written, so commandSize must be at least 8. Any bytes past index
            // 7 stay zero.
            byte[] writeData = new byte[commandSize];
            this.axis = (byte)axis;

            // For example, header 0x80 and axis 3 give 0x83. The axis is cast to a byte first, so
            // only its low 8 bits are kept.
            writeData[0] = (byte)(cmd.CmdHeader | this.axis);
            writeData[1] = cmd.Cmd;
            writeData[2] = cmd.Opt;
            writeData[3] = cmd.CmdData0;
            writeData[4] = cmd.CmdData1;
            writeData[5] = cmd.CmdData2;
            writeData[6] = cmd.CmdData3;
            // CalcBcc runs while index 7 is still zero, so the BCC is the XOR of bytes 0 to 6.
            writeData[7] = this.CalcBcc(writeData);

            return writeData;
        }

        /// <summary>
        /// レスポンスを受信したときに行う処理
        /// </summary>
        /// <param name="data">コマンドデータ</param>
        /// <param name="response">レスポンスパケット</param>
        public virtual void ProcessResponse(ICommandData data, byte[] response)
        {
            CommandData cmd = (CommandData)data;

            // Indexes 2 to 6 are read without checks, so a reply shorter than seven bytes throws
            // IndexOutOfRangeException. Replies are validated in ErrorResponse.
            cmd.ResOpt = response[2];

            cmd.ResData0 = response[3];
            cmd.ResData1 = response[4];
            cmd.ResData2 = response[5];
            cmd.ResData3 = response[6];
        }

        /// <summary>
        /// 指定したレスポンスパケットのエラーコードを返す
        /// </summary>
        /// <param name="axis">軸番号</param>
        /// <param name="data">コマンドデータ</param>
        /// <param name="response">レスポンスパケット</param>
        /// <returns>エラーコード</returns>
        public virtual int ErrorResponse(int axis, ICommandData data, byte[] response)
        {
            int errorCode = 0;
            lastError = (int)VTCOMMON_ERROR.OK;

            try
            {
                if (responseSize == 0)
                    return lastError;

                if (CalcBcc(response) != response[7])
                {
                    SetLastError((int)VTCOMMON_ERROR.COMMUNI_UNANALYZABLE_RESPONSE);

                    return lastError;
                }

                // The expected first byte is the reply header ORed with the axis, matching byte 0
                // of the request.
                int tmpRH = ((CommandData)data).ResHeader | axis;

                if (response[0] != tmpRH)
                {
                    SetLastError((int)VTCOMMON_ERROR.COMMUNI_RESPONSE_ADDRESSERROR);

                    return lastError;
                }

                errorCode = response[1];

                // The table has 9 entries, so codes 10 and up stop here. Code 9 has no entry, so
                // the cast below throws and the catch also reports COMMUNI_RESPONSE_UNKNOWN.
                if (errorCode > resCodeTable.Count)
                {
                    SetLastError((int)VTCOMMON_ERROR.COMMUNI_RESPONSE_UNKNOWN);

                    return lastError;
                }

                if ((int)resCodeTable[errorCode] != (int)MEXE02_ERROR.COMMON_NOERROR)
                {
                    SetLastError( (int)resCodeTable[errorCode] );
                }

                return lastError;
            }
            catch (Exception)
            {
                // Also reached when the reply is shorter than 8 bytes or the data is not a
                // CommandData.
                SetLastError((int)VTCOMMON_ERROR.COMMUNI_RESPONSE_UNKNOWN);

                return lastError;
            }
        }
        
        /// <summary>
        /// 指定したコマンドサイズを返す
        /// </summary>
        public virtual int GetCommandSize()
        {
            return commandSize;
        }

        /// <summary>
        /// 指定したレスポンスサイズを返す
        /// </summary>
        public virtual int GetResponseSize()
        {
            return responseSize;
        }

        /// <summary>
        /// 指定したデータからBccを算出する
        /// </summary>
        protected virtual byte CalcBcc(byte[] data)
        {
            byte bcc = 0x00;

            // XORs every byte except the last, which holds the BCC; e.g. 0x01, 0x02, 0x04 followed
            // by the BCC give 0x07.
            for (int i = 0; i < data.Length - 1; i++)
            {
                bcc ^= data[i];
            }
            return bcc;
        }

        private int GetLastError(int errorCode)
        {
            // An error code n is stored as n + 0x14040000.
            return errorCode + 0x14000000 + 0x40000;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
