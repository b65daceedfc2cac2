namespace VT1Lib
{
    /// <summary>
    /// Local error codes of the wave-upload logic parsers (added to their class offset).
    /// </summary>
    public enum VT1ParserImplOffset
    {
        NODATA_ERROR_OFFSET = 290,
        NOFORMAT_ERROR_OFFSET = 291,
        CONVERT_ERROR_OFFSET = 864,
    }
}
