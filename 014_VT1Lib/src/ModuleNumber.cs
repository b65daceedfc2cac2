namespace VT1Lib
{
    /// <summary>
    /// Module offset of the online functions' error codes.
    /// </summary>
    public enum ModuleNumber
    {
        BROWSER = 0x18000000,
    }
}
