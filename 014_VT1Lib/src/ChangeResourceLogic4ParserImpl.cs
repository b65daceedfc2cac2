/*
 * Builds a ChangeResourceLogic4Impl from an XML element whose vdataman and resman attributes name
 * an ExCmdViewDataManager2 and a ResourceManager2 in the document set by SetDocument. Unlike the
 * swapdata parsers, it registers no child handlers and gives the logic no document.
 */
using System;
using System.Xml;
using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
	/// <summary>
	/// ChangeResourceLogic4ParserImplの概要の説明です
	/// </summary>
	public class ChangeResourceLogic4ParserImpl : Parser2Impl, IDocumentSetter
	{
		// 実関連オブジェクトを保持するハッシュテーブル名
		protected IDocument doc;

		public ChangeResourceLogic4ParserImpl()
		{
		}

		public void SetDocument(IDocument doc)
		{
			this.doc = doc;
			this.xmlRootPath = doc.XmlRootPath;
		}

		// オブジェクトの作成メソッド
		public override bool Parse(XmlElement element)
		{
			this.lastError = 0;

			string vdataManKey = element.GetAttribute("vdataman");
			string resManKey = element.GetAttribute("resman");

			if (vdataManKey.Equals("") || resManKey.Equals(""))
			{
				SetLastError(Parser2Impl.PARSE_PARAMERTER_NOT_ENOUGH);
				return false;
			}
			else
			{
				ExCmdViewDataManager2 vdataMan = (ExCmdViewDataManager2)doc.GetProperty(vdataManKey);
				ResourceManager2 resMan = (ResourceManager2)doc.GetProperty(resManKey);
				// A null lookup fails with the same code as a missing attribute; a wrong type
				// makes the cast throw.
				if (vdataMan == null || resMan == null)
				{
					SetLastError(Parser2Impl.PARSE_PARAMERTER_NOT_ENOUGH);
					return false;
				}
				else
				{
					this.synthesisObject = new ChangeResourceLogic4Impl(vdataMan, resMan);
				}
			}

			this.util = new MEXE02CommonLib.ParserUtil(this.doc);

			return base.Parse(element);
		}

		public override object GetParseSynsesisObject()
		{
			return this.synthesisObject;
		}

		#region 外部のエラーと連携
		private int GetLastError(int errorCode)
		{
			// Code 1 becomes 0x1ACC0001.
			return errorCode + 0x18000000 + 0x02CC0000;
		}

		private void SetLastError(int errorCode)
		{
			this.lastError = GetLastError(errorCode);
		}
		#endregion
	}
}
