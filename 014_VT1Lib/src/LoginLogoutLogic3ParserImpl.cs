/*
 * Builds a LoginLogoutLogic3 from XML. Parse creates the logic with the shared ProtocolManager,
 * then hands the element to base.Parse. The "protprioritylist" handler splits the prioritylist
 * attribute on '|' and appends each version name. The "versioncontrol" handler looks up the
 * VersionControl named by the name attribute. On failure, lastError holds either this parser's
 * code (prefix 0x19A10000) or the one copied from the logic object.
 */
using System;

using System.Xml;

using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// LoginLogoutLogic3ParserImplの概要の説明です。
    /// </summary>
    public class LoginLogoutLogic3ParserImpl : VT1ParserImpl
    {
        /// <summary>
        /// Kept in a field after Parse, unlike the sibling parsers, which use a local.
        /// </summary>
        protected IProtocolManager protMan;

        public LoginLogoutLogic3ParserImpl()
        {
            parseElementTable.Add("protprioritylist", new ParseElement(ParseProtPriorityList));
            parseElementTable.Add("versioncontrol", new ParseElement(ParseVersionControl));

        }

        public override bool Parse(XmlElement element)
        {
            lastError = 0;
            protMan = (IProtocolManager)gm.GetProperty("ProtocolManager");
            synthesisObject = new LoginLogoutLogic3(protMan);
            util = new VT1ParserUtil(gm);
            return base.Parse(element);
        }

        public override object GetParseSynsesisObject()
        {
            return synthesisObject;
        }

        protected virtual bool ParseProtPriorityList(XmlElement element)
        {
            try
            {
                string prioritylist = element.GetAttribute("prioritylist");
                if (prioritylist.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }
                // "V2|V1" appends V2 then V1, so V2 is tried first at login.
                string[] priorityArray = prioritylist.Split('|');

                bool returnVal = false;
                for(int i = 0; i < priorityArray.Length; i++)
                {
                    returnVal = ((LoginLogoutLogic3)synthesisObject).AddPriorityList(priorityArray[i]);
                    // On the first failed append, the logic's own error is copied and the
                    // remaining names are skipped; names already added stay.
                    if (!returnVal)
                    {
                        lastError = ((LoginLogoutLogic3)synthesisObject).LastError;
                        break;
                    }
                }
                return returnVal;
            }
            catch
            {
                SetLastError(290);
                return false;
            }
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
                // A property of another type makes the cast throw and ends in the catch with 290;
                // a null result is rejected by SetVersionControl, whose error is copied.
                VersionControl versionControl =  (VersionControl)gm.GetProperty(name);
                bool ret = ((LoginLogoutLogic3)synthesisObject).SetVersionControl(versionControl);
                if (!ret)
                {
                    lastError = ((LoginLogoutLogic3)synthesisObject).LastError;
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

            LastError += (((6) << 26) | ((26) << 20) | (1 << 16));
            return LastError;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
            return;
        }

    }
}
