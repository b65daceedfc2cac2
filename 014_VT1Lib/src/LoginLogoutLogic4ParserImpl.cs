/*
 * Creates a LoginLogoutLogic4 from an XML element, using the ProtocolManager property looked up
 * through gm and two optional timing attributes, then calls base.Parse. The constructor registers
 * handlers for protprioritylist and versioncontrol child elements. Both handlers cast
 * synthesisObject to LoginLogoutLogic3 and forward attribute values to it, so they depend on Parse
 * having created the object. Failures detected here are stored offset through SetLastError, while
 * failures reported by the logic object are copied unchanged.
 */
using System;
using System.Xml;
using VTCommonLib;
using MEXE02CommonLib;

namespace VT1Lib
{
    class LoginLogoutLogic4ParserImpl : VT1ParserImpl
    {
        /// <summary>
        /// Set at the start of each Parse call and handed to the LoginLogoutLogic4 constructor.
        /// </summary>
        protected IProtocolManager protMan;

        public LoginLogoutLogic4ParserImpl() : base()
        {
            this.parseElementTable.Add("protprioritylist", new ParseElement(ParseProtPriorityList));
            this.parseElementTable.Add("versioncontrol", new ParseElement(ParseVersionControl));
        }

        public override bool Parse(XmlElement element)
        {
            this.lastError = (int)ErrorCode.ERR_NON;

            protMan = (IProtocolManager)gm.GetProperty("ProtocolManager");

            // int.TryParse leaves 0 in the out value on failure, so the flags wt and mx decide
            // whether the defaults are used, not the values themselves.
            int waitTime = 0, maxWaitTime = 0;
            bool wt, mx;
            wt = int.TryParse(element.GetAttribute(VTCommonParsingConstant.ATTR_WAITTIME), out waitTime);
            mx = int.TryParse(element.GetAttribute(VTCommonParsingConstant.ATTR_MAXWAITTIME), out maxWaitTime);

            try
            {
                // Each time value falls back on its own default: waittime 50 and maxwaittime 200.
                // For example, waittime="100" with maxwaittime missing or non-numeric gives (100,
                // 200).
                if (wt == false && mx == false)    //default
                {
                    this.synthesisObject = new LoginLogoutLogic4(this.protMan, 50, 200);
                }
                else if (wt == true && mx == false)
                {
                    this.synthesisObject = new LoginLogoutLogic4(protMan, waitTime, 200);
                }
                else if (wt == false && mx == true)
                {
                    this.synthesisObject = new LoginLogoutLogic4(protMan, 50, maxWaitTime);
                }
                else
                {
                    this.synthesisObject = new LoginLogoutLogic4(protMan, waitTime, maxWaitTime);
                }
            }
            catch
            {
                // Any exception from the constructor is reported as a local error and Parse
                // returns false without calling base.Parse.
                SetLastError(256);
                return false;
            }
            this.util = new VT1ParserUtil(gm);
            return base.Parse(element);
        }

        public override object GetParseSynsesisObject()
        {
            return (this.synthesisObject);
        }

        protected virtual bool ParseProtPriorityList(XmlElement element)
        {
            try
            {
                string strPriorityList = element.GetAttribute(VTCommonParsingConstant.ATTR_PRIORITYLIST);
                if (strPriorityList.Equals(""))
                {
                    SetLastError((int)ErrorCode.ERR_XML_INVALID_STRUCTURE);
                    return false;
                }
                // Entries are split on '|' and passed on in order. Empty entries are kept, so
                // "A||B" passes an empty string as the second entry.
                string[] priorityProts = strPriorityList.Split('|');
                bool retValue = false;
                for (int i = 0; i < priorityProts.Length; ++i)
                {
                    retValue = ((LoginLogoutLogic3)synthesisObject).AddPriorityList(priorityProts[i]);
                    // Stops at the first rejected entry and copies the logic object's LastError.
                    // The method returns the result of the last call made.
                    if (retValue == false)
                    {
                        lastError = ((LoginLogoutLogic3)synthesisObject).LastError;
                        break;
                    }
                }
                return retValue;
            }
            catch
            {
                // Any exception, including a failed cast of synthesisObject, is reported as
                // invalid structure.
                SetLastError((int)ErrorCode.ERR_XML_INVALID_STRUCTURE);
                return false;
            }
        }

        protected virtual bool ParseVersionControl(XmlElement element)
        {
            try
            {
                string keyname = element.GetAttribute(VTCommonParsingConstant.ATTR_NAME);
                if(keyname.Equals(""))
                {
                    SetLastError((int)ErrorCode.ERR_XML_INVALID_STRUCTURE);
                    return false;
                }
                // The name attribute is used as a key for gm.GetProperty. A value that is not a
                // VersionControl fails the cast and is caught below as invalid structure.
                VersionControl ver = (VersionControl)gm.GetProperty(keyname);
                bool retValue = ((LoginLogoutLogic3)synthesisObject).SetVersionControl(ver);
                if(retValue == false)
                {
                    lastError = ((LoginLogoutLogic3)synthesisObject).LastError;
                }
                return retValue;
            }
            catch
            {
                SetLastError((int)ErrorCode.ERR_XML_INVALID_STRUCTURE);
                return false;
            }
        }

        //--------------------------------------------------------
        // inner function
        //--------------------------------------------------------
        private int GetLastError(int errorCode)
        {
            // Adds two fixed constants to the local code; codes copied from the logic object are
            // not offset.
            return (errorCode + 402653184 + 65929216);
        }

        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }
    }
}
