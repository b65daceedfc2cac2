/*
 * Builds the list-view update logic from XML. Parse requires a dataman attribute naming an
 * application property, creates SystemInformationUpdateViewLogicImpl bound to that data manager,
 * and base.Parse then passes each listcol child to ParseListCol. SetApplication must be called
 * before Parse.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace MEXE02
{
	public class SystemInformationUpdateViewLogicParserImpl : Parser2Impl, IApplicationSetter
	{
		// 依存するアプリケーション
		protected IApplication app;

		public SystemInformationUpdateViewLogicParserImpl()
		{
			// 項目登録
			parseElementTable.Add("listcol", new ParseElement(this.ParseListCol));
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

			// dataman
			string dataMan = element.GetAttribute("dataman");
			if (dataMan.Equals(""))
			{
				SetLastError(290);
				return false;
			}
			
			// 自クラスのインスタンスを作成
			synthesisObject = new SystemInformationUpdateViewLogicImpl();
			SystemInformationDataManager man = (SystemInformationDataManager)app.GetProperty(dataMan);
			((SystemInformationUpdateViewLogicImpl)synthesisObject).SetDataManager(man);

			this.util = new ParserUtil(app);
			return base.Parse(element);
		}
		
		public override object GetParseSynsesisObject()
		{
			return synthesisObject;
		}

		// 項目登録
		protected virtual bool ParseListCol(XmlElement element)
		{
			// name属性を取得
			string ColName = element.GetAttribute("name");
			if(ColName.Equals(""))
			{
				SetLastError(290);
				return false;
			}
			((SystemInformationUpdateViewLogicImpl)synthesisObject).AddCol(ColName);
			return true;
		}

		private int GetLastError(int errorCode)
		{
			// Example: code 290 (0x122) becomes 0x4230122.
			return errorCode + 0x4000000 + 0x230000;
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
