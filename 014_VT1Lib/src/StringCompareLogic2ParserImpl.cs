/*
 * Creates a StringCompareLogic2Impl bound to the document's ProtocolManager and configures it from
 * child elements. "paramdata" sets the id range, "comparelength" the characters compared and
 * "regkey" the registry value name. Protocol and command elements add versions and command keys.
 * Each handler reports 290 with this parser's offset when its attribute is empty, and the base
 * handler runs only after the logic accepts the value.
 */
using System;
using System.Xml;
using System.Windows.Forms;
using MEXE02CommonLib;

namespace VT1Lib
{
	public class StringCompareLogic2ParserImpl : VT1ParserImpl
	{
		public StringCompareLogic2ParserImpl()
		{
			parseElementTable.Add("paramdata", new ParseElement(ParseParamData));
			parseElementTable.Add("comparelength", new ParseElement(ParseCompareLength));
			parseElementTable.Add("regkey",new ParseElement(ParseRegKey));
		}

		public override bool Parse(XmlElement element)
		{
			lastError = 0;

			IProtocolManager protMan = (IProtocolManager)gm.GetProperty("ProtocolManager");
			synthesisObject = new StringCompareLogic2Impl(gm, protMan);

			// VT1ParserUtil is created before base.Parse, because the child handlers use util.
			util = new VT1ParserUtil(gm);
			return base.Parse(element);
		}

		public override object GetParseSynsesisObject()
		{
			return synthesisObject;
		}

		protected virtual bool ParseParamData(XmlElement element)
		{
			string ids = element.GetAttribute("ids");
			// A value such as "100-103" is needed; the logic's ParamIds setter expands it into
			// ids.
			if (ids.Equals("")||!(ids.Contains("-")))
			{
				SetLastError(290);
				return false;
			}

			((StringCompareLogic2Impl)synthesisObject).ParamIds = ids ;

			return true;
		}

		protected virtual bool ParseCompareLength(XmlElement element)
		{
			string name = element.GetAttribute("len");
			if (name.Equals(""))
			{
				SetLastError(290);
				return false;
			}
			((StringCompareLogic2Impl)synthesisObject).CompareLength = Convert.ToInt32(name);
			return true;
		}

		protected virtual bool ParseRegKey(XmlElement element)
		{
			string name = element.GetAttribute("name" );
			if (name.Equals(""))
			{
				SetLastError(290);
				return false;
			}
			((StringCompareLogic2Impl)synthesisObject).SetRegKey(name );
			return true;
		}

		protected override bool ParseProtocol(XmlElement element)
		{
			string version = element.GetAttribute("version" );
			if (version.Equals(""))
			{
				SetLastError(290);
				return false;
			}

			// The version goes to the logic before base handling; a refusal copies the logic's
			// error.
			bool flg = ((StringCompareLogic2Impl)synthesisObject).AddCommandVersionTable(version );
			
			if (flg == false)
			{
				lastError = ((StringCompareLogic2Impl)synthesisObject).LastError;
				return flg;
			}

			return base.ParseProtocol(element);
		}

		protected override bool ParseGeneralCommand2(XmlElement element)
		{
			string version = element.GetAttribute("commandky" );
			if (version.Equals(""))
			{
				SetLastError(290);
				return false;
			}

			// General command 2 and single read commands both add "commandky" to the logic, which
			// rejects duplicates with its own code 834.
			if (((StringCompareLogic2Impl)synthesisObject).AddCommandKey(version) == false)
			{
				lastError = ((StringCompareLogic2Impl)synthesisObject).LastError;
				return false;
			}

			return base.ParseGeneralCommand2(element);
		}

		protected override bool ParseSingleReadCommand(XmlElement element)
		{
			string version = element.GetAttribute("commandky");
			if (version.Equals(""))
			{
				SetLastError(290);
				return false;
			}

			if (((StringCompareLogic2Impl)synthesisObject).AddCommandKey(version) == false)
			{
				lastError = ((StringCompareLogic2Impl)synthesisObject).LastError;
				return false;
			}

			return base.ParseSingleReadCommand(element);
		}

		private int GetLastError(int errorCode)
		{
			// Code 290 is stored as 290 + 0x18000000 + 0x26B0000 = 0x1A6B0122.
			return (errorCode + 
				0x18000000 + 
				0x26B0000);
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
