using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// Builds a SerialLogic for loadlogic; its command elements define SerialRead / SerialWrite.
    /// </summary>
    public class SerialLogicParserImpl : VT1ParserImpl
    {
        public override bool Parse(XmlElement element)
        {
            lastError = 0;
            synthesisObject = new SerialLogic(gm);
            util = new VT1ParserUtil(gm);
            return base.Parse(element);
        }

        public override object GetParseSynsesisObject()
        {
            return synthesisObject;
        }
    }
}
