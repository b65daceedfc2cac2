using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// Reads the command keys of the active protocol version in one batch (WriteMulti) and waits
    /// for all responses. It is the batch read of CmdReadMultiLogic3 without a view manager name;
    /// the axis and I/O-test variants derive from it.
    /// </summary>
    public class CmdReadMultiLogic : CmdReadMultiLogic3
    {
        public CmdReadMultiLogic(IProtocolManager protMan)
            : base(protMan, "")
        {
        }
    }
}
