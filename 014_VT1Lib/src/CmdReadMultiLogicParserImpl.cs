/*
 * Builds a CmdReadMultiLogic command object from an XML element. Parse creates the object and a
 * VT1ParserUtil, then hands the element to base.Parse, which calls the overridden element
 * handlers. Each handler casts synthesisObject, so Parse must run before any of them. Command
 * handlers store the commandky key and pass field parsing to VT1ParserUtil, the protocol handler
 * registers a version table and parses nested elements, and the versioncontrol handler attaches
 * the object to a named VersionControl. A failure leaves a code in lastError, either set here or
 * copied from the helper that failed.
 */
namespace VT1Lib
{
	using System;
	using System.Xml;
	using MEXE02CommonLib;

	public class CmdReadMultiLogicParserImpl : VT1ParserImpl
	{
		public CmdReadMultiLogicParserImpl()
		{
			// Registers the versioncontrol handler next to the handlers the base class provides.
			parseElementTable.Add("versioncontrol", new ParseElement(ParseVersionControl));
		}

		public override bool Parse(XmlElement element)
		{
			lastError = 0;

			IProtocolManager protMan = (IProtocolManager)gm.GetProperty("ProtocolManager");

			// A new command object is made on every call, so nothing from an earlier Parse carries
			// over.
			synthesisObject = new CmdReadMultiLogic(protMan);

			util = new VT1ParserUtil(gm);

			return (base.Parse(element));
		}

		public override object GetParseSynsesisObject()
		{
			return synthesisObject;
		}

		protected override bool ParseGeneralCommand(XmlElement element)
		{
			try
			{
				// GetAttribute returns an empty string when the attribute is absent, and the check
				// below reports that as error 290.
				string commandKey = element.GetAttribute("commandky");
				if (commandKey.Equals(""))
				{
					SetLastError(290);
					return false;
				}

				((CmdReadMultiLogic)synthesisObject).SetCmdKey(commandKey);

				IProtocolManager protMan = (IProtocolManager)gm.GetProperty("ProtocolManager");
				bool loopResult = ((VT1ParserUtil)util).ParseGeneralCommand(element, protMan);
				if (!(loopResult))
				{
					lastError = util.LastError;
				}

				return loopResult;
			}
			catch
			{
				// Any exception, such as a failed cast, is reported as 290 instead of being
				// thrown.
				SetLastError(290);
				return false;
			}
		}

		protected override bool ParseGeneralCommand3(XmlElement element)
		{
			try
			{
				string commandKey = element.GetAttribute("commandky");
				if (commandKey.Equals(""))
				{
					SetLastError(290);
					return false;
				}

				((CmdReadMultiLogic)synthesisObject).SetCmdKey(commandKey);

				IProtocolManager protMan = (IProtocolManager)gm.GetProperty("ProtocolManager");
				bool loopResult = ((VT1ParserUtil)util).ParseGeneralCommand3(element, protMan);
				if (!(loopResult))
				{
					lastError = util.LastError;
				}

				return loopResult;
			}
			catch
			{
				SetLastError(290);
				return false;
			}
		}

		protected override bool ParseFullAddressReadCommand(XmlElement element)
		{
			try
			{
				string commandKey = element.GetAttribute("commandky");
				if (commandKey.Equals(""))
				{
					SetLastError(290);
					return false;
				}

				((CmdReadMultiLogic)synthesisObject).SetCmdKey(commandKey);

				IProtocolManager protMan = (IProtocolManager)gm.GetProperty("ProtocolManager");
				bool loopResult = ((VT1ParserUtil)util).ParseFullAddressReadCommand(element, protMan);
				if (!(loopResult))
				{
					lastError = util.LastError;
				}

				return loopResult;
			}
			catch
			{
				SetLastError(290);
				return false;
			}
		}

		protected override bool ParseProtocol(XmlElement element)
		{
			try
			{
				IProtocolManager protMan = (IProtocolManager)gm.GetProperty("ProtocolManager");

				string protocolVersion = element.GetAttribute("version");

				if (protocolVersion.Equals(""))
				{
					SetLastError(290);
					return false;
				}
				// The version is registered in both the shared protocol manager and the command
				// object before the nested elements are parsed.
				protMan.AddCommandVersionTable(protocolVersion);
				((CmdReadMultiLogic)synthesisObject).AddCommandVersionTable(protocolVersion);
				return (base.Parse(element));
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
				string cName = element.GetAttribute("name");
				if (cName.Equals(""))
				{
					SetLastError(290);
					return false;
				}

				// If this lookup yields null, the call below throws; if it yields another type,
				// this cast throws. Either way the catch reports 290.
				VersionControl versionControl = (VersionControl)gm.GetProperty(cName);

				// The protocol version is copied onto the command object below even when this
				// registration fails.
				bool loopResult = versionControl.AddProtocolVersionControl((IProtocolVersion)synthesisObject);
				if (!(loopResult))
				{
					lastError = ((ILastError)((IProtocolVersion)synthesisObject)).LastError;
				}

				((IProtocolVersion)synthesisObject).ProtocolVersion = versionControl.ProtocolVersion;

				return loopResult;
			}
			catch
			{
				SetLastError(290);
				return false;
			}
		}
		private int GetLastError(int errorCode)
		{
			// Adds two fixed offsets to a local code: 290 becomes 290 + 402653184 + 26476544 =
			// 429130018.
			return (errorCode + 402653184 + 26476544);
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}

	}
}
