namespace VT1Lib
{
    /// <summary>
    /// Error codes of the regex monitor view data manager base parser: ErrorOffset (class offset) plus local codes.
    /// </summary>
    public enum LocalErrRegexMonitorViewDataManagerBaseParserImpl
    {
        ErrorOffset = 0x03D00000,
    }
}
