/*
 * Builds or reuses a system search logic in the application from an XML element, and binds it to a
 * series' axis list. A new logic is created around the protocol manager named by protman,
 * registered under keyname and filled by the base parser. The protocol, full-address-read,
 * general-command and version-control handlers here record command versions, address-map keys and
 * search command keys in that protocol manager and logic. SetApplication must be called before
 * Parse.
 */
using System;
using MEXE02CommonLib;
using System.Xml;
using VTCommonLib;

namespace VT1Lib
{
    public class SystemSearchLogicExAppParserImpl : SystemSearchLogicParserImpl,
        IApplicationSetter
    {
        protected IApplication app;

        public SystemSearchLogicExAppParserImpl()
        {
            parseElementTable.Add("versioncontrol", new ParseElement(ParseVersionControl));
        }

        public void SetApplication(IApplication app)
        {
            this.app = app;
            xmlRootPath = app.XmlRootPath;
        }

        public override bool Parse(XmlElement element)
        {
            lastError = 0;

            string key = element.GetAttribute("keyname");
            string protManKey = element.GetAttribute("protman");
            string series = element.GetAttribute("seriesname");
            if (key.Equals("") || protManKey.Equals("") || series.Equals(""))
            {
                SetLastError(290);
                return false;
            }

            // An existing logic under keyname is reused without parsing the element's children
            // again. If that object is of another type, the cast throws InvalidCastException,
            // which is not caught here.
            synthesisObject = (SystemSearchLogicExImpl)app.GetSystemSearchLogic(key);
            if (synthesisObject == null)
            {
                // protMan is assigned only on this path, and the overridden handlers below use it.
                protMan = (IProtocolManager)app.GetProtocolManager(protManKey);
                if (protMan == null)
                {
                    SetLastError(290);
                    return false;
                }
                synthesisObject = new SystemSearchLogicExImpl(protManKey, protMan);
                if (!app.AddSystemSearchLogic(key, (ISystemSearchLogic)synthesisObject))
                {
                    SetLastError(290);
                    return false;
                }
                util = new VT1ParserUtil(this.app);

                if (!base.Parse(element))
                {
                    return false;
                }
            }

            // Runs for new and reused logics alike, so each element with the same keyname sets the
            // axis list from its own series.
            ISeries s = app.GetSeries(series);
            if (s == null)
            {
                SetLastError(290);
                return false;
            }

            ((ISystemSearchLogic)synthesisObject).SetSearchAxisList(s.GetAxisItemList());

            return true;
        }

        protected override bool ParseProtocol(XmlElement element)
        {
            try
            {
                string version = element.GetAttribute("version");

                if (version.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }
                // The version table is added before base.Parse handles the protocol element;
                // base.Parse calls the base class's Parse, not the override above. Any exception
                // is reported as 290.
                protMan.AddCommandVersionTable(version);

                return base.Parse(element);
            }
            catch
            {
                SetLastError(290);
                return false;
            }
        }

        protected override bool ParseFullAddressReadCommand(System.Xml.XmlElement element)
        {
            try
            {
                String cmdKey = element.GetAttribute("commandky");
                string offset = element.GetAttribute("cmd");
                string keys = element.GetAttribute("addrmapkey");
                if (cmdKey.Equals("") || offset.Equals("") || keys.Equals(""))
                {
                    SetLastError(289);
                    return false;
                }

                // cmd is converted by util.ByteParseHex. addrmapkey is split on '|', so "A|B" adds
                // keys "A" then "B", and an empty segment as in "A||B" adds an empty key.
                CommandData2 cmd = new CommandData2(
                    new FullAddressReadPacketFormatterImpl(util.ByteParseHex(offset))
                    );
                string[] keyArray = keys.Split('|');
                for (int i = 0; i < keyArray.Length; i++)
                {
                    cmd.AddAddressMapKey(keyArray[i]);
                }

                bool b = protMan.AddCommandData(cmdKey, cmd);
                if (!b)
                {
                    lastError = ((ILastError)protMan).LastError;
                }

                return b;
            }
            catch
            {
                // Any exception here is reported as 864, unlike the other handlers in this class,
                // which use 290.
                SetLastError(864);
                return false;
            }
        }

        protected virtual bool ParseVersionControl(XmlElement element)
        {
            try
            {
                string versionObj = element.GetAttribute("name");
                if (versionObj.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }

                // A missing property gives null and the next call throws, and a property of
                // another type throws on the cast. Both are caught and reported as 290.
                VersionControl verObj = (VersionControl)app.GetProperty(versionObj);

                bool b = verObj.AddProtocolVersionControl((IProtocolVersion)synthesisObject);
                // When registration fails the logic's error is kept, but ProtocolVersion is still
                // copied from verObj below.
                if (!b)
                {
                    lastError = ((IProtocolVersion)synthesisObject).LastError;
                }

                //Set ProtocolVersion
                ((IProtocolVersion)synthesisObject).ProtocolVersion = verObj.ProtocolVersion;

                return b;
            }
            catch
            {
                SetLastError(290);
                return false;
            }
        }

        protected override bool ParseGeneralCommand2(System.Xml.XmlElement element)
        {
            try
            {
                string commandKey = element.GetAttribute("commandky");
                if (commandKey.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }

                ((SystemSearchLogicImpl)synthesisObject).AddSearchCommandKey(commandKey);

                // The search command key was added before this command is parsed, so it stays
                // recorded even if ParseGeneralCommand2 fails. The cast needs util to be the
                // VT1ParserUtil created in Parse.
                bool b = ((VT1ParserUtil)util).ParseGeneralCommand2(element, protMan);
                if (!b)
                {
                    lastError = util.LastError;
                }

                return b;
            }
            catch
            {
                SetLastError(290);
                return false;
            }
        }

        private int GetLastError(int errorCode)
        {
            return errorCode + 402653184 + 29097984;
        }

        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }
    }
}
