/*
 * Fills the shared search table with identification data read from each target axis, one new
 * SearchSystemItem2 per axis. The ProtocolVersion string picks how values are read. "V1" sends six
 * commands from cmdKeyList in a fixed order and reads each response word. "V2" writes two
 * commands, then reads address items through keys mapped in commandKeyNameTable, which
 * SetCommandKeyName can remap. Failures whose low 16 bits are listed in unConnectionErrorCodeList
 * are tolerated; any other failure halts the progress dialog and ends the loop.
 * searchCompleteEvent is set once the loop exits.
 */
namespace VT1Lib
{
    using System.Collections;

    using MEXE02CommonLib;
    using VTCommonLib;

    /// <summary>
    /// VT1の接続先自動判別クラス(拡張仕様)のインスタンスを管理するクラスです。
    /// </summary>
    public class SystemSearchLogicExImpl : SystemSearchLogicImpl, IProtocolVersion, ILastError, ICommandKeyName2
    {
        /// <summary>
        /// Logical key names for the values read during a search; the constructor maps each name to
        /// itself in commandKeyNameTable.
        /// </summary>
        protected const string PID = "PID";

        protected const string SID = "SID";

        protected const string SID0 = "SID0";

        protected const string SID1 = "SID1";

        protected const string MEXESID0 = "MEXESID0";

        protected const string MEXESID1 = "MEXESID1";

        /// <summary>
        /// The constructor does not seed this key, so its mapping exists only if SetCommandKeyName
        /// adds it.
        /// </summary>
        protected const string CONNECTENC = "CONNECTENC";

        protected const string CPU = "CPU";

        protected const string VER = "VER";

        /// <summary>
        /// Compared exactly against "V1" and "V2"; with the empty default neither branch runs, and
        /// each axis gets an unfilled item.
        /// </summary>
        protected string protocolVersion = string.Empty;

        /// <summary>
        /// Maps a logical key name to the address-map key used by the V2 path to look up each
        /// value.
        /// </summary>
        protected Hashtable commandKeyNameTable = new Hashtable();

        public SystemSearchLogicExImpl(string protManName, IProtocolManager protMan)
            : base(protManName, protMan)
        {
            // Hashtable.Add throws on a duplicate key, so each name is added once here and later
            // changes go through SetCommandKeyName.
            this.commandKeyNameTable.Add(PID, PID);
            this.commandKeyNameTable.Add(SID, SID);
            this.commandKeyNameTable.Add(SID0, SID0);
            this.commandKeyNameTable.Add(SID1, SID1);
            this.commandKeyNameTable.Add(MEXESID0, MEXESID0);
            this.commandKeyNameTable.Add(MEXESID1, MEXESID1);
            this.commandKeyNameTable.Add(CPU, CPU);
            this.commandKeyNameTable.Add(VER, VER);
        }

        #region IProtocolVersion メンバ

        /// <summary>
        /// プロトコルのバージョン情報を表します。
        /// </summary>
        public string ProtocolVersion
        {
            get
            {
                return this.protocolVersion;
            }
            set
            {
                this.protocolVersion = value;
            }
        }


        #endregion

        #region ICommandKeyName2 メンバ
        /// <summary>
        /// 接続先自動判別に必要となるコマンドのキー名を追加します。
        /// </summary>
        /// <param name="name">キー名</param>
        /// <param name="addrMapKey">キー名に対応したアドレスマップのキー名</param>
        /// <returns>登録できた場合はtrueを返します。</returns>
        public bool SetCommandKeyName(string name, string addrMapKey)
        {
            // Replaces an existing mapping or adds a new one, so repeated calls with the same name
            // never throw; the method returns true in both cases.
            if (this.commandKeyNameTable.ContainsKey(name))
            {
                this.commandKeyNameTable[name] = addrMapKey;
            }
            else
            {
                this.commandKeyNameTable.Add(name, addrMapKey);
            }

            return true;
        }

        #endregion

        /// <summary>
        /// 接続先自動判別ロジックのスレッドメソッドです。
        /// </summary>
        public override void CheckSystemThread()
        {
            // Enumerates a clone because the loop assigns searchTable[axis]; changing the
            // Hashtable being enumerated would make the enumerator throw.
            Hashtable synchroTable = (Hashtable)this.searchTable.Clone();

            // 通信対象軸の数だけ通信
            foreach (int axis in synchroTable.Keys)
            {
                // 中断要求が発生の場合スレッド処理を終了
                if (this.cancelFlg)
                {
                    break;
                }

                // Fields not read because of a tolerated error keep their default values.
                SearchSystemItem2 item = new SearchSystemItem2();

                // The V1 path depends on cmdKeyList order: index 0 is the PID/SID request, indexes
                // 1 to 4 are SID0, SID1, MEXE SID0 and MEXE SID1, and index 5 is the encoder
                // check.
                if (this.protocolVersion == "V1")
                {
                    string key;

                    // Pid要求
                    key = (string)this.cmdKeyList[0];

                    if (this.cancelFlg)
                    {
                        break;
                    }

                    // SendCommand returns false only for a non-tolerated error. After a tolerated
                    // error it returns true, and the response data is still read below.
                    if (this.SendCommand(key) == false)
                    {
                        break;
                    }

                    ICommandData data = this.protMan.GetCommandData(key);
                    // The ushort cast keeps only the low 16 bits, so 0x12345 becomes 0x2345 before
                    // widening to uint. PID and SID come from separate words of the same response.
                    item.Pid = (uint)(ushort)data.ResData23;
                    item.Sid = (uint)(ushort)data.ResData01;

                    // Sid0
                    key = (string)this.cmdKeyList[1];

                    if (this.cancelFlg)
                    {
                        break;
                    }

                    if (this.SendCommand(key) == false)
                    {
                        break;
                    }

                    ICommandData data2 = this.protMan.GetCommandData(key);
                    item.Sid0 = (uint)(ushort)data2.ResData;

                    // Sid1
                    key = (string)this.cmdKeyList[2];

                    if (this.cancelFlg)
                    {
                        break;
                    }

                    if (this.SendCommand(key) == false)
                    {
                        break;
                    }

                    ICommandData data3 = this.protMan.GetCommandData(key);
                    item.Sid1 = (uint)(ushort)data3.ResData;

                    // MexeSid0
                    key = (string)this.cmdKeyList[3];

                    if (this.cancelFlg)
                    {
                        break;
                    }

                    if (this.SendCommand(key) == false)
                    {
                        break;
                    }

                    ICommandData data4 = this.protMan.GetCommandData(key);
                    item.MexeSid0 = (uint)(ushort)data4.ResData;

                    // MexeSid1
                    key = (string)this.cmdKeyList[4];

                    if (this.cancelFlg)
                    {
                        break;
                    }

                    if (this.SendCommand(key) == false)
                    {
                        break;
                    }

                    ICommandData data5 = this.protMan.GetCommandData(key);
                    item.MexeSid1 = (uint)(ushort)data5.ResData;

                    // パルスエンコーダ有り無しエラーチェック
                    key = (string)this.cmdKeyList[5];

                    if (this.cancelFlg)
                    {
                        break;
                    }

                    if (this.SendCommand(key) == false)
                    {
                        break;
                    }

                    ICommandData data6 = this.protMan.GetCommandData(key);
                    // Encoder presence comes from the sixth command and is stored as int rather
                    // than uint.
                    item.EncoderConection = (int)(ushort)data6.ResData;
                }
                else if (this.protocolVersion == "V2")
                {
                    string key;

                    // Pid要求
                    key = (string)this.cmdKeyList[0];

                    // The write result is stored in lastError before the cancel check, so a
                    // cancelled search still reports the last write status.
                    this.lastError = this.protMan.Write(key);

                    if (this.cancelFlg)
                    {
                        break;
                    }

                    if (this.lastError == 0)
                    {
                        // The V2 path casts protMan to ProtocolManager2Impl; any other manager
                        // type makes this cast throw.
                        AddressItem item1 = ((ProtocolManager2Impl)this.protMan).GetAddressItem((string)this.commandKeyNameTable[PID]);
                        item.Pid = (uint)item1.Data;

                        item1 = ((ProtocolManager2Impl)this.protMan).GetAddressItem((string)this.commandKeyNameTable[SID]);
                        item.Sid = (uint)item1.Data;

                        item1 = ((ProtocolManager2Impl)this.protMan).GetAddressItem((string)this.commandKeyNameTable[SID0]);
                        item.Sid0 = (uint)item1.Data;

                        item1 = ((ProtocolManager2Impl)this.protMan).GetAddressItem((string)this.commandKeyNameTable[SID1]);
                        item.Sid1 = (uint)item1.Data;

                        item1 = ((ProtocolManager2Impl)this.protMan).GetAddressItem((string)this.commandKeyNameTable[CONNECTENC]);
                        item.EncoderConection = item1.Data;

                        item1 = ((ProtocolManager2Impl)this.protMan).GetAddressItem((string)this.commandKeyNameTable[CPU]);
                        item.Cpu = (uint)item1.Data;

                        item1 = ((ProtocolManager2Impl)this.protMan).GetAddressItem((string)this.commandKeyNameTable[VER]);
                        item.Ver = (uint)item1.Data;
                    }
                    else
                    {
                        // Only the low 16 bits are matched against the tolerated list, so
                        // 0x00030005 is checked as 5.
                        int errorCode = this.lastError & 0xFFFF;

                        if (this.unConnectionErrorCodeList.Contains(errorCode) == false)
                        {
                            this.prgDlg.Discontinu();
                            break;
                        }
                    }

                    // In V2, cmdKeyList[1] is the command that supplies the two MEXE SID values,
                    // unlike the V1 order.
                    key = (string)this.cmdKeyList[1];

                    // MexeSid0
                    this.lastError = this.protMan.Write(key);

                    if (this.cancelFlg)
                    {
                        break;
                    }

                    if (this.lastError == 0)
                    {
                        AddressItem item1 = ((ProtocolManager2Impl)this.protMan).GetAddressItem((string)this.commandKeyNameTable[MEXESID0]);
                        item.MexeSid0 = (uint)item1.Data;

                        // MexeSid1
                        item1 = ((ProtocolManager2Impl)this.protMan).GetAddressItem((string)this.commandKeyNameTable[MEXESID1]);
                        item.MexeSid1 = (uint)item1.Data;
                    }
                    else
                    {
                        int errorCode = this.lastError & 0xFFFF;

                        if (this.unConnectionErrorCodeList.Contains(errorCode) == false)
                        {
                            this.prgDlg.Discontinu();
                            break;
                        }
                    }
                }

                // A partly filled item is still stored after tolerated errors. A break earlier in
                // this iteration leaves the axis's previous entry unchanged.
                this.searchTable[axis] = item;

                if (this.getStringLgc != null)
                {
                    // GetString works on the manager's current axis. The axis is switched to the
                    // searched one and then restored, so the caller's axis setting is not lost.
                    int protAxis = this.protMan.GetAxis();
                    this.protMan.SetAxis(axis);
                    string addStr = this.getStringLgc.GetString();
                    this.protMan.SetAxis(protAxis);

                    // A null string counts as failure. Its error replaces lastError, and the
                    // search stops.
                    if (addStr == null)
                    {
                        this.lastError = this.getStringLgc.LastError;
                        this.prgDlg.Discontinu();
                        break;
                    }

                    item.AdditionalStrings = addStr;
                }

                // Marks that at least one axis finished and advances the progress dialog by one
                // step.
                this.isFinedFlg = true;
                this.prgDlg.Continue();
            }

            // Reached on normal completion, cancellation or any break, so a thread waiting on this
            // event is released.
            this.searchCompleteEvent.Set();
        }

        /// <summary>
        /// Writes one command and records its status in lastError. It returns true on success or on
        /// a tolerated no-connection code, and false after halting the dialog.
        /// </summary>
        private bool SendCommand(string command)
        {
            this.lastError = this.protMan.Write(command);
            if (this.lastError != 0)
            {
                int errorCode = this.lastError & 0xFFFF;

                if (this.unConnectionErrorCodeList.Contains(errorCode) == false)
                {
                    this.prgDlg.Discontinu();
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns errorCode plus two fixed constants. Int addition is unchecked here by default,
        /// so a large input wraps around.
        /// </summary>
        private int GetLastError(int errorCode)
        {
            return (int)(errorCode + 402653184 + 29032448);
        }

        /// <summary>
        /// Stores the offset code from GetLastError in lastError.
        /// </summary>
        private void SetLastError(int errorCode)
        {
            this.lastError = this.GetLastError(errorCode);
        }
    }
}
