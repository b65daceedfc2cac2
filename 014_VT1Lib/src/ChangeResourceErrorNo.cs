namespace VT1Lib
{
    /// <summary>
    /// Local error codes of the resource-change logics.
    /// </summary>
    public enum ChangeResourceErrorNo
    {
        /// <summary>A swap value given twice.</summary>
        MultipleKeyErr = 302,
    }
}
