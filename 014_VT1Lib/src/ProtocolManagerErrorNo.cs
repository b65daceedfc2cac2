namespace VT1Lib
{
    /// <summary>
    /// Local error codes of the protocol and command definitions.
    /// </summary>
    public enum ProtocolManagerErrorNo
    {
        NoError = 0,
        XMLElementNameErr = 289,
        XMLParameterError = 290,
        XMLLackErr = 288,
        AddressItemAccessErr = 393,
    }
}
