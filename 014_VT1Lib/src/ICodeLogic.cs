/*
 * Contract to read code and history and reset history, each returning bool.
 */
using MEXE02CommonLib;

namespace VT1Lib {
    public interface ICodeLogic : ILastError {

        bool ReadCode();
        bool ReadHistory();
        bool ResetHistory();

    }
}
