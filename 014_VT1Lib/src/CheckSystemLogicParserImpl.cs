/*
 * Builds a CheckSystemLogic from gm and the object in gm's "ProtocolManager" property, prepares a
 * VT1ParserUtil over gm, and then passes the element to the base VT1ParserImpl parse.
 */
using System.Xml;

namespace VT1Lib
{
	public class CheckSystemLogicParserImpl : VT1ParserImpl
	{
		public CheckSystemLogicParserImpl()
		{ 
		}

		public override bool Parse(XmlElement element)
		{
			lastError = 0;
			synthesisObject = new CheckSystemLogic(gm,(MEXE02CommonLib.IProtocolManager)gm.GetProperty("ProtocolManager"));
			util = new VT1ParserUtil(gm);
			return base.Parse(element);
		}

		public override object GetParseSynsesisObject()
		{
			return synthesisObject;
		}
	}
}
