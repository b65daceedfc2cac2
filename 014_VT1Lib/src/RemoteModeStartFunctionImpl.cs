/*
 * A start function that needs a RemoteModeLogic to confirm remote mode before monitoring begins.
 * When the check passes, it switches polling to Advanced and runs the inherited monitor start.
 */
using MEXE02CommonLib;

namespace VT1Lib {
  /// <summary>
  /// リモートモード制御クラス
  /// </summary>
  public class RemoteModeStartFunctionImpl : MonitorStartFunctionImpl {
    private RemoteModeLogic remoteModeLgc;

    public RemoteModeStartFunctionImpl(BasicDataManager dataMan) : base(dataMan) {
    }

    public override bool AddLogic(string key, object o) {
      bool rt = true;

      // A RemoteModeLogic is stored here, replacing any earlier one, and always reports success;
      // every other logic goes to the base.
      if (o is RemoteModeLogic) {
        remoteModeLgc = (RemoteModeLogic)o;
      }
      else {
        rt = base.AddLogic(key, o);
      }

      return rt;
    }

    public override bool CheckSetLogic() {
      bool rt = true;
      if (remoteModeLgc == null) {
        SetLastError((int)LocalErrRemoteModeStartFunctionImpl.LogicInitFail);
        rt = false;
      }
      return rt;
    }

    /// <summary>
    /// リモートモードチェックをしてＯＫならモニタ開始チェックへ
    /// </summary>
    public override bool DoFunction() {

      if (!remoteModeLgc.OnRemoteMode()) {
        lastError = remoteModeLgc.LastError;
        // Only the low 16 bits select the swap entry; for example, 0x00120034 looks up 0x0034.
        // Without an entry, the logic's full code stays in lastError.
        int errCode = lastError & 0xffff;
        if (swapMessageCodeTbl.ContainsKey(errCode)) {
          SetLastError((int)swapMessageCodeTbl[errCode]);
        }
        return false;
      }

      pollingType = MonitorLogic.PollingType.Advanced;

      return base.DoFunction();
    }

    private int GetLastError(int errorCode) {
      return errorCode + (int)ErrorType.VT1Lib + (int)ErrorLevel.Error + (int)LocalErrRemoteModeStartFunctionImpl.ErrorOffset;
    }

    private void SetLastError(int errorCode) {
      lastError = GetLastError(errorCode);
    }
  }
}
