namespace VT1Lib
{
    /// <summary>
    /// Local error codes of the wave-sampling version-check parsers and functions.
    /// </summary>
    public static class VT1ErrorCode
    {
        public const int XmlDataError = 290;
        public const int XmlFormatError = 291;
        public const int XmlFileNotFoundException = 292;
        public const int DupSwapCodeData = 801;
        public const int BugParserError = 864;
        public const int WaveSamplingFail = 5700;
    }
}
