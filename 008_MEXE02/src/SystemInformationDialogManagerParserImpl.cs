/*
 * Reads a view element and builds the system information dialog manager from it. SetApplication
 * must run first, because Parse builds its ParserUtil from the application and the base class uses
 * the application's XML root path. Parse checks the element name and keyname, then base.Parse
 * hands each createviewman child to ParseCreateViewMan. That method looks up three application
 * properties, constructs the manager and registers it under the keyname. GetParseSynsesisObject
 * returns that manager, or null until a createviewman child has been parsed.
 */
using System;
using MEXE02CommonLib;
using System.Xml;
using System.Windows.Forms;

namespace MEXE02
{
	public class SystemInformationDialogManagerParserImpl : ParserImpl, IApplicationSetter
	{
		// 依存するアプリケーション
		protected IApplication app;
	    
		// 依存するロジック 
		protected SystemInformationDialogManagerImpl viewMan;

		// keyname同士 プロパティセットに使う
		// from resource
		protected string viewManName = "";

		public SystemInformationDialogManagerParserImpl()
		{
			// 項目登録
			parseElementTable.Add("createviewman", new ParseElement(this.ParseCreateViewMan));
		}

		#region IApplicationSetter のメンバ
		public void SetApplication(IApplication app)
		{
			this.app = app;
			base.xmlRootPath = app.XmlRootPath;
		}
		#endregion

		public override bool Parse(XmlElement element)
		{
			if (element.Name != "view")
			{
				SetLastError(289);
				return false;
			}
			viewManName = element.GetAttribute("keyname");
			if (viewManName.Equals(""))
			{
				SetLastError(289);
				return false;
			}	
		
			this.util = new ParserUtil(app);
			return base.Parse(element);
		}
		
		public override object GetParseSynsesisObject()
		{
			return viewMan;
		}
		
		// 表示インスタンス登録
		protected virtual bool ParseCreateViewMan(XmlElement element)
		{
			
			ResourceManager resMan = null;
			SystemInformationDialogDataManager dialogMan = null;
			SystemInformationDataManager dataMan = null;

			// dataman
			string strResource = element.GetAttribute("resman");
			string strViewDataMan = element.GetAttribute("vdataman");
			string strDataMan = element.GetAttribute("dataman");

			// All three attributes are required and each one names an application property; an
			// empty one stops parsing with code 290.
			if(strResource.Equals("") || strViewDataMan.Equals("") || strDataMan.Equals(""))
			{
				SetLastError(290);
				return false;
			}

			resMan = (ResourceManager)app.GetProperty(strResource);
			dialogMan = (SystemInformationDialogDataManager)app.GetProperty(strViewDataMan);
			dataMan = (SystemInformationDataManager)app.GetProperty(strDataMan);

			if(resMan == null || dialogMan == null || dataMan == null)
			{
				SetLastError(290);
				return false;
			}

			viewMan = new SystemInformationDialogManagerImpl(viewManName, resMan, dialogMan, dataMan);
			if( app.SetProperty(viewManName,viewMan) == false) 
			{
				SetLastError(362);	
				return false;
			}
			return true;
		}

		private int GetLastError(int errorCode)
		{
			// Example: code 289 (0x121) becomes 0x4000000 + 0x210000 + 0x121 = 0x4210121.
			return errorCode + 0x4000000 + 0x210000;
		}


		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
