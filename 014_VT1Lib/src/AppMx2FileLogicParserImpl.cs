/*
 * Prepares the inherited Mx2FileLogicParserImpl to parse for an application. Parse requires a
 * non-empty "keyname" attribute, then gives the base a fresh Mx2FileLogicImpl and a ParserUtil
 * built on the application set through SetApplication.
 */
using System;
namespace VT1Lib
{
	using MEXE02CommonLib;
	public class AppMx2FileLogicParserImpl : Mx2FileLogicParserImpl, IApplicationSetter
	{
		protected IApplication app;

		public AppMx2FileLogicParserImpl()
			: base()
		{
		}

		public void SetApplication(IApplication appMan)
		{
			this.app = appMan;
			xmlRootPath = app.XmlRootPath;
		}

		public override bool Parse(System.Xml.XmlElement element)
		{
			if (element.GetAttribute("keyname").Equals("")) {
				SetLastError(290);
				return false;
			}
			lastError = 0;
			mx2FileLgc = new Mx2FileLogicImpl();
			util = new ParserUtil(app);
			return base.Parse(element);
		}

		private int GetLastError(int errorCode)
		{
			return errorCode + 402653184 + 11206656;
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
