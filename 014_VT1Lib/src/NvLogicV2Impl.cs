/*
 * Extends the Nv logic with a second protocol path chosen by protocolVersion; "V1" defers to the
 * base class for polling and reboot checks. On the other path, the polling callback writes one
 * command key at a time. It then polls the NVSTATUS value until that write is seen to finish, and
 * advances the progress dialog once per key.
 */
using System;
using System.Collections;
using VTCommonLib;
using VT1Lib;
using MEXE02CommonLib;

namespace VT1Lib
{
  /// <summary>
  /// Nv表示ロジック(V2)クラス
  /// </summary>
  /// <remarks>Nv表示ロジック(V2)を行うクラスです。</remarks>
  public class NvLogicV2Impl : NvLogicEx, IProtocolVersion, MEXE02CommonLib.ILastError
  { 
    /// <summary>
    /// Empty until a VersionControl sets it; empty or any value other than "V1" takes the non-V1
    /// paths.
    /// </summary>
    protected string protocolVersion = "";

    /// <summary>
    /// NvロジックV2のコンストラクタ
    /// </summary>
    /// <param name="protocolMan">プロトコルマネージャ</param>
    public NvLogicV2Impl( IProtocolManager protocolMan ) : base(protocolMan)
    {
    }

    #region IProtcolVersion メンバ
    /// <summary>
    /// プロトコルバージョン
    /// </summary>
    public string ProtocolVersion
    {
      get {
        return protocolVersion;
      }
      set {
        protocolVersion = value;
      }
    }
    #endregion

    /// <summary>
    /// ポーリングレスポンス(マルチ用)
    /// </summary>
    /// <param name="result">処理結果</param>
    /// <remarks></remarks>
    public override void OnAdvancedPolingMultiResponse(int result)
    {
      if (protocolVersion == "V1") {
        base.OnAdvancedPolingMultiResponse(result);
        return;
      }
      // A failed poll stores the result and tells the progress dialog to discontinue.
      if (result != 0) {
        lastError = result;
        this.progressDlg.Discontinu();
        return;
      }
      try {
        // Each key has two phases: while isCmdWrite is false the next key is written, otherwise
        // the status is polled.
        if (!isCmdWrite) {
          if (cmdListCnt >= cmdKeyList.Length)
            return; 
          string[] key = new string[] { cmdKeyList[cmdListCnt] };
          SendDataIdItem dataItem = this.protocolMan.NVWriteMulti(key, new CommandRequestResponseHandler(OnWriteMultiResponse));
          sendDataIdItemWriteMulti.Add(dataItem);
          isCmdWrite = true;
          checkCount = 0;
          // The status is first expected to show 1.
          checkStatus = 1;
          NVBusyFlg = false;

        }
        else {
          bool end = false;
          ArrayList al = ((ProtocolManager2Impl)protocolMan).GetCommandData2(NVSTATUS).GetMapAddressKeyArray();
          AddressItem item = ((ProtocolManager2Impl)protocolMan).GetAddressItem((string)al[0]);
          // Trace: a poll reading 1 sets NVBusyFlg and switches checkStatus to 0, and a later poll
          // reading 0 ends the key. If 1 never appears, three mismatched polls end it. Once
          // NVBusyFlg is set, mismatches are not counted, so the wait lasts until 0.
          if (item.Data == checkStatus) {
            if (item.Data == 0) {
              end = true;
            }
            if (!NVBusyFlg) {
              NVBusyFlg = true;
              checkStatus = 0;
            }

          }
          else if (!NVBusyFlg) {
            checkCount++;
            if (checkCount >= 3) {
              end = true;
            }
          }
          if (end) {
            isCmdWrite = false;
            if (cmdListCnt >= 0)
              this.progressDlg.Continue();
            // The next callback writes the following key; after the last key, the length check
            // returns early.
            cmdListCnt++;
          }
        }
      }
      catch(Exception) {
      }
    }

    /// <summary>
    /// リブート要求を確認する
    /// </summary>
    /// <param name="isRebootCheck">リブート要求状態</param>
    /// <returns>処理結果</returns>
    public override bool CheckReboot( out bool isRebootCheck )
    {
      if (protocolVersion == "V1") {
        return base.CheckReboot(out isRebootCheck);
      }
      isRebootCheck = false;
      int ret = protocolMan.Write(STATUS);
      if (ret != 0) {
        lastError = ret;
        return false;
      }
      ArrayList al = ((ProtocolManager2Impl)protocolMan).GetCommandData2(STATUS).GetMapAddressKeyArray();
      // On this path only bit 0 of Data0 in the first STATUS address item signals a reboot
      // request.
      if ((((ProtocolManager2Impl)protocolMan).GetAddressItem((string)al[0]).Data0 & 1) != 0) {
          isRebootCheck = true;
      }
      return true;
    }

    private int GetLastError( int errorCode )
    {
      return ( errorCode + (int)TYPES.MECHASYSTEM + (int)ClassCategory.CLASS_NVLOGIC );
    }
    private void SetLastError( int errorCode )
    {
      lastError = GetLastError(errorCode);
    }
  }
}
