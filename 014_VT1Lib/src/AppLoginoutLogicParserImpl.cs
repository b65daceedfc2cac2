/*
 * Builds a LoginLogoutLogic from an XML element, with handlers for login and general command child
 * elements. SetApplication must run before Parse. Parse fetches the protocol manager named by
 * "protman", or "ProtocolManager1" when that attribute is empty or absent. It then creates the
 * logic and a VT1ParserUtil, which the handlers use with that manager.
 */
namespace VT1Lib
{
	using MEXE02CommonLib;
	public class AppLoginoutLogicParserImpl : Parser2Impl, IApplicationSetter
	{
		protected IApplication app = null;
		protected IProtocolManager protMan = null;

		public AppLoginoutLogicParserImpl() : base ()
		{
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
			synthesisObject = new LoginLogoutLogic(protMan);
			util = new VT1ParserUtil(app);
			return base.Parse(element);
		}
		public override object GetParseSynsesisObject()
		{
			return synthesisObject;
		}

		protected virtual bool ParseLoginCommand(System.Xml.XmlElement element)
		{
			try {
				bool ret = ((VT1ParserUtil)util).ParseLoginCommand(element, protMan);
				if (!ret) {
					// A util failure keeps util's own error code; only an exception gives 290 plus
					// this parser's offset.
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
			return errorCode + 402653184 + 262144;
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
