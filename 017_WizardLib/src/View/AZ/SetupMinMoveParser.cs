/*
 * Builds a SetupMinMove for the current document, sets up a ParserUtil, and lets the base parser
 * process the XML element; the created control is then returned as the synthesis object.
 */
using System.Xml;

using MEXE02CommonLib;

namespace WizardLib.View.AZ
{
    public class SetupMinMoveParser : WizardBaseParser
    {

        public SetupMinMoveParser() : base() { }

        public override bool Parse(XmlElement element)
        {
            this.synthesisObject = new SetupMinMove(this.doc);
            this.util = new ParserUtil(this.doc);

            return base.Parse(element);
        }

        public override object GetParseSynsesisObject()
        {
            return this.synthesisObject;
        }

        /// <summary>
        /// Uses the same base constant as the control but a different second offset.
        /// </summary>
        private static int GetLastError(int errorCode)
        {
            return errorCode + 1207959552 + 1441792;
        }

        private void SetLastError(int errorCode)
        {
            this.lastError =
                SetupMinMoveParser.GetLastError(errorCode);
        }


    }
}
