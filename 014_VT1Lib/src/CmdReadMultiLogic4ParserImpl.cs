/*
 * Builds a CmdReadMultiLogic4 from an XML configuration element and registers the commands it
 * reads with the shared protocol manager. Parse requires an axisbankman attribute naming the
 * axis-bank manager in gm, creates the read object around that manager, and passes the element to
 * the base parser. Child elements are handled by the three handlers added in the constructor and
 * by the overrides below. Axis-order elements feed per-axis key strings to the read object, and
 * command-key-2 elements map address keys to command keys. Read-command elements register
 * CommandData2 objects with the protocol manager. A bank element sets a base address and key
 * prefix that commandkyAddressChange uses to rebase address map keys.
 */
using System;
using System.Xml;
using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
    public class CmdReadMultiLogic4ParserImpl : VT1ParserImpl
    {
        public CmdReadMultiLogic4ParserImpl()
        {
            //要素名とオペレーションの対を格納
            this.parseElementTable.Add("versioncontrol", new ParseElement(ParseVersionControl));
            this.parseElementTable.Add("bank", new ParseElement(ParseBank));
            this.parseElementTable.Add("axisorder", new ParseElement(ParseAxisOrder));
     



        }

        /// <summary>
        /// Base address set by ParseBank: the value attribute shifted up 16 bits. It stays 0 until
        /// a bank element is seen.
        /// </summary>
        private int bank;
        /// <summary>
        /// Key prefix that commandkyAddressChange rebases. It stays null until a bank element is
        /// seen, and while null no key is rebased.
        /// </summary>
        private string bankCommand;


        /// <summary>
        /// Xmlの解析処理を行う
        /// </summary>
        /// <param name="element">
        /// XmlElementクラスのインスタンス
        /// </param>
        public override bool Parse(XmlElement element)
        {
            this.lastError = 0;

            string axisBank = element.GetAttribute("axisbankman");
            // Required: a missing or empty attribute fails with 393, which gives 0x581A0000 +
            // 0x189 = 0x581A0189.
            if (axisBank.Equals(""))
            {
                SetLastError(393);
                return false; 
            }


            // as gives null when the property is absent or of another type, and that null is
            // passed on to the read object.
            AxisBankInfoManagerImpl axisBnakMan  = this.gm.GetProperty(axisBank) as AxisBankInfoManagerImpl;

            IProtocolManager protocolMan;
            protocolMan = (IProtocolManager)this.gm.GetProperty("ProtocolManager");


            this.synthesisObject = new CmdReadMultiLogic2Impl(protocolMan, axisBnakMan);
            


            string viewManName = element.GetAttribute("viewmanname");

            // The read object has to exist before base.Parse, because the handlers cast
            // synthesisObject to CmdReadMultiLogic4.
            this.synthesisObject = new CmdReadMultiLogic4(protocolMan,viewManName, axisBnakMan);



            this.util = new VT1ParserUtil(this.gm);

            return base.Parse(element);
        }


        protected virtual bool ParseAxisOrder(System.Xml.XmlElement element)
        {
            try
            {
                // commandky holds the whole pipe-separated per-axis string, such as "A||C", and it
                // is stored as given.
                string commandKy  = element.GetAttribute("commandky");

                bool ret = ((CmdReadMultiLogic4)this.synthesisObject).SetAxisOrder(commandKy);

                if (!ret)
                {
                    this.lastError = ((CmdReadMultiLogic4)this.synthesisObject).LastError;
                }

                return ret;
            }
            catch
            {
                SetLastError(290);
                return (false);
            }
        }
        public override object GetParseSynsesisObject()
        {
            return this.synthesisObject;
        }

        /// <summary>
        /// ReadMultiコマンド解析
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        protected override bool ParseGeneralCommand(XmlElement element)
        {

            try
            {
                string commandKy = element.GetAttribute("commandky");
                if (commandKy.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }

                ((CmdReadMultiLogic4)this.synthesisObject).SetCmdKey(commandKy);

                IProtocolManager protocolMan;
                protocolMan = (IProtocolManager)gm.GetProperty("ProtocolManager");

                // The util registers the command data with the protocol manager. ReadData draws
                // its keys only from axis orders and the command-key-2 map, not from this element.
                bool ret = ((VT1ParserUtil)this.util).ParseGeneralCommand(element, protocolMan);
                if (!ret)
                {
                    this.lastError = util.LastError;
                }

                return ret;
            }
            catch
            {
                SetLastError(290);
                return (false);
            }

        }
        /// <summary>
        /// ReadMultiコマンド解析
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        protected override bool ParseGeneralCommand3(XmlElement element)
        {

            try
            {
                // Same steps as ParseGeneralCommand, delegating to ParseGeneralCommand3 of the
                // util.
                string commandKy  = element.GetAttribute("commandky");
                if (commandKy.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }

                ((CmdReadMultiLogic4)this.synthesisObject).SetCmdKey(commandKy);

                IProtocolManager protocolMan;
                protocolMan = (IProtocolManager)gm.GetProperty("ProtocolManager");

                bool ret = ((VT1ParserUtil)this.util).ParseGeneralCommand3(element, protocolMan);
                if (!ret)
                {
                    this.lastError = util.LastError;
                }

                return ret;
            }
            catch
            {
                SetLastError(290);
                return (false);
            }

        }

        protected override bool ParseCommandKey2(XmlElement element)
        {
            try
            {
                string name = element.GetAttribute("name");

                string addrPapKey = element.GetAttribute("addrmapkey");


                // Both attributes are required, and either one missing fails with 289, which gives
                // 0x581A0121.
                if (name.Equals("") || addrPapKey.Equals(""))
                {
                    SetLastError(289);
                    return false;
                }

                // An existing name is overwritten, so the last element for a name decides which
                // command keys ReadData sends for it.
                bool ret = ((CmdReadMultiLogic4)this.synthesisObject).SetCommandKey2Name(name, addrPapKey);
                if (!ret)
                {
                    this.lastError = ((ICommandKeyName2)this.synthesisObject).LastError;
                }

                return ret;
            }
            catch
            {
                // Exceptions here report 864 rather than the 290 used by most other handlers.
                SetLastError(864);
                return false;
            }

        }

        /// <summary>
        /// 全アドレス指定読取りコマンドタグ
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        protected override bool ParseFullAddressReadCommand(XmlElement element)
        {
            try
            {
                IProtocolManager protMan;
                protMan = (IProtocolManager)this.gm.GetProperty("ProtocolManager");

                string commandKy = element.GetAttribute("commandky");
                string cmd = element.GetAttribute("cmd");
                string cmdMapKey = element.GetAttribute("addrmapkey");

                // All three attributes are required, and any one missing fails with 289.
                if (commandKy.Equals("") || cmd.Equals("") || cmdMapKey.Equals(""))
                {
                    SetLastError(289);
                    return (false);
                }

                // The packet formatter takes the command byte parsed from the cmd hex text.
                CommandData2 cmdData = new CommandData2(
                    new FullAddressReadPacketFormatterImpl(
                    util.ByteParseHex(cmd)));

                // Each pipe-separated address key is rebased against the current bank and then
                // added in the given order.
                string[] cmdKeyAry = cmdMapKey.Split('|');
                for (int cnt = 0; cnt < cmdKeyAry.Length; cnt++)
                {
                    cmdKeyAry[cnt] = commandkyAddressChange(cmdKeyAry[cnt]);
                    cmdData.AddAddressMapKey(cmdKeyAry[cnt]);
                }

                // The key is not passed to the read object here. ReadData sends it only when an
                // axis order names it or a command-key-2 value contains it.
                bool ret = protMan.AddCommandData(commandKy, cmdData);
                if (!ret)
                {
                    this.lastError = ((ILastError)protMan).LastError;
                    return ret;
                }

                return ret;
            }
            catch
            {
                SetLastError(290);
                return false;
            }
        }


        /// <summary>
        /// 単一アドレス指定読取りコマンド解析
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        protected override bool ParseSingleReadCommand(XmlElement element)
        {
            try
            {
                string commandKy = element.GetAttribute("commandky");


                if (commandKy.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }

                IProtocolManager protocolMan;
                protocolMan = (IProtocolManager)gm.GetProperty("ProtocolManager");

                ((CmdReadMultiLogic4)this.synthesisObject).SetCommandKeyName(commandKy);

                // The name was added once to the read object's current version list before the
                // util registers the command data.
                bool ret = ((VT1ParserUtil)this.util).ParseSingleReadCommand(element, protocolMan);
                if (!ret)
                {
                    this.lastError = util.LastError;
                }
                return ret;
            }
            catch
            {
                SetLastError(290);
                return (false);
            }
        }

        /// <summary>
        /// 非アドレス指定読取りコマンド解析
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        protected override bool ParseNonAddressReadCommand(XmlElement element)
        {
            try
            {
                IProtocolManager protMan;
                protMan = (IProtocolManager)this.gm.GetProperty("ProtocolManager");

                string commandKy = element.GetAttribute("commandky");
                string cmd = element.GetAttribute("cmd");
                string cmdMapKey = element.GetAttribute("addrmapkey");

                if (commandKy.Equals("") || cmd.Equals("") || cmdMapKey.Equals(""))
                {
                    SetLastError(289);
                    return (false);
                }

                CommandData2 cmdData = new CommandData2(
                    new NonAddressReadPacketFormatterImpl(
                    util.ByteParseHex(cmd)));

                string[] cmdKeyAry = cmdMapKey.Split('|');
                for (int cnt = 0; cnt < cmdKeyAry.Length; cnt++)
                {
                    cmdKeyAry[cnt] = commandkyAddressChange(cmdKeyAry[cnt]);
                    cmdData.AddAddressMapKey(cmdKeyAry[cnt]);
                }

                // length is optional hex. When given, the command covers that many consecutive
                // addresses, starting at the first map key.
                string lengthAry = element.GetAttribute("length");

                if (!lengthAry.Equals(""))
                {
                    int intLength = this.util.Int32ParseHex(lengthAry);

                    // Requires the protocol manager to be a ProtocolManager2Impl. Otherwise the
                    // cast throws and the handler fails with 290.
                    AddressItem adItem = ((ProtocolManager2Impl)protMan).GetAddressItem(cmdKeyAry[0]);
                    // For example, length "3" with the first key at full address 0x100 adds the
                    // names at 0x101 and 0x102. A length of 0 or 1 adds nothing more.
                    int headAdd = adItem.FullAddress + 1;

                    for (int cnt = 0; cnt < intLength - 1; cnt++)
                    {
                        adItem = ((ProtocolManager2Impl)protMan).GetAddressItem(headAdd + cnt);
                        cmdData.AddAddressMapKey(adItem.Name);

                    }




                }

                bool ret = protMan.AddCommandData(commandKy, cmdData);
                if (!ret)
                {
                    this.lastError = ((ILastError)protMan).LastError;
                    return ret;
                }

                return ret;
            }
            catch
            {
                SetLastError(290);
                return false;
            }
        }

        /// <summary>
        /// バージョン管理解析
        /// </summary>
        /// <param name="element">
        /// 設定ファイルから抜き出されたXMLエレメント
        /// </param>
        /// <returns></returns>true:成功
        protected override bool ParseProtocol(XmlElement element)
        {
            try
            {
            
                IProtocolManager protMan;
                protMan = (IProtocolManager)this.gm.GetProperty("ProtocolManager");
                
                string version = element.GetAttribute("version");
                if (version.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }
                // Registering before base.Parse makes this version's list current in the read
                // object while the nested elements are parsed.
                protMan.AddCommandVersionTable(version);

                ((CmdReadMultiLogic4)this.synthesisObject).AddCommandVersionTable(version);

                return base.Parse(element);

            }
            catch
            {
                SetLastError(290);
                return (false);
            }
        }

        protected virtual bool ParseBank(System.Xml.XmlElement element)
        {
            try
            {
                string pba = element.GetAttribute("value");
                string com = element.GetAttribute("commandky");

                // value and commandky are both required. A missing one fails with 290, while an
                // exception fails with 864.
                if (pba.Equals("") || com.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }

                // Appending four zeros to the hex text shifts the value up 16 bits, so value "12"
                // gives 0x120000.
                string pba2 = pba + "0000";
                bank = util.Int32ParseHex(pba2);

                // Both fields outlive this element, so every later read-command element is rebased
                // with this bank until another bank element replaces it.
                bankCommand = com;

                // Child elements are parsed only after the bank is set, so their keys are rebased
                // too.
                return base.Parse(element);
            }
            catch
            {
                SetLastError(864);
                return false;
            }
        }


        private string commandkyAddressChange(string cmdky)
        {
            // Only keys that begin with the bank prefix are changed. The rest of such a key must
            // be decimal digits, because int.Parse otherwise throws and the calling handler
            // reports 290.
            if (bankCommand != null && cmdky.IndexOf(bankCommand) == 0)
            {
                string offsetText = cmdky.Remove(0, bankCommand.Length);
                int address = bank + int.Parse(offsetText);
                // For example, prefix "D", bank 0x120000 (1179648) and key "D5" give "D1179653".
                // The new address is written in decimal.
                cmdky = bankCommand + address;
            }
            return cmdky;
        }


        protected virtual bool ParseVersionControl(XmlElement element)
        {
            try
            {
                string name = element.GetAttribute("name");
                if (name.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }
                VersionControl verMan;
                // A missing property gives null. The call below then throws, and the catch turns
                // that into 290.
                verMan = (VersionControl)this.gm.GetProperty(name);

                //マネージャにバージョン制御を登録する
                bool result = verMan.AddProtocolVersionControl((IProtocolVersion)this.synthesisObject);
                if (!result)
                {
                    this.lastError = ((IProtocolVersion)this.synthesisObject).LastError;
                }

                ((IProtocolVersion)this.synthesisObject).ProtocolVersion = verMan.ProtocolVersion;

                return result;
            }
            catch
            {
                SetLastError(290);
                return (false);
            }
        }
        private int GetLastError(int errorCode)
        {
            // For example, 290 gives 0x581A0000 + 0x122 = 0x581A0122.
            return errorCode + 0x58000000 + 0x1A0000;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
