using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// Checks that the connected driver belongs to the document's series and system.
    /// </summary>
    public interface ICheckSystemLogic : ILastError
    {
        bool CheckSystem(out bool isSeriesCheck, out bool isSystemCheck);
    }
}
