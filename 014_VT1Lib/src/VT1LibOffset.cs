namespace VT1Lib
{
    /// <summary>
    /// Module offset of the VT1 library's error codes.
    /// </summary>
    public static class VT1LibOffset
    {
        public const int VT1_ERROR_OFFSET = 0x18000000;
    }
}
