/*
 * Reads an XML description in which each generalcommand2 element defines one command packet. Each
 * packet is registered as CommandData with a protocol manager chosen by the protman attribute. Its
 * command key is then collected in a GetStringLogicImpl, which becomes the parse result.
 * SetApplication must run before Parse, because Parse looks up the manager and builds
 * VT1ParserUtil from app. Each Parse builds a new result object, so keys from an earlier call are
 * not carried over.
 */
using System;
using System.Xml;
using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib {

	public class GetStringLogicParserImpl : Parser2Impl, IApplicationSetter {

		protected IApplication app;
		protected IProtocolManager protMan;

		public GetStringLogicParserImpl() {
			// Maps the element name generalcommand2 to ParseGeneralCommand2 in parseElementTable.
			parseElementTable.Add("generalcommand2", new ParseElement(ParseGeneralCommand2));
		}

		public void SetApplication(IApplication app) {
			this.app = app;
			xmlRootPath = app.XmlRootPath;
		}

		public override bool Parse(XmlElement element) {
			// Clears the error before each parse so a code from an earlier call is not reported
			// again.
			lastError = 0;

			// GetAttribute returns an empty string for a missing attribute, so both an absent and
			// an empty protman fall back to ProtocolManager1.
			string protManKey = "ProtocolManager1";
			if (!element.GetAttribute("protman").Equals("")) {
				protManKey = element.GetAttribute("protman");
			}

			protMan = app.GetProtocolManager(protManKey);
			// The logic object and util are created before base.Parse runs, because
			// ParseGeneralCommand2 casts synthesisObject to GetStringLogicImpl and uses util.
			synthesisObject = new GetStringLogicImpl(protMan);
			util = new VT1ParserUtil(app);

			return base.Parse(element);
		}

		public override Object GetParseSynsesisObject() {
			return synthesisObject;
		}

		protected virtual bool ParseGeneralCommand2(XmlElement element) {
			try {
				string commandKey = element.GetAttribute("commandky");
				string commandHeader = element.GetAttribute("cmdheader");
				string command = element.GetAttribute("cmd");
				string option = element.GetAttribute("opt");
				string resultHeader = element.GetAttribute("resheader");
				string commandPacketSize = element.GetAttribute("cmdsize");
				string responsePacketSize = element.GetAttribute("ressize");
				string defaultData = element.GetAttribute("defdata");

				// All eight attributes are required; if any is missing or empty, the element is
				// rejected with code 289 before anything is parsed or registered.
				if (commandKey.Equals("")
					|| commandHeader.Equals("")
					|| command.Equals("")
					|| option.Equals("")
					|| resultHeader.Equals("")
					|| commandPacketSize.Equals("")
					|| responsePacketSize.Equals("")
					|| defaultData.Equals("")) {
					SetLastError(289);
					return false;
				}

				byte cmdHeader = util.ByteParseHex(commandHeader);
				byte cmd = util.ByteParseHex(command);
				byte opt = util.ByteParseHex(option);
				byte resultHeaderValue = util.ByteParseHex(resultHeader);
				// Packet sizes pass through ByteParseHex, so each is a byte value from 0 to 255
				// before it is widened to int.
				int cmdPacketSize = Convert.ToInt32(util.ByteParseHex(commandPacketSize));
				int resPacketSize = Convert.ToInt32(util.ByteParseHex(responsePacketSize));
				int cmdData = Convert.ToInt32(util.Int32ParseHex(defaultData));

				GeneralCommandProtocolFormatter2Impl protocol
					= new GeneralCommandProtocolFormatter2Impl(cmdPacketSize, resPacketSize);
				CommandData cmdDefaultData = new CommandData(protocol, cmdHeader, cmd, opt, resultHeaderValue);
				cmdDefaultData.CmdData = cmdData;

				// defresdata is optional and, unlike the other numeric attributes, is read by
				// Convert.ToInt32 as a decimal string; text that is not a decimal integer throws
				// and ends in code 290.
				if (!element.GetAttribute("defresdata").Equals("")) {
					int resData = Convert.ToInt32(element.GetAttribute("defresdata"));
					cmdDefaultData.ResData = resData;
				}

				string encoding = element.GetAttribute("encoding");
				if (!encoding.Equals("")) {
					((GetStringLogicImpl)synthesisObject).SetEncoding(encoding);
				}

				// On failure the manager's own error code is passed through without an offset, and
				// the key is not added to the logic object.
				if (!protMan.AddCommandData(commandKey, cmdDefaultData)) {
					lastError = ((ILastError)protMan).LastError;
					return false;
				}

				bool ret = ((GetStringLogicImpl)synthesisObject).AddCommandKey(commandKey);
				if (!ret) {
					lastError = ((GetStringLogicImpl)synthesisObject).LastError;
				}
					
				return ret;
			} catch {
				SetLastError(290);
				return false;
			}
		}
		#region ILastError

		/// <summary>
		/// Adds fixed offsets to a local code; for example, 289 becomes 289 + 402653184 + 23592960
		/// = 426246433.
		/// </summary>
		private int GetLastError(int errorCode) {
			return (errorCode + 402653184 + 23592960);
		}

		private void SetLastError(int errorCode) {
			lastError = GetLastError(errorCode);
		}
		#endregion
	}
}
