/*
 * Parses a "dataman" element, which needs keyname and viewman attributes, into a
 * SystemInformationDataManager. The new object receives the view manager name and is stored as an
 * application property under keyname before the base parser handles the children. SetApplication
 * must run first, because the data manager's constructor reads app.PortManager.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace MEXE02
{
	/// <summary>
	/// SystemInformationDataManagerParserImpl の概要の説明です。
	/// </summary>
	public class SystemInformationDataManagerParserImpl : Parser2Impl, IApplicationSetter
	{
		protected IApplication app;

		/// <summary>
		/// SystemInformationDataManagerParserImpl のインスタンスを初期化します。
		/// </summary>
		public SystemInformationDataManagerParserImpl()
		{
		}

		public void SetApplication(IApplication app)
		{
			this.app = app;
			xmlRootPath = app.XmlRootPath;
		}

		public override bool Parse(XmlElement element)
		{
			if(element.Name != "dataman")
			{
				SetLastError(289);
				return(false);
			}

			string keyName = element.GetAttribute("keyname");
			string vman = element.GetAttribute("viewman");
			if(keyName.Equals("") || vman.Equals(""))
			{
				SetLastError(290);
				return(false);
			}

			synthesisObject = new SystemInformationDataManager(app);
			((SystemInformationDataManager)synthesisObject).SetViewManagerName(vman);

			// Registration under keyname is what lets a later "vdataman" element find this object
			// through its dataman attribute.
			if(!app.SetProperty(keyName, synthesisObject))
			{
				SetLastError(362);
				return(false);
			}

			util = new ParserUtil(app);

			return(base.Parse(element));
		}

		public override object GetParseSynsesisObject()
		{
			return synthesisObject;
		}
		private int GetLastError(int errorCode)
		{
			return(errorCode + (0x04 * 0x1000000) + (0x1C * 0x10000));
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
