namespace VT1Lib
{
    /// <summary>
    /// Local error codes of the masked-monitor, version-check and grid-row helpers.
    /// </summary>
    public static class ErrorCodes
    {
        public const int NotEnoughInformation = 290;
        public const int MissingObject = 393;
        public const int HasSetValue = 801;
        public const int FailedToConvert = 864;
        public const int NotGridTypeControl = 2562;
    }
}
