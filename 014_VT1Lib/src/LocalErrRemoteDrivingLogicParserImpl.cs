namespace VT1Lib
{
    /// <summary>
    /// Error codes of the remote driving logic parser: ErrorOffset (class offset) plus local codes.
    /// </summary>
    public enum LocalErrRemoteDrivingLogicParserImpl
    {
        ErrorOffset = 0x03CB0000,
        UnknownProperty = 290,
        UnknownTag = 291,
        FileLoadFail = 292,
        FileReadFail = 293,
    }
}
