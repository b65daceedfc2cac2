namespace VT1Lib
{
    /// <summary>
    /// Class offsets of the online functions, online data managers and their parsers.
    /// </summary>
    public enum LogicType
    {
        ONLINE = 0x03C50000,
        ONLINE_PARSER = 0x03C60000,
        DMAN = 0x03C70000,
        DMAN_PARSER = 0x03C80000,
        EDM_PARSER = 0x03C90000,
        DATA_MAN = 0x03CA0000,
    }
}
