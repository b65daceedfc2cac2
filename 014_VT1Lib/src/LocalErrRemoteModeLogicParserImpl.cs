namespace VT1Lib
{
    /// <summary>
    /// Error codes of the remote mode logic parser: ErrorOffset (class offset) plus local codes.
    /// </summary>
    public enum LocalErrRemoteModeLogicParserImpl
    {
        ErrorOffset = 0x03CC0000,
        UnknownProperty = 290,
        UnknownTag = 291,
        FileLoadFail = 292,
    }
}
