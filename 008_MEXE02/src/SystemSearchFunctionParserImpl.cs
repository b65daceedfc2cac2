/*
 * Creates a SystemSearchFunctionImpl from XML. Parse requires a dataman attribute naming an
 * application property, passes that data manager and the application to the new function, and then
 * lets base.Parse process the children. SetApplication must come first.
 */
using System;
using System.Xml;
using MEXE02CommonLib;
using System.Windows.Forms;

namespace MEXE02
{
	public class SystemSearchFunctionParserImpl : Parser2Impl, IApplicationSetter
	{
		// 依存するアプリケーション
		protected IApplication app;

		public SystemSearchFunctionParserImpl()
		{
		}

		#region IApplicationSetter のメンバ
		public void SetApplication(IApplication appMan)
		{
			app = appMan;
			xmlRootPath = app.XmlRootPath;
		}
		#endregion

		public override bool Parse(XmlElement element)
		{
			// dataman
			string dataMan = element.GetAttribute("dataman");
			if (dataMan.Equals(""))
			{
				SetLastError(290);
				return false;
			}
			
			SystemInformationDataManager man = (SystemInformationDataManager)app.GetProperty(dataMan);
			
			// 自クラスのインスタンスを作成
			synthesisObject = new SystemSearchFunctionImpl(app, man);

			util = new ParserUtil(app);
			return base.Parse(element);
		}

		public override object GetParseSynsesisObject()
		{
			return synthesisObject;
		}
		
		private int GetLastError(int errorCode)
		{
			// Example: code 290 (0x122) becomes 0x4260122.
			return errorCode + 0x4000000 + 0x260000;
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
