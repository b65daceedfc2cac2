/*
 * Gets or creates the system search logic named by "keyname", then points it at the axes of the
 * series named by "seriesname". All three attributes, including "protman", are required even when
 * an existing logic is reused. A new SystemSearchLogic2Impl is registered with the application
 * before its child elements are parsed, so it stays registered if that parse fails. A reused logic
 * skips child parsing.
 */
namespace VT1Lib
{
	using MEXE02CommonLib;
	public class AppSystemSearchLogic2ParserImpl : SystemSearchLogicParserImpl, IApplicationSetter
	{
		protected IApplication app;

		public AppSystemSearchLogic2ParserImpl() : base ()
		{
		}
		public void SetApplication(IApplication app)
		{
			this.app = app;
			xmlRootPath = app.XmlRootPath;
		}

		public override bool Parse(System.Xml.XmlElement element)
		{
			lastError = 0;
			string systemSearchLogicName = element.GetAttribute("keyname");
			string protManName = element.GetAttribute("protman");
			string seriesName = element.GetAttribute("seriesname");
			if (systemSearchLogicName.Equals("") || protManName.Equals("") || seriesName.Equals("")) {
				SetLastError(290);
				return false;
			}
			synthesisObject = app.GetSystemSearchLogic(systemSearchLogicName);
			if (synthesisObject == null) {
				protMan = app.GetProtocolManager(protManName);
				if (protMan == null) {
					SetLastError(290);
					return false;
				}
				synthesisObject = new SystemSearchLogic2Impl(protManName, protMan);
				if (!app.AddSystemSearchLogic(systemSearchLogicName, (ISystemSearchLogic)synthesisObject)) {
					SetLastError(290);
					return false;
				}
				util = new VT1ParserUtil(app);
				if (!base.Parse(element)) {
					return false;
				}
			}
			// Both paths end here, so a reused logic also has its axis list set again from the
			// series.
			ISeries series = app.GetSeries(seriesName);
			if (series == null) {
				SetLastError(290);
				return false;
			}
			((ISystemSearchLogic)synthesisObject).SetSearchAxisList(series.GetAxisItemList());
			return true;
		}
		private int GetLastError(int errorCode)
		{
			return errorCode + 402653184 + 18153472;
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
