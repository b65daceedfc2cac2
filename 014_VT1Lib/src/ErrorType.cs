namespace VT1Lib
{
    /// <summary>
    /// Library part of an error code (added to the class offset and the local code); every VT1Lib
    /// class reports in the class-library range.
    /// </summary>
    public enum ErrorType
    {
        ClassLibrary = 0x18000000,
        VT1Lib = 0x18000000,
        VT1ParserLib = 0x18000000,
    }
}
