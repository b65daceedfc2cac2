namespace VT1Lib
{
    /// <summary>
    /// Error codes of the remote mode start function: ErrorOffset (class offset) plus local codes.
    /// </summary>
    public enum LocalErrRemoteModeStartFunctionImpl
    {
        ErrorOffset = 0x03CD0000,
        LogicInitFail = 805,
    }
}
