/*
 * Reads the version function's element. Parse clears the last error, requires a keyname, creates a
 * VersionFunctionImpl and registers it with the application under that name before base.Parse
 * handles the children. If AddFunction refuses, the application's own LastError is passed on.
 */
using System;
using MEXE02CommonLib;
using System.Xml;
using System.Windows.Forms;

namespace MEXE02
{
	public class VersionFunctionParserImpl : Parser2Impl, IApplicationSetter
	{
		// 依存するアプリケーション
		protected IApplication app;
    
		// 依存するロジック 
		protected VersionFunctionImpl versionFunc;


		public VersionFunctionParserImpl()
		{
		}


		#region IApplicationSetter のメンバ
		public void SetApplication(IApplication appMan)
		{
			this.app = appMan;
			base.xmlRootPath = app.XmlRootPath;
		}
		#endregion

		public override bool Parse(XmlElement element)
		{
			
			lastError = 0;
			// 項目keynameを取得
			string keyName = element.GetAttribute("keyname");

			if(keyName.Equals(""))
			{
				SetLastError(290);
				return false;
			}
			synthesisObject = new VersionFunctionImpl(app);
			if(!app.AddFunction(keyName,(IFunction)synthesisObject))
			{
				lastError = ((ILastError)app).LastError;
				return false;
			}

			this.util = new ParserUtil(app);
			return base.Parse(element);
		}

		private int GetLastError(int errorCode)
		{
			// Example: code 290 (0x122) becomes 0x4280122.
			return errorCode + 0x4000000 + 0x280000;
		}


		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
