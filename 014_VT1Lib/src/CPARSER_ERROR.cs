namespace VT1Lib
{
    /// <summary>
    /// Local error codes of the wave data manager parsers.
    /// </summary>
    public enum CPARSER_ERROR
    {
        LOSTDATA = 290,
        PARSETAG = 291,
        LOADPARTSXML = 292,
        CONVERT = 864,
    }
}
