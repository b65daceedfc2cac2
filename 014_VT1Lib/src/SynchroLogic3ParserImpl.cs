/*
 * Builds a SynchroLogic3 from a "synchrologic" or "loadlogic" element and passes it through the
 * base parser. It then requires CheckSetLogic, which checks seven collaborators and reports 836
 * when one is missing.
 */
using System;
using MEXE02CommonLib;
using System.Xml;

namespace VT1Lib
{
    public class SynchroLogic3ParserImpl : VT1ParserImpl
    {
        public SynchroLogic3ParserImpl()
        {
            // Child elements named rebootverifyrange are handled by ParseRebootVerifyRange through
            // this table.
            parseElementTable.Add("rebootverifyrange", new ParseElement(ParseRebootVerifyRange));
        }

        public override bool Parse(XmlElement element)
        {
            lastError = 0;

            if ((element.Name != "synchrologic") && (element.Name != "loadlogic"))
            {
                SetLastError(289);
                return false;
            }

            if (element.GetAttribute("keyname").Equals(""))
            {
                SetLastError(290);
                return false;
            }


            // ParseRebootVerifyRange casts synthesisObject to SynchroLogic3, so it relies on this
            // object being set here first.
            synthesisObject = new SynchroLogic3(gm);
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

        public override object GetParseSynsesisObject()
        {
            return synthesisObject;
        }

        protected virtual bool ParseRebootVerifyRange(XmlElement element)
        {
            // An empty range attribute gives 290. A non-numeric range is rejected by
            // AddRebootVerifyRange with that logic's code 864, which is copied into lastError
            // here.
            string range = element.GetAttribute("range");
            if (range.Equals(""))
            {
                SetLastError(290);
                return false;
            }
            bool b = ((SynchroLogic3)synthesisObject).AddRebootVerifyRange(range);
            if (!b)
            {
                lastError = ((SynchroLogic3)synthesisObject).LastError;
            }

            return b;
        }

        private int GetLastError(int errorCode)
        {
            return errorCode + 402653184 + 29884416;
        }

        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }
    }
}
