/*
 * Builds a MonitorLogic from XML and collects the command keys it will poll. The general command
 * handlers inherited from the base parser are extended so that each successfully parsed command
 * also adds its commandky to the logic. Two extra handlers parse extended I/O and register
 * commands. Each builds the command data from attributes, registers it with the ProtocolManager
 * under its key, then adds the key to the monitor. Errors come either from this parser with prefix
 * 0x194E0000 or are copied from the protocol manager or the logic object.
 */
using System;

using System.Xml;

using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
    public class MonitorLogicExParserImpl : VT1ParserImpl
    {
        public MonitorLogicExParserImpl()
        {
            parseElementTable.Add("ioexcommand", new ParseElement(ParseIoExCommand));
            parseElementTable.Add("registerexcommand", new ParseElement(ParseRegisterExCommand));
        }

        public override bool Parse(XmlElement element)
        {
            lastError = 0;

            IProtocolManager protMan = (IProtocolManager)gm.GetProperty("ProtocolManager");
            // Created before base.Parse because every handler below casts synthesisObject to
            // MonitorLogic.
            synthesisObject = new MonitorLogic(protMan);

            util = new VT1ParserUtil(gm);

            return base.Parse(element);
        }

        public override object GetParseSynsesisObject()
        {
            return synthesisObject;
        }

        protected override bool ParseGeneralCommand(XmlElement element)
        {
            // The key is added only after the base parser accepted the element; if the commandky
            // attribute is empty, SetCmdKey rejects it with 834.
            bool ret = base.ParseGeneralCommand(element);
            if (ret == true)
            {
                string cmdKey = element.GetAttribute("commandky");
                ret = ((MonitorLogic)synthesisObject).SetCmdKey(cmdKey);
                if (ret == false)
                {
                    lastError = ((MonitorLogic)synthesisObject).LastError;
                }
            }
            return ret;
        }
        protected override bool ParseGeneralCommand2(XmlElement element)
        {
            bool ret = base.ParseGeneralCommand2(element);
            if (ret == true)
            {
                string cmdKey = element.GetAttribute("commandky");
                ret = ((MonitorLogic)synthesisObject).SetCmdKey(cmdKey);
                if (ret == false)
                {
                    lastError = ((MonitorLogic)synthesisObject).LastError;
                }
            }
            return ret;
        }
        protected override bool ParseGeneralCommand3(XmlElement element)
        {
            bool ret = base.ParseGeneralCommand3(element);
            if (ret == true)
            {
                string cmdKey = element.GetAttribute("commandky");
                ret = ((MonitorLogic)synthesisObject).SetCmdKey(cmdKey);
                if (ret == false)
                {
                    lastError = ((MonitorLogic)synthesisObject).LastError;
                }
            }
            return ret;
        }

        protected virtual bool ParseIoExCommand(XmlElement element)
        {
            try
            {
                string commandky = element.GetAttribute("commandky");
                // cmdheader, cmd, opt and resheader are read through util.ByteParseHex as single
                // bytes.
                byte cmdheader = util.ByteParseHex(element.GetAttribute("cmdheader"));
                byte cmd = util.ByteParseHex(element.GetAttribute("cmd"));
                byte opt = util.ByteParseHex(element.GetAttribute("opt"));
                byte resheader = util.ByteParseHex(element.GetAttribute("resheader"));
                // Sizes also pass through ByteParseHex, so they are limited to the byte range 0 to
                // 255 before widening to int.
                int cmdsize = Convert.ToInt32(util.ByteParseHex(element.GetAttribute("cmdsize")));
                int ressize = Convert.ToInt32(util.ByteParseHex(element.GetAttribute("ressize")));
                // defdata becomes the initial command data of the new command.
                int defdata = Convert.ToInt32(util.Int32ParseHex(element.GetAttribute("defdata")));

                // The formatter gets the command and response sizes, and the four header bytes go
                // to the command data itself.
                IoExCommandData commandData = new IoExCommandData(new IoExCommandProtocolFormatterImpl(cmdsize, ressize), cmdheader, cmd, opt, resheader);
                commandData.CmdData = defdata;

                string defresdataStr = element.GetAttribute("defresdata");
                // defresdata is optional and goes through Convert.ToInt32(string), which reads
                // decimal: "10" gives 10.
                if (defresdataStr.Equals("") == false)
                {
                    int defresdata = Convert.ToInt32(defresdataStr);
                    commandData.ResData = defresdata;
                }

                // The ProtocolManager is fetched from gm again for each element rather than kept
                // from Parse.
                IProtocolManager protMan = (IProtocolManager)gm.GetProperty("ProtocolManager");
                // The command must be registered with the protocol manager first; if that fails,
                // the key is not added and protMan's error is kept.
                bool ret = protMan.AddCommandData(commandky, commandData);
                if (ret == false)
                {
                    lastError = protMan.LastError;
                }
                else
                {
                    // SetCmdKey ignores a key already collected by a general command, so such a
                    // key causes no error at this step.
                    ret = ((MonitorLogic)synthesisObject).SetCmdKey(commandky);
                    if (ret == false)
                    {
                        lastError = ((MonitorLogic)synthesisObject).LastError;
                    }
                }
                return ret;
            }
            catch
            {
                // Any parse or conversion exception, including a malformed attribute, ends here:
                // 290 becomes 0x194E0122.
                SetLastError(290);
                return false;
            }
        }

        /// <summary>
        /// Mirrors ParseIoExCommand but builds RegisterExCommandData with its register formatter;
        /// sizes, defaults and error handling follow the same rules.
        /// </summary>
        protected virtual bool ParseRegisterExCommand(XmlElement element)
        {
            try
            {
                string commandky = element.GetAttribute("commandky");
                byte cmdheader = util.ByteParseHex(element.GetAttribute("cmdheader"));
                byte cmd = util.ByteParseHex(element.GetAttribute("cmd"));
                byte opt = util.ByteParseHex(element.GetAttribute("opt"));
                byte resheader = util.ByteParseHex(element.GetAttribute("resheader"));
                int cmdsize = Convert.ToInt32(util.ByteParseHex(element.GetAttribute("cmdsize")));
                int ressize = Convert.ToInt32(util.ByteParseHex(element.GetAttribute("ressize")));
                int defdata = Convert.ToInt32(util.Int32ParseHex(element.GetAttribute("defdata")));

                RegisterExCommandData commandData = new RegisterExCommandData(new RegisterExCommandProtocolFormatterImpl(cmdsize, ressize), cmdheader, cmd, opt, resheader);
                commandData.CmdData = defdata;

                string defresdataStr = element.GetAttribute("defresdata");
                if (defresdataStr.Equals("") == false)
                {
                    int defresdata = Convert.ToInt32(defresdataStr);
                    commandData.ResData = defresdata;
                }

                IProtocolManager protMan = (IProtocolManager)gm.GetProperty("ProtocolManager");
                // Same order as for I/O commands: the data is registered first, then the key is
                // added.
                bool ret = protMan.AddCommandData(commandky, commandData);
                if (ret == false)
                {
                    lastError = protMan.LastError;
                }
                else
                {
                    ret = ((MonitorLogic)synthesisObject).SetCmdKey(commandky);
                    if (ret == false)
                    {
                        lastError = ((MonitorLogic)synthesisObject).LastError;
                    }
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
            int LastError = errorCode;

            LastError += (((6) << 26) | ((20) << 20) | (14 << 16));
            return LastError;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
            return;
        }

    }
}
