/*
 * Builds a SystemSearchAllLogicImpl from XML. Parse clears the last error, requires a non-empty
 * keyname, creates the logic and lets base.Parse process the children. An unconnectionerrorcode
 * child is passed back to the base parser, and each code element that reaches the ParseCodeData
 * override adds one code to the logic.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace MEXE02
{
	public class SystemSearchAllLogicAppParserImpl : Parser2Impl, IApplicationSetter
	{
		// 依存するアプリケーション
		protected IApplication app;

		public SystemSearchAllLogicAppParserImpl()
		{
			// 項目登録
			parseElementTable.Add("unconnectionerrorcode", new ParseElement(this.ParseUnConnectionErrorCode));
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
			lastError = 0;

			// keynameの情報があるかチェック
			string keyName = element.GetAttribute("keyname");
			if(keyName.Equals(""))
			{
				SetLastError(290);
				return false;
			}
			
			SystemSearchAllLogicImpl impl = new SystemSearchAllLogicImpl(app);
			synthesisObject = impl;
			util = new ParserUtil(app);
			if(!base.Parse(element))
			{
				return false;
			}
			return true;
		}
		
		public override object GetParseSynsesisObject()
		{
			return this.synthesisObject;
		}

		// 項目登録
		protected virtual bool ParseUnConnectionErrorCode(XmlElement element)
		{
			return base.Parse(element);
		}

		// 個別コード処理
		protected override bool ParseCodeData(XmlElement element)
		{
			string id = element.GetAttribute("code");

			if (id.Equals(""))
			{
				SetLastError(290);
				return false;
			}

			// A result of -1 marks a failed conversion, and parsing stops without a new error
			// being set here.
			int intVer = base.ConvertCodeData(convertLogic, id);
			if(intVer == -1)
			{
				return false;
			}
			((SystemSearchAllLogicImpl)synthesisObject).AddUnConnectionErrorCode(intVer);
			return true;
		}

		private int GetLastError(int errorCode)
		{
			return errorCode + 0x4000000 + 0x4E0000;
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
