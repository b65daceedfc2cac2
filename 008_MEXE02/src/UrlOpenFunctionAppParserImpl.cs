/*
 * Builds a URL-opening function for the application from XML. Parse requires a keyname and
 * registers a new UrlOpenFunctionImpl with the application under that name before reading any
 * children. base.Parse then sends each url child to ParseUrl, which sets the function's file path.
 */
using System;
using System.Xml;
using MEXE02CommonLib;
using System.IO;

namespace MEXE02
{
	public class UrlOpenFunctionAppParserImpl : Parser2Impl, IApplicationSetter
	{
		// 依存するアプリケーション
		private IApplication app;
		
		public UrlOpenFunctionAppParserImpl()
		{
			// パーサテーブル登録
			parseElementTable.Add("url", new ParseElement(this.ParseUrl));
		}
		
		#region IApplicationSetter のメンバ
		public void SetApplication(IApplication appMan)
		{
			app = appMan;
			xmlRootPath = app.XmlRootPath;
		}

		#endregion

		// 親クラスメソッドのオーバライド
		public override object GetParseSynsesisObject()
		{
			return this.synthesisObject;
		}

		// 親クラスメソッドのオーバーライド 
		public override bool Parse(XmlElement element)
		{
			// 各変数初期化
			lastError = 0;

			// 項目keyname
			string keyName = element.GetAttribute("keyname");
			if(keyName.Equals(""))
			{
				SetLastError(290);
				return false;
			}
			
			synthesisObject = new UrlOpenFunctionImpl();
			if(!app.AddFunction(keyName,(IFunction)synthesisObject))
			{
				// The application's own error code is passed on unchanged; the application must
				// implement ILastError or this cast throws.
				lastError = ((ILastError)app).LastError;
				return false;
			}
			util = new ParserUtil(app);
			return base.Parse(element);
		}

		// 項目登録
		protected virtual bool ParseUrl(XmlElement element)
		{
			string key = "file";

			// URLファイル名
			if (!element.HasAttribute(key))
			{
				SetLastError(290);
				return false;
			}
			String value = element.GetAttribute(key);
			// The file attribute is resolved relative to the XML root path, so conf and help.url
			// give conf\help.url; an absolute file value is used as is.
			String filePath = Path.Combine(xmlRootPath, value);
			((UrlOpenFunctionImpl)synthesisObject).SetFilePath(filePath);
			
			return base.Parse(element);
		}

	    #region other
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}

		private int GetLastError(int errorCode)
		{
			return errorCode + 0x4000000 + 0x540000;
		}
		#endregion
	}
}
