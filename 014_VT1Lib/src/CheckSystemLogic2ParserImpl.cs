/*
 * Builds a CheckSystemLogic2 from gm and the object in gm's "ProtocolManager" property, prepares a
 * VT1ParserUtil over gm, and then passes the element to the base VT1ParserImpl parse.
 */
using System.Xml;

namespace VT1Lib
{
	public class CheckSystemLogic2ParserImpl : VT1ParserImpl
	{
		public CheckSystemLogic2ParserImpl()
		{ 
		}

		public override bool Parse(XmlElement element)
		{
			lastError = 0;
			synthesisObject = new CheckSystemLogic2(gm,(MEXE02CommonLib.IProtocolManager)gm.GetProperty("ProtocolManager"));
			util = new VT1ParserUtil(gm);
			return base.Parse(element);
		}

		public override object GetParseSynsesisObject()
		{
			return synthesisObject;
		}
	}
}
