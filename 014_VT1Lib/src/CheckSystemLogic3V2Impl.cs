/*
 * Checks the connected device against the document header with a single command that returns PID,
 * SID, SID0 and SID1 together, instead of the positional command list of the base class. Each flag
 * is set by direct comparison, and the actuator flag needs both SID0 and SID1 to match. A series
 * or system mismatch can still be accepted through the header system's group IDs or a matching
 * mode list entry. A failed read or an unusable header clears all three flags, and any false flag
 * clears the login command key; unlike the base class, the protocol version is not reset here.
 */
using System.Collections;
using System.Linq;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// 接続しているシステムＩＤのチェック3を行なうクラス
    /// </summary>
    public class CheckSystemLogic3V2Impl : CheckSystemLogic2V2Impl
    {
        /// <summary>
        /// 接続しているシステムかをチェックするクラスのコンストラクタ
        /// </summary>
        /// <param name="doc">ドキュメントのインスタンス</param>
        /// <param name="protocolMan">プロトコルマネージャ</param>
        public CheckSystemLogic3V2Impl(IDocument doc, IProtocolManager protocolMan) : base(doc, protocolMan)
        {
        }

        /// <summary>
        /// 接続しているかチェックする
        /// </summary>
        /// <param name="isSeriesCheck">チェック結果 true = 一致 false = 不一致(シリーズと製品)</param>
        /// <param name="isSystemCheck">チェック結果 true = 一致 false = 不一致(システム)</param>
        /// <param name="isActuatorCheck">チェック結果 true = 一致 false = 不一致(アクチュエータ)</param>
        /// <returns>比較を行いデータが読込めたか</returns>
        public override bool CheckSystem(out bool isSeriesCheck, out bool isSystemCheck, out bool isActuatorCheck)
        {
            lastError = 0;

            bool rc = true;

            isSeriesCheck = true;
            isSystemCheck = true;
            isActuatorCheck = true;

            // Only SERIESDISCRIMINATEGETIDS is sent, so keys added through AddSearchCommandKey and
            // the registry setting play no part in this check.
            lastError = protMan.Write(SERIESDISCRIMINATEGETIDS);
            // On failure lastError keeps the Write result unchanged, and rc false turns all flags
            // false at the end.
            if (lastError != 0)
                rc = false;
            else
            {
                VTCommonLib.AddressItem item1 = ((VTCommonLib.ProtocolManager2Impl)protMan).GetAddressItem(commandKeyNameTable[PID].ToString());
                VTCommonLib.AddressItem item2 = ((VTCommonLib.ProtocolManager2Impl)protMan).GetAddressItem(commandKeyNameTable[SID].ToString());
                VTCommonLib.AddressItem item3 = ((VTCommonLib.ProtocolManager2Impl)protMan).GetAddressItem(commandKeyNameTable[SID0].ToString());
                VTCommonLib.AddressItem item4 = ((VTCommonLib.ProtocolManager2Impl)protMan).GetAddressItem(commandKeyNameTable[SID1].ToString());
                
                chkSysPid = (uint)item1.Data;                
                chkSysSid = (uint)item2.Data;
                chkSysSid0 = (uint)item3.Data;
                chkSysSid1 = (uint)item4.Data;

                HeaderItem2 connectLatestHeader = doc.Header as HeaderItem2;
                // A header that is not a HeaderItem2 gives error 258, stored as 459341824 + 258 =
                // 459342082.
                if (connectLatestHeader == null)
                {
                    SetLastError(258);
                    rc = false;
                }
                else
                {
                    isSeriesCheck = (connectLatestHeader.Pid == chkSysPid);
                    isSystemCheck = (connectLatestHeader.Sid == chkSysSid);
                    // SID0 and SID1 are always both compared, without the MEXE substitution or the
                    // registry switch of the base class.
                    isActuatorCheck = (connectLatestHeader.Sid0 == chkSysSid0) && (connectLatestHeader.Sid1 == chkSysSid1);

                    if (!(isSeriesCheck && isSystemCheck))
                    {
                        // The lookup uses the header IDs, as in the base class.
                        SystemItem system = doc.Series.GetSystem(connectLatestHeader.Pid, connectLatestHeader.Sid);
                        // A null system leaves the directly compared flags unchanged.
                        if (system != null)
                        {
                            if (!(system is SystemItem2))
                            {
                                SetLastError(258);
                                rc = false;
                            }
                            else if (system.CheckGroupId(chkSysPid, chkSysSid))
                            {
                                // On a group match the header system's IDs are adopted and series
                                // and system both count as matching; the actuator flag keeps its
                                // direct comparison result.
                                chkSysPid = system.Pid;
                                chkSysSid = system.Sid;
                                isSeriesCheck = true;
                                isSystemCheck = true;
                                rc = true;
                            }
                            else
                            {
                                if (doc.ModeList != null)
                                {
                                    // Searches with the read IDs, and a matching entry restores
                                    // only the series flag; OfType skips entries that are not
                                    // Hashtable, and pid and sid must be boxed uint values.
                                    Hashtable tbl = doc.ModeList.OfType<Hashtable>().FirstOrDefault(mode =>
                                        ((uint)mode["pid"] == chkSysPid) && ((uint)mode["sid"] == chkSysSid));

                                    if (tbl != null)
                                    {
                                        isSeriesCheck = true;
                                    }
                                }
                                if (!isSeriesCheck)
                                {
                                    protMan.LatestLoginCommandKey = "";
                                }
                            }
                        }
                    }
                }
            }
            // Example: a failed Write leaves rc false, so all three flags become false, the login
            // key is cleared below, and false is returned with Write's code in lastError.
            if (!rc)
            {
                isSeriesCheck = false;
                isSystemCheck = false;
                isActuatorCheck = false;
            }

            if (!isSeriesCheck || !isSystemCheck || !isActuatorCheck)
            {
                protMan.LatestLoginCommandKey = "";
            }

            // Returns true whenever the IDs were read and the header was usable, even if a flag is
            // false.
            return rc;
        }

        /// <summary>
        /// 変換されたエラーコードをlastErrorに格納する。
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }

        /// <summary>
        /// 変換テーブルを検索し、errorCodeをVT1用のエラーコードに変換する。
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        /// <returns>変換されたエラーコード(VT1用エラーコード)</returns>
        private int GetLastError(int errorCode)
        {
            return 459341824 + errorCode;
        }
    }
}
