/*
 * Builds a CmdReadMultiLogic3 from an XML configuration element and registers the commands it
 * reads with the shared protocol manager. Parse reads the viewmanname attribute, creates the read
 * object and a VT1ParserUtil, and passes the element to the base parser. Child elements are
 * handled by the three handlers added to parseElementTable in the constructor and by the overrides
 * below. A version element creates a key list for that version on both the protocol manager and
 * the read object before its children are parsed, so each command key added later is filed under
 * the version it sits in. Failures are reported through lastError, mostly as 290 offset by this
 * class's GetLastError.
 */
using System;
using System.Xml;
using MEXE02CommonLib;
using VTCommonLib;
using System.Collections.Generic;

namespace VT1Lib
{
    public class CmdReadMultiLogic3ParserImpl : VT1ParserImpl
    {
        /// <summary>
        /// ParseGeneralCommand skips elements whose cmd attribute equals one of these strings and
        /// reports them as success, so neither their key nor their command data is registered. The
        /// match is an exact, case-sensitive string compare, so "0X15" or "15" is not skipped.
        /// </summary>
        private List<String> prohibidCmd = new List<String>() { "0x15", "0x16", "0x32", "0x33", "0x43" };
        public CmdReadMultiLogic3ParserImpl()
        {
            //要素名とオペレーションの対を格納
            this.parseElementTable.Add("versioncontrol", new ParseElement(ParseVersionControl));
            this.parseElementTable.Add("registerexcommand", new ParseElement(ParseRegisterExCommand));
            this.parseElementTable.Add("ioexcommand", new ParseElement(ParseIoExCommand));
        }

        /// <summary>
        /// Xmlの解析処理を行う
        /// </summary>
        /// <param name="element">
        /// XmlElementクラスのインスタンス
        /// </param>
        public override bool Parse(XmlElement element)
        {
            this.lastError = 0;

            // An absent attribute gives an empty string, and that empty string is stored as the
            // view manager name.
            string viewManName = element.GetAttribute("viewmanname");

            IProtocolManager protocolMan;
            protocolMan = (IProtocolManager)gm.GetProperty("ProtocolManager");

            // The read object has to exist before base.Parse runs, because every handler below
            // casts synthesisObject to CmdReadMultiLogic3.
            this.synthesisObject = new CmdReadMultiLogic3(protocolMan, viewManName);
            this.util = new VT1ParserUtil(this.gm);

            return base.Parse(element );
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
                string cmd = element.GetAttribute("cmd");
                if (prohibidCmd.Contains(cmd))
                {
                    return true;
                }

                string commandKy  = element.GetAttribute("commandky");
                // Checked before anything is registered: a missing or empty commandky fails with
                // 290.
                if (commandKy.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }

                ((CmdReadMultiLogic3)this.synthesisObject).SetCmdKey(commandKy);


                IProtocolManager protocolMan;
                protocolMan = (IProtocolManager)gm.GetProperty("ProtocolManager");

                // The util builds and registers the command data with the protocol manager. Its
                // result becomes this handler's result, and on failure its error code is copied
                // unchanged. The key has already been added to the current version list at this
                // point.
                bool ret = ((VT1ParserUtil)this.util).ParseGeneralCommand(element, protocolMan);
                if (!ret)
                {
                    this.lastError = util.LastError;
                }

                return ret;
            }
            catch
            {
                // Any exception is reported as 290 instead of propagating. This includes a failed
                // cast of the ProtocolManager property or of synthesisObject.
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
                // Same steps as ParseGeneralCommand, but without the cmd filter, and it delegates
                // to ParseGeneralCommand3 of the util.
                string commandKy  = element.GetAttribute("commandky");
                if (commandKy.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }

                ((CmdReadMultiLogic3)this.synthesisObject).SetCmdKey(commandKy);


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


        /// <summary>
        /// 非アドレス指定読取りコマンド解析
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        protected override bool ParseNonAddressReadCommand(XmlElement element)
        {
            try
            {
                // Same pattern as the other command handlers: reject an empty key, add it to the
                // current version list, then let the util build and register a non-address read
                // command.
                string commandKy = element.GetAttribute("commandky");
                if (commandKy.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }

                ((CmdReadMultiLogic3)this.synthesisObject).SetCmdKey(commandKy);


                IProtocolManager protocolMan;
                protocolMan = (IProtocolManager)gm.GetProperty("ProtocolManager");

                bool ret = ((VT1ParserUtil)this.util).ParseNonAddressReadCommand(element, protocolMan);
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
        /// 全アドレス指定読取りコマンド解析
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        protected override bool ParseFullAddressReadCommand(XmlElement element)
        {
            try
            {
                // Same pattern, with the util building a full-address read command.
                string commandKy = element.GetAttribute("commandky");
                if (commandKy.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }

                ((CmdReadMultiLogic3)this.synthesisObject).SetCmdKey(commandKy);


                IProtocolManager protocolMan;
                protocolMan = (IProtocolManager)gm.GetProperty("ProtocolManager");

                bool ret = ((VT1ParserUtil)this.util).ParseFullAddressReadCommand(element, protocolMan);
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
        /// 単一アドレス指定読取りコマンド解析
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        protected override bool ParseSingleReadCommand(XmlElement element)
        {
            try
            {
                // Same pattern, with the util building a single-address read command.
                string commandKy = element.GetAttribute("commandky");
                if (commandKy.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }

                ((CmdReadMultiLogic3)this.synthesisObject).SetCmdKey(commandKy);


                IProtocolManager protocolMan;
                protocolMan = (IProtocolManager)gm.GetProperty("ProtocolManager");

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
                
                // The version must be non-empty. The same string is registered with both the
                // protocol manager and the read object, so their per-version tables use the same
                // names.
                string version = element.GetAttribute("version");
                if (version.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }
                // Registering before base.Parse makes this version's list current in the read
                // object, so keys from the nested command elements are filed under it.
                protMan.AddCommandVersionTable(version);

                ((CmdReadMultiLogic3)this.synthesisObject).AddCommandVersionTable(version);

                return base.Parse(element);

            }
            catch
            {
                SetLastError(290);
                return (false);
            }
        }
        protected virtual bool ParseVersionControl(XmlElement element)
        {
            try
            {
                // name is the gm property under which the version manager is stored.
                string name = element.GetAttribute("name");
                if (name.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }
                VersionControl verMan;
                // A missing property gives null. The call below then throws a
                // NullReferenceException, which the catch turns into 290.
                verMan = (VersionControl)this.gm.GetProperty(name);

                //マネージャにバージョン制御を登録する
                bool result = verMan.AddProtocolVersionControl((IProtocolVersion)this.synthesisObject);
                // On failure the read object's own error is copied. Its version is set afterwards
                // on either path, so the read object follows the manager's current version even
                // when registration fails.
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
        /// <summary>
        /// Exコマンド登録タグ
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        protected virtual bool ParseRegisterExCommand(System.Xml.XmlElement element)
        {
            try
            {
                string commandKy = element.GetAttribute("commandky");
                
                // The header, id, option and response header are single bytes parsed from hex
                // text. cmdsize and ressize also come back as bytes, so both sizes stay within 0
                // to 255.
                byte cmdHeader = this.util.ByteParseHex(element.GetAttribute("cmdheader"));
                byte cmdId = this.util.ByteParseHex(element.GetAttribute("cmd"));
                byte cmdOption = this.util.ByteParseHex(element.GetAttribute("opt"));
                byte resHeader = this.util.ByteParseHex(element.GetAttribute("resheader"));

                int cmdSize = Convert.ToInt32(this.util.ByteParseHex(element.GetAttribute("cmdsize")));
                int resSize = Convert.ToInt32(this.util.ByteParseHex(element.GetAttribute("ressize")));
                // defdata is parsed as a 32-bit hex value and becomes the command's initial
                // CmdData.
                int defData = Convert.ToInt32(this.util.Int32ParseHex(element.GetAttribute("defdata")));

                RegisterExCommandData cmdData = new RegisterExCommandData(
                    new RegisterExCommandProtocolFormatterImpl(cmdSize, resSize),
                    cmdHeader, cmdId, cmdOption, resHeader);
                cmdData.CmdData = defData;

                string strResData = element.GetAttribute("defresdata");
                // defresdata is optional and, unlike the other attributes, Convert.ToInt32 reads
                // it as decimal. Text such as "1A" throws and ends in 290.
                if (!strResData.Equals(""))
                {
                    int intResData = Convert.ToInt32(strResData);
                    cmdData.ResData = intResData;
                }

                IProtocolManager protMan;
                protMan = (IProtocolManager)this.gm.GetProperty("ProtocolManager");
                // The key is added to the read list only after the protocol manager accepts the
                // command data, so a rejected key is not added. On rejection the manager's error
                // is copied.
                bool ret = protMan.AddCommandData(commandKy, cmdData);
                if (!ret)
                {
                    this.lastError = protMan.LastError;
                }
                else
                {
                    ((CmdReadMultiLogic3)this.synthesisObject).SetCmdKey(commandKy);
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
        /// Ioexコマンド登録タグ
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        protected virtual bool ParseIoExCommand(System.Xml.XmlElement element)
        {
            try
            {
                // Same steps as ParseRegisterExCommand, but it builds IoExCommandData with the Io
                // formatter.
                string commandKy = element.GetAttribute("commandky");

                byte cmdHeader = this.util.ByteParseHex(element.GetAttribute("cmdheader"));
                byte cmdId = this.util.ByteParseHex(element.GetAttribute("cmd"));
                byte cmdOption = this.util.ByteParseHex(element.GetAttribute("opt"));
                byte resHeader = this.util.ByteParseHex(element.GetAttribute("resheader"));

                int cmdSize = Convert.ToInt32(this.util.ByteParseHex(element.GetAttribute("cmdsize")));
                int resSize = Convert.ToInt32(this.util.ByteParseHex(element.GetAttribute("ressize")));
                int defData = Convert.ToInt32(this.util.Int32ParseHex(element.GetAttribute("defdata")));

                IoExCommandData cmdData = new IoExCommandData(
                    new IoExCommandProtocolFormatterImpl(cmdSize, resSize),
                    cmdHeader, cmdId, cmdOption, resHeader);
                cmdData.CmdData = defData;

                string strResData = element.GetAttribute("defresdata");
                if (!strResData.Equals(""))
                {
                    int intResData = Convert.ToInt32(strResData);
                    cmdData.ResData = intResData;
                }

                IProtocolManager protMan;
                protMan = (IProtocolManager)this.gm.GetProperty("ProtocolManager");
                bool ret = protMan.AddCommandData(commandKy, cmdData);
                if (!ret)
                {
                    this.lastError = protMan.LastError;
                }
                else
                {
                    ((CmdReadMultiLogic3)this.synthesisObject).SetCmdKey(commandKy);
                }

                return ret;
            }
            catch
            {
                SetLastError(290);
                return false;
            }
        }

        private int GetLastError(int errorCode)
        {
            // The offset is 0x10000 higher than in CmdReadMultiLogic3. For example, 290 gives
            // 0x58180000 + 0x122 = 0x58180122.
            return errorCode + 0x58000000 + 0x180000;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }


        /// <summary>
        /// Ignores the element and reports success, so these elements register nothing for this
        /// read object.
        /// </summary>
        protected override bool ParseCommandKey2(XmlElement element)
        {
            //何もしない
            return true;
        }

    }
}
