namespace VT1Lib
{
    /// <summary>
    /// Module offset (VT1LIB) and class offsets of the wave data managers and their parsers.
    /// </summary>
    public enum LAST_ERROR
    {
        VT1LIB = 0x18000000,
        WAVEDATA = 0x03C00000,
        WAVEDATAPARSER = 0x03C10000,
        WAVEDATA2 = 0x03C20000,
        WAVEDATA2PARSER = 0x03C30000,
        WAVEDATAEXPARSER = 0x03C40000,
    }
}
