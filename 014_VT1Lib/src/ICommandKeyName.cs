using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// A logic whose command key is given by a commandkey element (VT1ParserImpl.ParseCommandKey).
    /// </summary>
    public interface ICommandKeyName
    {
        bool SetCommandKeyName(string name);
    }
}
