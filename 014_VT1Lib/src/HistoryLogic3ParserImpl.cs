/*
 * Parses the XML that sets up HistoryLogic3Impl. Parse builds the logic from the axis bank manager
 * named by the element and the shared protocol manager. The element handlers registered in the
 * constructor and the ParseProtocol override all work on that logic object, so it is built before
 * base.Parse is called. Errors are stored as local codes offset by this class's GetLastError.
 */
namespace VT1Lib
{
    using MEXE02CommonLib;
    using System;
    using System.Xml;

    public class HistoryLogic3ParserImpl : VT1ParserImpl
    {
        public HistoryLogic3ParserImpl() : base()
        {
            parseElementTable.Add("versioncontrol", new ParseElement(ParseVersionControl));
            parseElementTable.Add("axisorder", new ParseElement(ParseAxisOrder));
        }

        public override bool Parse(XmlElement element)
        {
            lastError = 0;
            string manName = element.GetAttribute("axisbankman");
            // An absent or empty axisbankman attribute fails with local code 393 before anything
            // is built.
            if (manName.Equals(""))
            {
                SetLastError(393);
                return false;
            }
            // The as-cast gives null rather than throwing when the named property is of another
            // type.
            AxisBankInfoManagerImpl man = gm.GetProperty(manName) as AxisBankInfoManagerImpl;
            IProtocolManager temp = (IProtocolManager)gm.GetProperty("ProtocolManager");
            synthesisObject = new HistoryLogic3Impl(temp, man);
            util = new VT1ParserUtil(gm);
            return base.Parse(element);
        }
        public override object GetParseSynsesisObject()
        {
            return synthesisObject;
        }

        protected virtual bool ParseAxisOrder(XmlElement element)
        {
            try
            {

                // The attribute is read under the name commandky exactly, and any exception during
                // the read or cast becomes local code 290.
                string axisOrder = element.GetAttribute("commandky");
                bool res = ((HistoryLogic3Impl)synthesisObject).SetAxisOrder(axisOrder);
                if (!res)
                {
                    lastError = ((HistoryLogic3Impl)synthesisObject).LastError;
                }
                return res;
            }
            catch
            {
                SetLastError(290);
            }
            return false;
        }

        /// <summary>
        /// The version is registered in both the shared protocol manager and the logic's own table
        /// before the element goes to the base parser. Any exception gives local code 290, while a
        /// false result from base.Parse is returned without setting an error here.
        /// </summary>
        protected override bool ParseProtocol(XmlElement element)
        {
            try
            {
                IProtocolManager man = (IProtocolManager)gm.GetProperty("ProtocolManager");
                string version = element.GetAttribute("version");
                if (version.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }
                man.AddCommandVersionTable(version);
                ((HistoryLogicExV2Impl)synthesisObject).AddCommandVersionTable(version);
                return base.Parse(element);
            }
            catch
            {
            }
            SetLastError(290);
            return false;
        }
        protected virtual bool ParseVersionControl(XmlElement element)
        {
            try
            {
                string man_str = element.GetAttribute("name");
                if (man_str.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }
                VersionControl man = (VersionControl)gm.GetProperty(man_str);
                bool res = man.AddProtocolVersionControl((IProtocolVersion)synthesisObject);
                if (!res)
                {
                    lastError = ((IProtocolVersion)synthesisObject).LastError;
                }
                ((IProtocolVersion)synthesisObject).ProtocolVersion = man.ProtocolVersion;
                return res;
            }
            catch
            {
                SetLastError(290);
            }
            return false;
        }

        private int GetLastError(int errorCode)
        {
            return (errorCode + 402653184 + 63700992);
        }
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
