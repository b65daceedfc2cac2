/*
 * Reads the connected device's product, system and actuator IDs over the protocol manager and
 * compares them with the document header, reporting series, system and actuator matches through
 * three out flags. The commands it sends are the keys collected by AddSearchCommandKey, used by
 * position. Values come from command response data under protocol V1, or from address items named
 * in commandKeyNameTable under V2. When a read fails or any flag ends false, the latest login
 * command key is cleared and the protocol version is reset through versionControl. The IDs kept
 * afterwards feed GetSystem, and the registry value named by SetRegKey decides whether SID1 is
 * compared as well.
 */
using System.Collections;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// 接続しているシステムかをチェックするクラス
    /// </summary>
    public class CheckSystemLogic2V2Impl : CheckSystemLogicV2Impl
    {
        /// <summary>
        /// チェック対象のSID0の値
        /// </summary>
        protected uint chkSysSid0 = 0;

        /// <summary>
        /// チェック対象のSID1の値
        /// </summary>
        protected uint chkSysSid1 = 0;

        /// <summary>
        /// チェック対象のMexeSID0の値
        /// </summary>
        protected uint chkSysMexeSid0 = 0;
        /// <summary>
        /// チェック対象のMexeSID1の値
        /// </summary>
        protected uint chkSysMexeSid1 = 0;

        /// <summary>
        /// SID0のキー
        /// </summary>
        protected const string SID0 = "SID0";
        /// <summary>
        /// SID1のキー
        /// </summary>
        protected const string SID1 = "SID1";
        /// <summary>
        /// MEXE SID0のキー
        /// </summary>
        protected const string MEXESID0 = "MEXESID0";
        /// <summary>
        /// MEXE SID1のキー
        /// </summary>
        protected const string MEXESID1 = "MEXESID1";
        /// <summary>
        /// 接続対象のエンコーダのキー
        /// </summary>
        protected const string CONNECTENC = "CONNECTENC";

        /// <summary>
        /// 検索コマンドのコマンドキー
        /// </summary>
        protected ArrayList cmdKeyList = new ArrayList();

        /// <summary>
        /// RegistryManagerのインスタンスを保持しておくための領域
        /// </summary>
        protected RegistryManager regMan = RegistryManager.GetRegistryManager();

        /// <summary>
        /// 判断するレジストリキー名
        /// </summary>
        protected string regKeyName = "";

        /// <summary>
        /// 接続しているシステムかをチェックするコンストラクタ。
        /// </summary>
        /// <param name="doc">チェック対象のドキュメント</param>
        /// <param name="protocolMan">プロトコルマネージャ</param>
        public CheckSystemLogic2V2Impl(IDocument doc, IProtocolManager protocolMan)
            : base(doc, protocolMan)
        {
            // Maps the SID0 and SID1 names to themselves so that the V2 path can look up address
            // items under these keys.
            commandKeyNameTable.Add(SID0, SID0);
            commandKeyNameTable.Add(SID1, SID1);
        }

        /// <summary>
        /// 接続しているかチェックする
        /// </summary>
        /// <param name="isSeriesCheck">チェック結果 true = 一致 false = 不一致(シリーズと製品)</param>
        /// <param name="isSystemCheck">チェック結果 true = 一致 false = 不一致(システム)</param>
        /// <param name="isActuatorCheck">チェック結果 true = 一致 false = 不一致(アクチュエータ)</param>
        /// <returns>比較を行いデータが読込めたか</returns>
        public virtual bool CheckSystem(out bool isSeriesCheck,  out bool isSystemCheck, out bool isActuatorCheck)
        {
            // Stays 0 unless a connection value is read, and it decides below whether the MEXE IDs
            // replace SID0 and SID1.
            int connectEnable = 0;

            // 初期化
            isSeriesCheck = true;
            // All flags start true, so any comparison that a path skips leaves its flag reporting
            // a match.
            isSystemCheck = true;
            isActuatorCheck = true;

            // V1 needs six command keys: index 0 for PID and SID, then indexes 1 to 5 for SID0,
            // SID1, MEXE SID0, MEXE SID1 and the connection value, which are read further below.
            // With any other protocol version string nothing is sent and the values already held
            // are compared as they stand.
            if (protocolVersion == "V1")
            {
                // シリーズと製品のチェック
                string key = (string)cmdKeyList[0];

                // On failure lastError keeps the code from Write unchanged, and the three flags
                // are cleared before false is returned.
                lastError = protMan.Write(key);

                if (lastError == 0)
                {
                    ICommandData data = protMan.GetCommandData(key);
                    // PID comes from ResData23 and SID from ResData01 of the same response.
                    chkSysPid = (ushort)data.ResData23;
                    chkSysSid = (ushort)data.ResData01;
                }
                else
                {
                    // システム一致フラグをFalse
                    isSeriesCheck = false;
                    isSystemCheck = false;
                    isActuatorCheck = false;
                    // Every failed read below ends the same way: all flags false, login key
                    // emptied, protocol version reset, false returned.
                    protMan.LatestLoginCommandKey = "";

                    versionControl.InitilizeProtocolVertion();

                    return false;
                }
            }
            else if (protocolVersion == "V2")
            {
                // シリーズと製品のチェック
                string key = (string)cmdKeyList[0];

                // V2 needs two command keys: index 0 fills PID, SID, SID0, SID1 and the connection
                // value, and index 1 fills MEXE SID0 and SID1.
                lastError = protMan.Write(key);

                if (lastError == 0)
                {
                    VTCommonLib.AddressItem ad = ((VTCommonLib.ProtocolManager2Impl)protMan).GetAddressItem((string)commandKeyNameTable[PID]);
                    chkSysPid = (uint)ad.Data;
                    ad = ((VTCommonLib.ProtocolManager2Impl)protMan).GetAddressItem((string)commandKeyNameTable[SID]);
                    chkSysSid = (uint)ad.Data;
                    ad = ((VTCommonLib.ProtocolManager2Impl)protMan).GetAddressItem((string)commandKeyNameTable[SID0]);
                    chkSysSid0 = (uint)ad.Data;
                    ad = ((VTCommonLib.ProtocolManager2Impl)protMan).GetAddressItem((string)commandKeyNameTable[SID1]);
                    chkSysSid1 = (uint)ad.Data;
                    ad = ((VTCommonLib.ProtocolManager2Impl)protMan).GetAddressItem((string)commandKeyNameTable[CONNECTENC]);
                    connectEnable = ad.Data;                        // 未接続アクチュエータ情報読込み
                }
                else
                {
                    // システム一致フラグをFalse
                    isSeriesCheck = false;
                    isSystemCheck = false;
                    isActuatorCheck = false;
                    protMan.LatestLoginCommandKey = "";

                    versionControl.InitilizeProtocolVertion();

                    return false;
                }

                // An ArrayList index past the number of added keys throws
                // ArgumentOutOfRangeException, so the keys must be added in exactly this order.
                key = (string)cmdKeyList[1];

                // MexeのSID0のチェック
                lastError = protMan.Write(key);
                if (lastError == 0)
                {
                    VTCommonLib.AddressItem ad = ((VTCommonLib.ProtocolManager2Impl)protMan).GetAddressItem((string)commandKeyNameTable[MEXESID0]);
                    chkSysMexeSid0 = (uint)ad.Data;
                    ad = ((VTCommonLib.ProtocolManager2Impl)protMan).GetAddressItem((string)commandKeyNameTable[MEXESID1]);
                    chkSysMexeSid1 = (uint)ad.Data;
                }
                else
                {
                    // システム一致フラグをFalse
                    isSeriesCheck = false;
                    isSystemCheck = false;
                    isActuatorCheck = false;
                    protMan.LatestLoginCommandKey = "";

                    versionControl.InitilizeProtocolVertion();

                    return false;
                }
            }

            // チェック対象と現在のシリーズ／製品ＩＤを比較する

            HeaderItem connectHeader = doc.Header;

            // When PID and SID already match the header, the group lookup and the mode list search
            // are skipped.
            if ((connectHeader.Pid != chkSysPid) || (connectHeader.Sid != chkSysSid))
            {
                // The system is looked up by the header's IDs, not by the values just read.
                SystemItem system = doc.Series.GetSystem(connectHeader.Pid, connectHeader.Sid);

                // システム名がない場合でも同じシステムの場合はそちらに合わす
                if (system.CheckGroupId(chkSysPid, chkSysSid))
                {
                    // If the read IDs belong to the same group, the header system's IDs are
                    // adopted, so both GetSystem and the mode list search below use them.
                    chkSysPid = system.Pid;
                    chkSysSid = system.Sid;
                }
                else
                {
                    isSystemCheck = false;
                    isSeriesCheck = false;
                }

                if (doc.ModeList != null)
                {
                    // Even after a failed system check, a mode list entry with the same pid and
                    // sid restores the series flag, while the system flag stays false; entries are
                    // unboxed as uint, so they must hold uint values.
                    foreach (Hashtable tbl in doc.ModeList)
                    {
                        if (((uint)tbl["pid"] == chkSysPid) && ((uint)tbl["sid"] == chkSysSid))
                        {
                            isSeriesCheck = true;
                            break;
                        }
                    }
                }

                if (!isSeriesCheck)
                {
                    // 現在のシリーズ／製品と一致しないならすぐ帰る。
                    protMan.LatestLoginCommandKey = "";
                }
            }

            // The actuator comparison runs only when series and system both match; otherwise
            // isActuatorCheck keeps its initial true.
            if (isSeriesCheck)
            {
                if (isSystemCheck)
                {
                    // Under V1 the actuator IDs are read only at this point, after series and
                    // system have matched.
                    if (protocolVersion == "V1")
                    {
                        string key = (string)cmdKeyList[1];

                        // SID0のチェック
                        lastError = protMan.Write(key);
                        if (lastError == 0)
                        {
                            ICommandData data = protMan.GetCommandData(key);
                            chkSysSid0 = (ushort)data.ResData;
                        }
                        else
                        {
                            // システム一致フラグをFalse
                            isSeriesCheck = false;
                            isSystemCheck = false;
                            isActuatorCheck = false;
                            protMan.LatestLoginCommandKey = "";

                            versionControl.InitilizeProtocolVertion();

                            return false;
                        }
                        key = (string)cmdKeyList[2];
                        // SID1のチェック
                        lastError = protMan.Write(key);
                        if (lastError == 0)
                        {
                            ICommandData data = protMan.GetCommandData(key);
                            chkSysSid1 = (ushort)data.ResData;
                        }
                        else
                        {
                            // システム一致フラグをFalse
                            isSeriesCheck = false;
                            isSystemCheck = false;
                            isActuatorCheck = false;
                            protMan.LatestLoginCommandKey = "";

                            versionControl.InitilizeProtocolVertion();

                            return false;
                        }
                        key = (string)cmdKeyList[3];
                        // MexeのSID0のチェック
                        lastError = protMan.Write(key);
                        if (lastError == 0)
                        {
                            ICommandData data = protMan.GetCommandData(key);
                            chkSysMexeSid0 = (ushort)data.ResData;
                        }
                        else
                        {
                            // システム一致フラグをFalse
                            isSeriesCheck = false;
                            isSystemCheck = false;
                            isActuatorCheck = false;
                            protMan.LatestLoginCommandKey = "";

                            versionControl.InitilizeProtocolVertion();

                            return false;
                        }
                        key = (string)cmdKeyList[4];
                        // MexeのSID1のチェック
                        lastError = protMan.Write(key);
                        if (lastError == 0)
                        {
                            ICommandData data = protMan.GetCommandData(key);
                            chkSysMexeSid1 = (ushort)data.ResData;
                        }
                        else
                        {
                            // システム一致フラグをFalse
                            isSeriesCheck = false;
                            isSystemCheck = false;
                            isActuatorCheck = false;
                            protMan.LatestLoginCommandKey = "";

                            versionControl.InitilizeProtocolVertion();

                            return false;
                        }
                        key = (string)cmdKeyList[5];// 未接続アクチュエータ情報読込み
                        lastError = protMan.Write(key);
                        if (lastError == 0)
                        {
                            ICommandData data = protMan.GetCommandData(key);
                            connectEnable = (ushort)data.ResData;
                        }
                        else
                        {
                            // システム一致フラグをFalse
                            isSeriesCheck = false;
                            isSystemCheck = false;
                            isActuatorCheck = false;
                            protMan.LatestLoginCommandKey = "";

                            versionControl.InitilizeProtocolVertion();

                            return false;
                        }
                    }

                    // 接続しているアクチュエータがない場合はMexe用に比較
                    if (connectEnable == 0 && chkSysSid0 != 1)
                    {
                        // Reached when connectEnable is 0 and SID0 is not 1; for example, SID0
                        // read as 3 with MEXE SID0 5 makes the header SID0 be compared with 5, and
                        // the substituted values also stay in the fields that GetSystem returns.
                        chkSysSid0 = chkSysMexeSid0;
                        chkSysSid1 = chkSysMexeSid1;
                    }

                    // A direct cast, so a header that is not a HeaderItem2 throws
                    // InvalidCastException here.
                    HeaderItem2 connectLatestHeader = (HeaderItem2)connectHeader;

                    if (connectLatestHeader.Sid0 != chkSysSid0)
                    {
                        isActuatorCheck = false;
                    }
                }
            }

            // システム確認2が指定された場合

            if (regMan.GetRegistryValue("ComOption", regKeyName) == "True")
            {
                // The registry value must equal "True" exactly, and SID1 is compared only when all
                // three flags are still true.
                if (isSeriesCheck)
                {
                    if (isSystemCheck)
                    {
                        if (isActuatorCheck)
                        {
                            // 指定したﾚｼﾞｽﾄﾘﾊﾟﾗﾒｰﾀがTrueの場合には、
                            // Sidの下一桁判別を行う。
                            // 判別の結果 Sid1 が一致しない場合は
                            // isActuatorCheck = falseを戻す。

                            HeaderItem2 connectLatestHeader = (HeaderItem2)connectHeader;

                            if (connectLatestHeader.Sid1 != chkSysSid1)
                            {
                                isActuatorCheck = false;
                            }
                        }
                    }
                }
            }

            // Any mismatch clears the login key and resets the protocol version, yet the method
            // still returns true because all reads succeeded.
            if (!isSeriesCheck || !isSystemCheck || !isActuatorCheck)
            {
                protMan.LatestLoginCommandKey = "";

                versionControl.InitilizeProtocolVertion();
            }

            return true;
        }

        /// <summary>
        /// 接続しているシステム情報の取得
        /// </summary>
        /// <returns>SystemItemの新しいインスタンス</returns>
        public override SystemItem GetSystem()
        {
            // Only the four IDs carry data, after any group or MEXE substitution above; the text
            // fields are empty and the last argument is null.
            return new SystemItem2("", "", chkSysPid, chkSysSid, "", "", "", null) { Sid0 = chkSysSid0, Sid1 = chkSysSid1 };
        }

        /// <summary>
        /// チェック用コマンドキーの追加
        /// </summary>
        /// <param name="cmdKey">コマンドキー</param>
        public virtual void AddSearchCommandKey(string cmdKey)
        {
            // 検索コマンドのコマンドキー
            cmdKeyList.Add(cmdKey);
        }

        /// <summary>
        /// 判断するレジストリキーの登録
        /// </summary>
        /// <param name="regKey">レジストリキー</param>
        /// <returns>true = 正常 false = 異常</returns>
        public virtual bool SetRegKey(string regKey)
        {
            // Always succeeds; a later call replaces the earlier key.
            regKeyName = regKey;

            return true;
        }

        /// <summary>
        /// 変換テーブルを検索し、errorCodeをVT1用のエラーコードに変換する。
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        /// <returns>変換されたエラーコード(VT1用エラーコード)</returns>
        private int GetLastError(int errorCode)
        {
            // Example: 290 becomes 290 + 402653184 + 40894464 = 443547938.
            return (errorCode + 402653184 + 40894464);
        }

        /// <summary>
        /// 変換されたエラーコードをlastErrorに格納する。
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
