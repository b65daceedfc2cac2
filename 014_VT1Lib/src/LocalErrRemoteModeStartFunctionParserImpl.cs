namespace VT1Lib
{
    /// <summary>
    /// Error codes of the remote mode start function parser: ErrorOffset (class offset) plus local codes.
    /// </summary>
    public enum LocalErrRemoteModeStartFunctionParserImpl
    {
        ErrorOffset = 0x03CE0000,
        UnknownProperty = 290,
    }
}
