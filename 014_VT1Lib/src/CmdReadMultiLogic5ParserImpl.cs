/*
 * Builds a CmdReadMultiLogic5 from an XML description and registers the matching command data with
 * the protocol manager taken from gm. Parse creates the logic object first, then base.Parse
 * dispatches elements to the handlers here. Each command handler registers its command key with
 * the logic, so ReadData later sends it, and most also add command data to the protocol manager,
 * directly or through VT1ParserUtil. A protocol element registers its version in both the protocol
 * manager and the logic before its contents are parsed, so the keys that follow land in that
 * version's list. A bank element sets a prefix and an offset that the two address read handlers
 * use to rewrite matching address map keys.
 */
using System;
using System.Xml;
using MEXE02CommonLib;
using VTCommonLib;
using System.Collections.Generic;

namespace VT1Lib
{
    /// <summary>
    /// 多変数ラダー実装追加パラメータ
    /// </summary>
    public class CmdReadMultiLogic5ParserImpl : VT1ParserImpl
    {
        /// <summary>
        /// Kept between Parse calls; an element without a viewmanname attribute reuses the previous
        /// value, starting from the empty string.
        /// </summary>
        protected string viewManName = "";

        //ラダー参照アドレス禁止命令
        List<string> prohibidCmd = new List<string>() { "0x15", "0x16", "0x32", "0x33", "0x43" };

        public CmdReadMultiLogic5ParserImpl() {
            // Adds versioncontrol and bank to the handler table used by base.Parse, next to the
            // handlers inherited from the base parser.
            parseElementTable.Add("versioncontrol", new ParseElement(ParseVersionControl));
            // 通常領域における拡張アドレスの挙動を変更
            parseElementTable.Add("bank", new ParseElement(ParseBank));
        }

        /// <summary>
        /// 一部エレメントの変更
        /// </summary>
        public override bool Parse(XmlElement element) {
            lastError = 0;
            string viewManName = element.GetAttribute("viewmanname");
            if (viewManName != "") {
                this.viewManName = viewManName;
            }
            IProtocolManager protMan = (IProtocolManager)gm.GetProperty("ProtocolManager");
            // A new logic object is created on every Parse call, so keys and versions collected by
            // an earlier call are not carried over.
            synthesisObject = new CmdReadMultiLogic5(protMan, this.viewManName);
            util = new VT1ParserUtil(gm);
            return base.Parse(element);
        }
        public override object GetParseSynsesisObject() {
            return synthesisObject;
        }
        /// <summary>
        /// 基本的なコマンド要素の解析
        /// </summary>
        protected override bool ParseGeneralCommand(System.Xml.XmlElement element) {
            try {
                // コマンドが禁止命令に存在する場合はエラーとせず通過させる
                string cmd = element.GetAttribute("cmd");
                // Matching is by exact string, so "0x15" is skipped but "0X15" or "15" is not. A
                // skipped command registers no key and no command data.
                if (prohibidCmd.Contains(cmd))
                {
                    return true;
                }

                // An empty commandky fails with ERROR_LV_16 before anything is registered.
                // Otherwise the key goes into the logic's active list before VT1ParserUtil handles
                // the command, and it stays there if that step fails.
                string keyname = element.GetAttribute("commandky");
                if (keyname.Equals("")) {
                    SetLastError(ErrorLevel.ERROR_LV_16);
                    return false;
                }
                ((CmdReadMultiLogic5)synthesisObject).SetCmdKey(keyname);
   
                IProtocolManager protMan = (IProtocolManager)gm.GetProperty("ProtocolManager");
                bool ret = (((VT1ParserUtil)util).ParseGeneralCommand(element, protMan));
                if (!ret) {
                    lastError = util.LastError;
                }
                return ret;
            }
            catch {
                // Any exception inside the handler, including a failed cast of the protocol
                // manager, ends as ERROR_LV_16.
                SetLastError(ErrorLevel.ERROR_LV_16);
                return false;
            }
        }

        /// <summary>
        /// 固定アドレス3指定コマンドの解析
        /// </summary>
        protected override bool ParseGeneralCommand3(System.Xml.XmlElement element)
        {
            try
            {
                // Same key handling as ParseGeneralCommand, but without the prohibited-command
                // check, and delegating to VT1ParserUtil.ParseGeneralCommand3.
                string keyname = element.GetAttribute("commandky");
                if (keyname.Equals(""))
                {
                    SetLastError(ErrorLevel.ERROR_LV_16);
                    return false;
                }

                ((CmdReadMultiLogic5)synthesisObject).SetCmdKey(keyname);

                IProtocolManager protMan = (IProtocolManager)gm.GetProperty("ProtocolManager");
                bool ret = (((VT1ParserUtil)util).ParseGeneralCommand3(element, protMan));
                if (!ret)
                {
                    lastError = util.LastError;
                }
                return ret;
            }
            catch
            {
                SetLastError(ErrorLevel.ERROR_LV_16);
                return false;
            }
        }

        /// <summary>
        /// アドレス展開読みコマンドの解析
        /// </summary>
        protected override bool ParseFullAddressReadCommand(XmlElement element) {
            try {
                IProtocolManager protMan = (IProtocolManager)gm.GetProperty("ProtocolManager");

                //コマンドキーが存在しない
                string keyname = element.GetAttribute("commandky");

                //コマンドが存在しない
                string cmd = element.GetAttribute("cmd");

                //アドレスマップが存在しない
                string addrmap = element.GetAttribute("addrmapkey");

                // All three attributes are required; any missing one fails with ERROR_LV_1, unlike
                // the ERROR_LV_16 used by the other handlers.
                if (keyname.Equals("") ||
                    cmd.Equals("") ||
                    addrmap.Equals("")
                ) {
                    SetLastError(ErrorLevel.ERROR_LV_1);
                    return false;
                }

                // The cmd attribute is read with ByteParseHex and given to the full-address
                // formatter that the command data wraps.
                CommandData2 cmddata = new CommandData2(
                    new FullAddressReadPacketFormatterImpl(util.ByteParseHex(cmd)));
                // Address map keys are separated by '|'. Each one is rewritten by
                // commandkyAddressChange before it is added, in the given order.
                string [] keys = addrmap.Split('|');
                for (int i = 0; i < keys.Length; i++) {
                    keys[i] = commandkyAddressChange(keys[i]);
                    cmddata.AddAddressMapKey(keys[i]);
                }
                // Here the command key reaches the logic only after the protocol manager accepts
                // the command data, so ReadData never sends a rejected key.
                bool ret = protMan.AddCommandData(keyname, cmddata);

                if (!ret) {
                    lastError = ((ILastError)protMan).LastError;
                    return ret;
                }
                //コマンドキーの登録
                if (ret) {
                    ((CmdReadMultiLogic5)synthesisObject).SetCmdKey(keyname);
                }
                return ret;
            }
            catch {
                SetLastError(ErrorLevel.ERROR_LV_16);
                return false;
            }
        }

        /// <summary>
        /// アドレス単純読みコマンドの解析
        /// </summary>
        protected override bool ParseNonAddressReadCommand(XmlElement element) {
            try {
                IProtocolManager protMan = (IProtocolManager)gm.GetProperty("ProtocolManager");

                //コマンドキーが存在しない
                string keyname = element.GetAttribute("commandky");

                //コマンドが存在しない
                string cmd = element.GetAttribute("cmd");

                //アドレスマップが存在しない
                string addrmap = element.GetAttribute("addrmapkey");

                if (keyname.Equals("") ||
                    cmd.Equals("") ||
                    addrmap.Equals("")
                ) {
                    SetLastError(ErrorLevel.ERROR_LV_1);
                    return false;
                }

                // Same setup as the full-address handler, but with the non-address formatter.
                CommandData2 cmddata = new CommandData2(
                    new NonAddressReadPacketFormatterImpl(util.ByteParseHex(cmd)));
                string[] keys = addrmap.Split('|');
                for (int i = 0; i < keys.Length; i++)
                {
                    keys[i] = commandkyAddressChange(keys[i]);
                    cmddata.AddAddressMapKey(keys[i]);
                }

                // レングス数分Dummy追加
                string length = element.GetAttribute("length");
                // The length attribute adds the addresses that follow the first mapped one.
                // Example: length "3" with keys[0] at full address 0x100 adds the names of the
                // items at 0x101 and 0x102; a length of 1 or less adds nothing.
                if (!length.Equals(""))
                {
                    int len = util.Int32ParseHex(length);
                    // Requires the protocol manager to be a ProtocolManager2Impl; otherwise the
                    // cast throws and the handler fails with ERROR_LV_16.
                    var addrData = ((ProtocolManager2Impl)protMan).GetAddressItem(keys[0]);
                    var def_adrs = addrData.FullAddress + 1;
                    for (int i = 0; i < (len - 1); i++)
                    {
                        addrData = ((ProtocolManager2Impl)protMan).GetAddressItem(def_adrs + i);
                        cmddata.AddAddressMapKey(addrData.Name);
                    }
                }

                ((CmdReadMultiLogic5)synthesisObject).SetCmdKey(keyname);

                // Unlike the full-address handler, the key is already in the logic's list before
                // AddCommandData runs, so it stays there if the protocol manager rejects the
                // command.
                bool ret = protMan.AddCommandData(keyname, cmddata);

                if (!ret) {
                    lastError = ((ILastError)protMan).LastError;
                    return ret;
                }
                return ret;
            }
            catch {
                SetLastError(ErrorLevel.ERROR_LV_16);
                return false;
            }
        }

        /// <summary>
        /// 単発読みコマンドの解析
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        protected override bool ParseSingleReadCommand(System.Xml.XmlElement element) {
            try {
                // Registers the key, then lets VT1ParserUtil.ParseSingleReadCommand add the
                // command; any util error is copied into lastError.
                string commandky = element.GetAttribute("commandky");
                if (commandky.Equals("")) {
                    SetLastError(ErrorLevel.ERROR_LV_16);
                    return false;
                }
                ((CmdReadMultiLogic5)synthesisObject).SetCmdKey(commandky);
                IProtocolManager protMan = (IProtocolManager)gm.GetProperty("ProtocolManager");
                bool ret = (((VT1ParserUtil)util).ParseSingleReadCommand(element, protMan));
                if (!ret) {
                    lastError = util.LastError;
                }
                return ret;
            }
            catch {
                SetLastError(ErrorLevel.ERROR_LV_16);
                return false;
            }
        }

        /// <summary>
        /// プロトコル要素の解析
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        protected override bool ParseProtocol(System.Xml.XmlElement element) {
            try {
                IProtocolManager protMan = (IProtocolManager)gm.GetProperty("ProtocolManager");
                // A protocol element without a version fails. Otherwise the version is registered
                // first in the protocol manager and then in the logic, whose active key list
                // becomes that version's before the element's contents are parsed.
                string version = element.GetAttribute("version");
                if (version.Equals("")) {      //バージョンがないファイル
                    SetLastError(ErrorLevel.ERROR_LV_16);
                    return false;
                }
                protMan.AddCommandVersionTable(version);
                ((CmdReadMultiLogic5)synthesisObject).AddCommandVersionTable(version);
                return base.Parse(element);
            }
            catch {
                SetLastError(ErrorLevel.ERROR_LV_16);
                return false;
            }
        }

        /// <summary>
        /// プロトコルバージョン切り替え要素の解析
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        protected virtual bool ParseVersionControl(XmlElement element) {
            try {
                string name = element.GetAttribute("name");
                if (name.Equals("")) {
                    SetLastError(ErrorLevel.ERROR_LV_16);
                    return false;
                }
                // The name attribute selects a property in gm, which must be a VersionControl. A
                // wrong type or a null result throws and ends as ERROR_LV_16.
                VersionControl vctrl = (VersionControl)gm.GetProperty(name);
                bool ret = vctrl.AddProtocolVersionControl(((IProtocolVersion)synthesisObject));
                if (!ret) {
                    lastError = ((ILastError)synthesisObject).LastError;
                }
                ((IProtocolVersion)synthesisObject).ProtocolVersion = vctrl.ProtocolVersion;
                return ret;
            }
            catch {
                SetLastError(ErrorLevel.ERROR_LV_16);
                return false;
            }
        }

        /// <summary>
        /// Offset added to the numeric suffix of matching address keys; set by ParseBank.
        /// </summary>
        private int bank;
        /// <summary>
        /// Prefix an address key must start with to be rewritten. It is null until a bank element
        /// has been parsed, so no rewriting happens before that.
        /// </summary>
        private string bankCommand;
        // 通常領域読み書きにはデフォルト値FFFF0000を使用するが、
        // EXT_SEQ参照時のみ、読み書きアドレスを変更する必要はないため、拡張アドレスを変更する
        protected virtual bool ParseBank(System.Xml.XmlElement element)
        {
            try
            {
                string value = element.GetAttribute("value");
                string commandky = element.GetAttribute("commandky");
                if (value.Equals("") || commandky.Equals(""))
                {
                    SetLastError(ErrorLevel.ERROR_LV_16); return false;     //XMLエラー
                }
                // Four zeros are appended before the hex parse, so value "1" gives 0x10000, i.e.
                // 65536.
                string bank = value + "0000";
                this.bank = util.Int32ParseHex(bank);
                this.bankCommand = commandky;
                // The bank is stored before base.Parse runs on this element, so address keys
                // parsed from then on use it, and it stays in effect for later elements too.
                return base.Parse(element);
            }
            catch
            {
                // Exceptions here report the literal code 864 through SetLastError rather than one
                // of the ErrorLevel constants.
                SetLastError(864); return false;     //例外エラー
            }
        }
        /// <summary>
        /// Rewrites a key that starts with the bank prefix as the prefix plus the bank plus its
        /// suffix, reading the suffix as decimal. Example: prefix "D", bank 65536 and key "D100"
        /// give "D65636". Keys without the prefix come back unchanged, and a non-numeric suffix
        /// throws, which the calling handler reports as ERROR_LV_16.
        /// </summary>
        private string commandkyAddressChange(string cmdky)
        {
            if (bankCommand != null && cmdky.IndexOf(bankCommand) == 0)
            {
                string sub = cmdky.Remove(0, bankCommand.Length);
                int ibank = this.bank + int.Parse(sub);
                cmdky = bankCommand + ibank.ToString();
            }
            return cmdky;
        }
        #region "Error管理"
        /// <summary>
        /// Adds 0x58000000 and 0x200000 to the code, e.g. 864 (0x360) becomes 0x58200360.
        /// </summary>
        private int GetLastError(int errorCode) {
            int level = 0x58000000;
            return (errorCode + level + 0x200000);
        }

        private void SetLastError(int errorCode) {
            lastError = GetLastError(errorCode);
        }
        #endregion
        //2014-02-12
        protected override bool ParseCommandKey2(System.Xml.XmlElement element) {
            // Accepts the element without reading it, so nothing is registered.
            return true;
        }
    }
}
