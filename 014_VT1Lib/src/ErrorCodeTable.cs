namespace VT1Lib
{
    /// <summary>
    /// Local error codes shared by the test-drive, I/O-resource and search parsers.
    /// </summary>
    public static class ErrorCodeTable
    {
        public const int ERROR_PARSE_DATAMANTYPE = 290;
        public const int ERROR_PARSE_DOUBLECON = 801;
        public const int ERROR_PARSE_GRPNOTFOUND = 396;
        public const int ERROR_LOGIC_NOVALUE = 2562;
    }
}
