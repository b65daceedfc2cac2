namespace VT1Lib
{
    /// <summary>
    /// Result code of success.
    /// </summary>
    public enum MEXE02ErrorCode
    {
        Success = 0,
    }
}
