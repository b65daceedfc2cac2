namespace VT1Lib
{
    /// <summary>
    /// Result code of the communication classes.
    /// </summary>
    public static class CommClassLibErrCode
    {
        public const int NO_ERROR = 0;
    }
}
