namespace VT1Lib
{
    /// <summary>
    /// Error codes of the regex monitor view data manager parser: ErrorOffset (class offset) plus local codes.
    /// </summary>
    public enum LocalErrRegexMonitorViewDataManagerParserImpl
    {
        ErrorOffset = 0x03CF0000,
        UnknownProperty = 290,
        UnknownTag = 291,
    }
}
