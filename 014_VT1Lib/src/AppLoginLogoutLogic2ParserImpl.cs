/*
 * Builds a LoginLogoutLogic2 from an XML element. SetApplication must come first, because Parse
 * needs the application to fetch the protocol manager. That manager is "ProtocolManager1" unless a
 * non-empty "protman" attribute names another. The constructor registers handlers for three child
 * element names, and they act on the protMan and synthesisObject set by the latest Parse.
 */
namespace VT1Lib
{
	using MEXE02CommonLib;
	public class AppLoginLogoutLogic2ParserImpl : Parser2Impl, IApplicationSetter
	{
		protected IApplication app = null;
		protected IProtocolManager protMan = null;

		public AppLoginLogoutLogic2ParserImpl() : base ()
		{
			parseElementTable.Add("logincommandlist", new ParseElement(ParseLoginCommandList));
			parseElementTable.Add("logincommand", new ParseElement(ParseLoginCommand));
			parseElementTable.Add("generalcommand", new ParseElement(ParseGeneralCommand));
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
			synthesisObject = new LoginLogoutLogic2(protMan);
			util = new VT1ParserUtil(app);
			return base.Parse(element);
		}
		public override object GetParseSynsesisObject()
		{
			return synthesisObject;
		}

		protected virtual bool ParseLoginCommandList(System.Xml.XmlElement element)
		{
			try {
				string strLoginCommandList = element.GetAttribute("commandkylist");
				if (strLoginCommandList.Equals("")) {
					SetLastError(290);
					return false;
				}
				((LoginLogoutLogic2)synthesisObject).LoginCommandList = strLoginCommandList;
				return true;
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
					// A util failure copies util's error unchanged, without this parser's offset.
					// Only exceptions and an empty key list produce 290 plus the offset.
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
		private int GetLastError(int errorCode)
		{
			return errorCode + 402653184 + 23461888;
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
