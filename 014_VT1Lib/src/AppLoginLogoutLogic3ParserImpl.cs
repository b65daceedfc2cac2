/*
 * Builds a LoginLogoutLogic3 from an XML element and fills both it and a protocol manager from
 * child elements. SetApplication must come first. Parse then picks the protocol manager named by
 * "protman", defaulting to "ProtocolManager1", and creates the logic and a VT1ParserUtil. The
 * child handlers registered in the constructor cover a protocol priority list, per-version
 * protocol blocks, three kinds of command and a version control object. Each handler turns an
 * exception or an empty required attribute into 290 plus this parser's offset.
 */
namespace VT1Lib
{
	using MEXE02CommonLib;
	public class AppLoginLogoutLogic3ParserImpl : Parser2Impl, IApplicationSetter
	{
		protected IApplication app = null;
		protected IProtocolManager protMan = null;

		public AppLoginLogoutLogic3ParserImpl() : base ()
		{
			parseElementTable.Add("protprioritylist", new ParseElement(ParseProtPriorityList));
			parseElementTable.Add("protocol", new ParseElement(ParseProtocol));
			parseElementTable.Add("logincommand", new ParseElement(ParseLoginCommand));
			parseElementTable.Add("generalcommand", new ParseElement(ParseGeneralCommand));
			parseElementTable.Add("basecommand", new ParseElement(ParseBaseCommand));
			parseElementTable.Add("versioncontrol", new ParseElement(ParseVersionControl));
		}
		public void SetApplication(IApplication app)
		{
			this.app = app;
			xmlRootPath = app.XmlRootPath;
		}

		public override bool Parse(System.Xml.XmlElement element)
		{
			lastError = 0;
			string protManKeyName = "ProtocolManager1";
			if (!element.GetAttribute("protman").Equals("")) {
				protManKeyName = element.GetAttribute("protman");
			}
			protMan = app.GetProtocolManager(protManKeyName);
			synthesisObject = new LoginLogoutLogic3(protMan);
			util = new VT1ParserUtil(app);
			return base.Parse(element);
		}
		public override object GetParseSynsesisObject()
		{
			return synthesisObject;
		}

		protected virtual bool ParseProtPriorityList(System.Xml.XmlElement element)
		{
			try {
				string priorityList = element.GetAttribute("prioritylist");
				if (priorityList.Equals("")) {
					SetLastError(290);
					return false;
				}
				// Protocols are added in list order, and adding stops at the first failure. For
				// example, if "A|B|C" has B rejected, A is added, the logic's error is kept and
				// the result is false. An empty piece, as in "A||B", is passed on as an empty
				// name.
				string[] protocols = priorityList.Split('|');
				bool ret = false;
				for (int i = 0; i < protocols.Length; i++) {
					ret = ((LoginLogoutLogic3)synthesisObject).AddPriorityList(protocols[i]);
					if (!ret) {
						lastError = ((LoginLogoutLogic3)synthesisObject).LastError;
						break;
					}
				}
				return ret;
			} catch {
				SetLastError(290);
				return false;
			}
		}

		protected virtual bool ParseProtocol(System.Xml.XmlElement element)
		{
			try {
				string version = element.GetAttribute("version");
				if (version.Equals("")) {
					SetLastError(290);
					return false;
				}
				// The version is registered before the nested elements are parsed. base.Parse is
				// used rather than Parse, so the current protMan and logic are kept instead of
				// being created again.
				protMan.AddCommandVersionTable(version);
				return base.Parse(element);
			} catch {
				SetLastError(290);
				return false;
			}
		}

		protected virtual bool ParseLoginCommand(System.Xml.XmlElement element)
		{
			try {
				bool ret = ((VT1ParserUtil)util).ParseLoginCommand(element, protMan);
				if (!ret) {
					lastError = util.LastError;
				}
				return ret;
			} catch {
				SetLastError(290);
				return false;
			}
		}

		protected virtual bool ParseGeneralCommand(System.Xml.XmlElement element)
		{
			try {
				bool ret = ((VT1ParserUtil)util).ParseGeneralCommand(element, protMan);
				if (!ret) {
					lastError = util.LastError;
				}
				return ret;
			} catch {
				SetLastError(290);
				return false;
			}
		}

		protected virtual bool ParseBaseCommand(System.Xml.XmlElement element)
		{
			try {
				// Base commands take the same util path as login and general commands, and util's
				// error is copied unchanged on failure.
				bool ret = ((VT1ParserUtil)util).ParseBaseCommand(element, protMan);
				if (!ret) {
					lastError = util.LastError;
				}
				return ret;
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
				// The property is cast to VersionControl; a property of another type throws, and
				// that is reported as 290 plus the offset.
				MEXE02CommonLib.VersionControl vc = (MEXE02CommonLib.VersionControl)app.GetProperty(vcName);
				bool ret = ((LoginLogoutLogic3)synthesisObject).SetVersionControl(vc);
				if (!ret) {
					lastError = ((LoginLogoutLogic3)synthesisObject).LastError;
				}
				return ret;
			} catch {
				SetLastError(290);
				return false;
			}
		}
		private int GetLastError(int errorCode)
		{
			return errorCode + 402653184 + 27394048;
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
