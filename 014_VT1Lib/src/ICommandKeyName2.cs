using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// A logic whose command keys are given by commandkey2 elements: a role name and the address
    /// map key it uses (VT1ParserImpl.ParseCommandKey2).
    /// </summary>
    public interface ICommandKeyName2 : ILastError
    {
        bool SetCommandKeyName(string name, string addrMapKey);
    }
}
