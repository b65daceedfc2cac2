/*
 * Reports whether the device requests a reboot or a configuration, choosing the command and bit
 * layout by protocolVersion. "V1" reads the INFORMARTION command's ResData3, and "V2" reads the
 * first address item of STATUS. Any other version sends nothing, leaves both flags false and still
 * returns true.
 */
using System.Collections;
using MEXE02CommonLib;
using VTCommonLib;
using VT1Lib;

namespace VT1Lib
{
  /// <summary>
  /// リモコン設定操作クラス
  /// </summary>
  public class NvConfigLogic : NvLogicV2Impl
  {
    protected const string INFORMARTION = "Information";
    /// <summary>
    /// Bit positions within the V2 status value, counted from bit 0.
    /// </summary>
    protected const int CONFIGREQ_BITNO = 1;  //設定要求
    protected const int REBOOTREQ_BITNO = 2; //リブート要求

    /// <summary>
    /// NVロジッククラスのコンストラクタ
    /// </summary>
    /// <param name="protocolMan">プロトコルマネージャ</param>
    public NvConfigLogic(IProtocolManager protocolMan) : base(protocolMan)
    {
    }

    /// <summary>
    /// リブートとコンフィグ要求の確認
    /// </summary>
    /// <param name="isRebootCheck">リブート要求状態</param>
    /// <param name="isConfigCheck">コンフィグ要求状態</param>
    /// <returns>処理結果</returns>
    public virtual bool CheckRebootConfig(out bool isRebootCheck, out bool isConfigCheck)
    {
      isRebootCheck = false;
      isConfigCheck = false;
      if (protocolVersion == "V1") {
        int ret = protocolMan.Write(INFORMARTION);
        if (ret != 0) {
          lastError = ret;
          return false;
        }
        ICommandData data = protocolMan.GetCommandData(INFORMARTION);
        // 0x80 marks a reboot request and 0x40 a configuration request; for example, ResData3 0xC0
        // sets both.
        if (((int)data.ResData3 & 0x80) != 0) {
          isRebootCheck = true;
        }
        if (((int)data.ResData3 & 0x40) != 0) {
          isConfigCheck = true;
        }
      }
      else if (protocolVersion == "V2") {
        int ret = protocolMan.Write(STATUS);
        if (ret != 0) {
          lastError = ret;
          return false;
        }
        // Only the first mapped address of STATUS is read, and the cast needs a
        // ProtocolManager2Impl.
        ArrayList al = ((ProtocolManager2Impl)protocolMan).GetCommandData2(STATUS).GetMapAddressKeyArray();
        int valu = ((ProtocolManager2Impl)protocolMan).GetAddressItem((string)al[0]).Data;
        // For example, valu 6 (binary 110) sets both flags, while valu 2 sets only the
        // configuration flag.
        if (((valu >> CONFIGREQ_BITNO) & 1) != 0) {
          isConfigCheck = true;
        }
        if (((valu >> REBOOTREQ_BITNO) & 1) != 0) {
            isRebootCheck = true;
        }
      }
      // Reached for every version, including unknown ones where no command was written.
      return true;
    }

    private int GetLastError( int errorCode )
    {
      return ( errorCode + (int)TYPES.MECHASYSTEM + (int)ClassCategory.CLASS_NVCONFIG );
    }
    private void SetLastError( int errorCode )
    {
      lastError = GetLastError(errorCode);
    }
  }

}
