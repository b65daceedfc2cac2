/*
 * Contract to cancel wave work and fetch the untyped send-data list.
 */
using System.Collections;
using MEXE02CommonLib;

namespace VT1Lib {
    public interface IWaveLogic : ILastError {
        void Cancel();

        ArrayList GetSendDataList();
    }
}
