namespace VT1Lib
{
    /// <summary>
    /// Local error code of the NV-busy wait logic parsers.
    /// </summary>
    public enum LogicManagerErrorNo
    {
        xmlParameterErr = 290,
    }
}
