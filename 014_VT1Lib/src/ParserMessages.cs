namespace VT1Lib
{
    /// <summary>
    /// Local result codes of the monitor and verify parsers.
    /// </summary>
    public enum ParserMessages
    {
        NOT_ERROR = 0,
        ERROR_ATTRIBUTE = 290,
    }
}
