/*
 * Contract for one resource-change operation that reports success as a bool.
 */
using MEXE02CommonLib;

namespace VT1Lib {
    public interface IChangeResourceLogic : ILastError {
        bool ChangeResource();
    }
}
