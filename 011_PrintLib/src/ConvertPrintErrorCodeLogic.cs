/*
 * Maps a textual error name to its PRINT_ERROR enum value and reports unknown names through
 * LastError.
 */
using System;
using MEXE02CommonLib;

namespace PrintLib
{
  public class ConvertPrintErrorCodeLogic : IConvertLogic, ILastError 
  {
    private int lastError = 0;

    public ConvertPrintErrorCodeLogic()
    {
    }

    public int ConvertCodeData(string codeStr)
    {
      try
      {
        // Cleared first so that a success after a failure reports no error.
        lastError = 0;
        return (int)((PRINT_ERROR)Enum.Parse(typeof(PRINT_ERROR), codeStr));
      }
      catch
      {
        // A null or unparsable string returns -1 and leaves a nonzero LastError.
        SetLastError(864);
        return -1;
      }
    }

    public int LastError
    {
      get { return lastError; }
    }

    private int GetLastError(int errorCode)
    {
      return errorCode + 738197504 + 1835008;
    }

    private void SetLastError(int errorCode)
    {
      lastError = GetLastError(errorCode);
    }
  }
}
