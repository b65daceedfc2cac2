/*
 * Checks raw response frames for one protocol variant and turns the two top bits of the second
 * byte into an error code. The constructor swaps the inherited response-code table for four
 * entries. ErrorResponse checks the frame in order: checksum, then header, then response code. It
 * records any failure in lastError, with library and class codes added.
 */
using System;
using MEXE02CommonLib;

namespace VTCommonLib
{
  public class GeneralCommandProtocolFormatter3Impl : CommandProtocolFormatterImpl
  {
    public GeneralCommandProtocolFormatter3Impl(
      int commandSize,
      int responseSize)
      : base(
        commandSize,
        responseSize)
    {
      // Clearing first drops any entries the base constructor added, so only codes 0 to 3 map.
      resCodeTable.Clear();

      resCodeTable.Add(
        0,
        MEXE02_ERROR.COMMON_NOERROR);

      resCodeTable.Add(
        1,
        VTCOMMON_ERROR.COMMUNI_RESPONSE_DATAERROR);
      resCodeTable.Add(
        2,
        VTCOMMON_ERROR.COMMUNI_RESPONSE_PRMIDERROR);
      resCodeTable.Add(
        3,
        VTCOMMON_ERROR.COMMUNI_RESPONSE_NVMEMORYERROR);
    }

    // 4 エラーレスポンスフォーマット版
    public override int ErrorResponse(
      int axis,
      MEXE02CommonLib.ICommandData data,
      byte[] response)
    {
      int errRes = 0;
      // Reset so an error left from an earlier call does not leak into this result.
      lastError = 0;

      try
      {
        if (responseSize != 0)
        {
          if (CalcBcc(response) != response[7])
          {
            SetLastError((int)VTCOMMON_ERROR.COMMUNI_PROTOCOL_BCCMISSMATCH);
            return lastError;
          }
          int resHeader = ((CommandData)data).ResHeader | axis;
          if (response[0] != resHeader)
          {
            SetLastError((int)VTCOMMON_ERROR.COMMUNI_PROTOCOL_RESPONSEHEADMISSMATCH);
            return lastError;
          }
          // Shifting a byte right by six leaves 0 to 3, e.g. 0x80 >> 6 = 2, which maps to
          // PRMIDERROR.
          errRes = response[1] >> 6;
          if (errRes > resCodeTable.Count)
          {
            SetLastError((int)VTCOMMON_ERROR.COMMUNI_RESPONSE_UNKNOWN);
            return lastError;
          }
          if ((int)resCodeTable[errRes] != (int)MEXE02_ERROR.COMMON_NOERROR)
          {
            SetLastError((int)resCodeTable[errRes]);
          }

          // Holds 0 when the code mapped to no error, because lastError was reset above.
          errRes = lastError;
        }
        else
        {
          // With no response expected, nothing is checked and success is reported.
          errRes = 0;
        }
      }
      catch (Exception)
      {
        SetLastError((int)VTCOMMON_ERROR.COMMUNI_RESPONSE_UNKNOWN);
        return lastError;
      }

      return errRes;
    }

    /// <summary>
    /// For example, a BCC mismatch gives 0x1420 + 0x14000000, plus the class code.
    /// </summary>
    private int GetLastError(int errorCode)
    {
      // ライブラリーコードを付加
      // クラスコードを付加
      return errorCode
        + (int)LibraryCode.VTCOMMONLIB_DLL
        + (int)ClassCode.GENERALCOMMANDPROTOCOLFORMATTER3IMPL;
    }

    private void SetLastError(int errorCode)
    {
      lastError = GetLastError(errorCode);
    }
  }
}
