using System;
using System.Xml;
using MEXE02CommonLib;

namespace WizardLib.View.AZ
{
    public class SetupDisplayUnitParser : WizardBaseParser
    {
        public SetupDisplayUnitParser() 
        {

        }

        /// <summary>
        /// Convert a XML Element in a synthesisObject.
        /// </summary>
        /// <param name="element"></param>
        /// <returns>Return true if Parsing is successed, otherwise return false.</returns>
        public override bool Parse(XmlElement element) 
        {
            // Created on every call, so a repeated parse never reuses an earlier element's result.
            synthesisObject = new SetupDisplayUnit(doc);
            util = new ParserUtil(doc);
            return base.Parse(element);
        }

        /// <summary>
        /// Get a resulted SetupDisplayUnit.
        /// </summary>
        /// <returns>Return a resulted object of SetupDisplayUnit if parsing successed, otherwise return NULL.</returns>
        public override object GetParseSynsesisObject() 
        {
            return synthesisObject;
        }

		private static int GetLastError(int errorCode)
		{
			// Adds a fixed offset to move a local code into the shared error range, e.g. 5 +
			// 1207959552 + 1310720 = 1209270277.
			return errorCode + 1207959552 + 1310720;
		}
		
        void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
