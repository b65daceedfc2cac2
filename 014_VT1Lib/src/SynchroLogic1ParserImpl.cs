/*
 * Builds a SynchroLogic1 from a "synchrologic" or "loadlogic" element, lets the base parser handle
 * the element, and then requires CheckSetLogic to pass.
 */
using System;
using MEXE02CommonLib;
using System.Xml;
using VTCommonLib;

namespace VT1Lib
{
    public class SynchroLogic1ParserImpl : VT1ParserImpl
    {
        public SynchroLogic1ParserImpl()
        {
            // Child elements named rebootverifyrange are handled by ParseRebootVerifyRange through
            // this table.
            parseElementTable.Add("rebootverifyrange", new ParseElement(ParseRebootVerifyRange));
        }

        public override bool Parse(XmlElement element)
        {
            lastError = 0;

            // Unlike the function parsers, a wrong element name here sets local code 289.
            if ((element.Name != "synchrologic") && (element.Name != "loadlogic"))
            {
                SetLastError(289);
                return false;
            }

            // The keyname only has to be non-empty; it is not stored or registered here.
            if (element.GetAttribute("keyname").Equals(""))
            {
                SetLastError(290);
                return false;
            }


            synthesisObject = new SynchroLogic1(gm);
            util = new VT1ParserUtil(gm);
            bool b = base.Parse(element);
            if (b)
            {
                b = ((IAddLogic)synthesisObject).CheckSetLogic();
                if (!b)
                {
                    lastError = ((ILastError)(IAddLogic)synthesisObject).LastError;
                    return b;
                }
            }

            return b;
        }

        /// <summary>
        /// Returns the logic built by the last Parse call.
        /// </summary>
        public override object GetParseSynsesisObject()
        {
            return synthesisObject;
        }

        protected virtual bool ParseRebootVerifyRange(XmlElement element)
        {
            string range = element.GetAttribute("range");
            if (range.Equals(""))
            {
                SetLastError(290);
                return false;
            }
            // Relies on synthesisObject already holding the SynchroLogic1 created in Parse. That
            // object's LastError is passed up on failure.
            bool b = ((SynchroLogic1)synthesisObject).AddRebootVerifyRange(range);
            if (!b)
            {
                lastError = ((SynchroLogic1)synthesisObject).LastError;
            }

            return b;
        }

        private int GetLastError(int errorCode)
        {
            return errorCode + 402653184 + 35717120;
        }

        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }
    }
}
