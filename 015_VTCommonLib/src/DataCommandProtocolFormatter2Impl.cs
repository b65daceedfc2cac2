/*
 * Checks a received response for one axis and turns it into an error code. The checks run in
 * order: the BCC byte, then the header byte, then the top bits of the error byte, which are mapped
 * through resCodeTable to library error codes. The constructor replaces the base class's table, so
 * only the four response codes registered here are mapped. ExtractGid builds a command union from
 * the response bytes. Every failure is stored in lastError with this class's offset added by
 * SetLastError, and the same value is returned.
 */
using System;
using MEXE02CommonLib;

namespace VTCommonLib
{
    /// <summary>
    /// データコマンドプロトコルフォーマット実装クラス
    /// </summary>
    public class DataCommandProtocolFormatter2Impl : DataCommandProtocolFormatterImpl
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="commandSize">コマンドバッファサイズ</param>
        /// <param name="responseSize">レスポンスバッファサイズ</param>
        public DataCommandProtocolFormatter2Impl(int commandSize, int responseSize) : base(commandSize, responseSize)
        {
            // Clearing first drops the mappings the base constructor registered, so lookups see
            // only the entries added below. A nonzero mapped value is later passed through
            // SetLastError and so reaches callers in offset form.
            resCodeTable.Clear();
            resCodeTable.Add(VTGlobals.RES_CODE_SUCCESS, MEXE02_ERROR.COMMON_NOERROR);                                 //正常
            resCodeTable.Add(VTGlobals.RES_CODE_ERROR_PARAM, VTCOMMON_ERROR.COMMUNI_RESPONSE_PRMIDERROR);                   //パラメータエラー
            resCodeTable.Add(VTGlobals.RES_CODE_ERROR_DATA, VTCOMMON_ERROR.COMMUNI_RESPONSE_DATAERROR);                    //数値データエラー
            resCodeTable.Add(VTGlobals.RES_CODE_ERROR_NVMEMORY, VTCOMMON_ERROR.COMMUNI_RESPONSE_NVMEMORYERROR);                    //NVメモリエラー

        }
        /// <summary>
        /// 受信したデータを処理します
        /// </summary>
        /// <param name="axis">軸番号</param>
        /// <param name="data">処理対象データ</param>
        /// <param name="response">受信したデータ</param>
        /// <returns>処理結果</returns>
        public override int ErrorResponse(int axis, ICommandData data, Byte[] response)
        {
            // Reset on entry, so a call that passes every check returns zero rather than the
            // previous call's error.
            lastError = VTGlobals.ZERO;
            try
            {
                // The BCC is checked before any other byte is trusted. CalcBcc comes from the base
                // class, and its result must equal the byte stored at DATA_RES_BCC.
                if (this.CalcBcc(response) != response[VTGlobals.DATA_RES_BCC])
                {
                    this.SetLastError(VTGlobals.VTCOMMON_RELAYATOM_SEPARATED_CALCBCC_ERROR);
                    return lastError;
                }

                // The expected header is the command's response header ORed with the axis number;
                // for example, a header of 0x80 and axis 3 give 0x83. The first element of the
                // response must match it.
                int retHeader = ((VTCommonLib.CommandData)data).ResHeader | axis;
                if (response[response.GetLowerBound(VTGlobals.ZERO)] != retHeader)
                {
                    this.SetLastError(VTGlobals.VTCOMMON_RELAYATOM_SEPARATED_RES_PACKETHEADER_ERROR);
                    return lastError;
                }

                int errType = 0;
                // Shifting right by 6 keeps only the top two bits of the error byte, so errType is
                // 0 to 3; for example, 0xC5 >> 6 gives 3.
                errType = response[VTGlobals.RESPONSE_ERR] >> 6;
                // A mapped value of zero means no error, so lastError stays zero; any other value
                // is offset and stored.
                if ((int)resCodeTable[errType] != VTGlobals.ZERO)
                {
                    this.SetLastError((int)this.resCodeTable[errType]);
                }

                return lastError;
            }
            catch (Exception)
            {
                // Any exception ends here as the generic result error, such as an index beyond a
                // short response, data that is not a CommandData, or a failed table lookup.
                this.SetLastError(VTGlobals.VTCOMMON_RELAYATOM_SEPARATED_RESULT_ERROR);
                return lastError;
            }
        }

        /// <summary>
        /// 受信したデータからGIDを取得します
        /// </summary>
        /// <param name="response">受信したデータ</param>
        /// <returns>GID</returns>
        public override int ExtractGid(byte[] response)
        {
            // Sets gid to zero, then writes the command byte masked with ONEWORD_3F and the option
            // byte into the union before reading gid back. The returned value therefore depends on
            // how UnionCmd lays out these fields.
            UnionCmd cmd = new UnionCmd();

            cmd.gid = VTGlobals.ZERO;

            cmd.cmd = (byte)(response[VTGlobals.RESPONSE_CMD] & VTGlobals.ONEWORD_3F);
            cmd.opt = response[VTGlobals.RESPONSE_OPT];

            return cmd.gid;
        }

        #region プライベート関数

        /// <summary>指定したエラーコードにオフセット値を加算して返す。</summary>
        /// <param name="errorCode">オフセットを加えるエラーコード。</param>
        /// <returns>オフセットを加えたエラーコード。</returns>
        private int GetLastError(int errorCode)
        {
            // Adds the shared error offset and this class's module constant, so a local code such
            // as the BCC error is stored in offset form.
            return (errorCode + VTGlobals.VTCOMMON_ERROR_OFFSET + VTGlobals.VTCOMMON_RELAYATOM_SEPARATED_CMPROTO);
        }

        /// <summary>指定したエラーコードにオフセット値を加算してプロパティにセットする。</summary>
        /// <param name="errorCode">オフセットを加えるエラーコード。</param>
        /// <returns>なし。</returns>
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
        #endregion
    }
}
