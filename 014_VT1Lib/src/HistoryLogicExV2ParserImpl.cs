/*
 * Builds a HistoryLogicExV2Impl from XML, using the protocol manager returned by
 * gm.GetProperty("ProtocolManager"). Each protocol element adds its version to both the protocol
 * manager and the history logic before its contents are parsed. A versioncontrol element links the
 * logic to a named VersionControl. Exceptions and empty required attributes become 290 plus this
 * parser's offset.
 */
namespace VT1Lib
{
	public class HistoryLogicExV2ParserImpl : VT1ParserImpl
	{
		public HistoryLogicExV2ParserImpl() : base ()
		{
			parseElementTable.Add("versioncontrol", new MEXE02CommonLib.ParseElement(ParseVersionControl));
		}
		public override bool Parse(System.Xml.XmlElement element)
		{
			lastError = 0;
			MEXE02CommonLib.IProtocolManager protMan = (MEXE02CommonLib.IProtocolManager)gm.GetProperty("ProtocolManager");
			synthesisObject = new HistoryLogicExV2Impl(protMan);
			util = new VT1ParserUtil(gm);
			return base.Parse(element);
		}

		public override object GetParseSynsesisObject()
		{
			return synthesisObject;
		}

		protected override bool ParseProtocol(System.Xml.XmlElement element)
		{
			try {
				MEXE02CommonLib.IProtocolManager protMan = (MEXE02CommonLib.IProtocolManager)gm.GetProperty("ProtocolManager");
				string version = element.GetAttribute("version");
				if (version.Equals("")) {
					SetLastError(290);
					return false;
				}
				protMan.AddCommandVersionTable(version);
				((HistoryLogicExV2Impl)synthesisObject).AddCommandVersionTable(version);
				return base.Parse(element);
			} catch {
				SetLastError(290);
				return false;
			}
		}

		protected virtual bool ParseVersionControl(System.Xml.XmlElement element)
		{
			try {
				string vcName = element.GetAttribute("name");
				if (vcName.Equals("")) {
					SetLastError(290);
					return false;
				}
				MEXE02CommonLib.VersionControl vc = (MEXE02CommonLib.VersionControl)gm.GetProperty(vcName);
				// A null property, or one that is not a VersionControl, throws and is reported as
				// 290 plus the offset.
				bool ret = vc.AddProtocolVersionControl((MEXE02CommonLib.IProtocolVersion)synthesisObject);
				if (!ret) {
					lastError = ((MEXE02CommonLib.ILastError)(MEXE02CommonLib.IProtocolVersion)synthesisObject).LastError;
				}
				((MEXE02CommonLib.IProtocolVersion)synthesisObject).ProtocolVersion = vc.ProtocolVersion;
				return ret;
			} catch {
				SetLastError(290);
				return false;
			}
		}
		private int GetLastError(int errorCode)
		{
			return errorCode + 402653184 + 33685504;
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
