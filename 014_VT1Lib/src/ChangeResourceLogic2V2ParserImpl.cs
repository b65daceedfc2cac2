/*
 * Builds a ChangeResourceLogic2V2Impl from an XML element. SetDocument must come first, because
 * Parse looks up the view-data and resource managers in the document by the vdataman and resman
 * attributes; commandkey is passed through as text. Child swapdata elements are handled by
 * ParseSwapData, registered in the constructor, which adds source-to-new value pairs to the
 * created logic.
 */
using System;
using System.Xml;
using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
	/// <summary>
	/// ChangeResourceLogic2V2ParserImplの概要の説明です
	/// </summary>
	public class ChangeResourceLogic2V2ParserImpl : Parser2Impl, IDocumentSetter
	{
		// 実関連オブジェクトを保持するハッシュテーブル名
		protected IDocument doc;

		public ChangeResourceLogic2V2ParserImpl()
		{
			parseElementTable.Add("swapdata", new ParseElement(ParseSwapData));
		}

		public void SetDocument(IDocument doc)
		{
			this.doc =  doc;
			this.xmlRootPath = doc.XmlRootPath;
		}

		// オブジェクトの作成メソッド
		public override bool Parse(XmlElement element)
		{
			this.lastError = 0;

			string vdataManKey = element.GetAttribute("vdataman");
			string resManKey = element.GetAttribute("resman");
			string cmdKey = element.GetAttribute("commandkey");

			// All three attributes are required, and an empty one fails before any lookup.
			if(vdataManKey.Equals("") || resManKey.Equals("") || cmdKey.Equals(""))
			{
				SetLastError(Parser2Impl.PARSE_PARAMERTER_NOT_ENOUGH);
				return false;
			}
			else
			{
				// A null lookup fails with the same code as a missing attribute; an object of the
				// wrong type makes the cast throw.
				ExCmdViewDataManager2V2 vdataMan = (ExCmdViewDataManager2V2)doc.GetProperty(vdataManKey);
				DifferenceResourceManager  resMan = (DifferenceResourceManager )doc.GetProperty(resManKey);
				if(vdataMan == null || resMan == null)
				{
					SetLastError(Parser2Impl.PARSE_PARAMERTER_NOT_ENOUGH);
					return false;
				}
				else
				{
					this.synthesisObject = new ChangeResourceLogic2V2Impl(vdataMan, resMan, cmdKey);
					(this.synthesisObject as ChangeResourceLogic2V2Impl).SetDocument(this.doc);
				}
			}

			// ParseSwapData needs util and synthesisObject, so both are ready before base.Parse
			// runs.
			this.util = new MEXE02CommonLib.ParserUtil(this.doc);

			return base.Parse(element);
		}

		public override object GetParseSynsesisObject()
		{
			return this.synthesisObject;
		}

		protected virtual bool ParseSwapData(XmlElement element)
		{
			string sData = element.GetAttribute("srcvalue");
			string dData = element.GetAttribute("newvalue");

			if(sData.Equals("") || dData.Equals(""))
			{
				SetLastError(Parser2Impl.PARSE_PARAMERTER_NOT_ENOUGH);
				return false;
			}

			// Both values are parsed with util.Int32ParseHex. A rejected pair leaves the logic's
			// own error here.
			bool ret = (this.synthesisObject as ChangeResourceLogic2V2Impl).AddSwapData(util.Int32ParseHex(sData), util.Int32ParseHex(dData));
			if(!ret)
			{
				this.lastError = (this.synthesisObject as ChangeResourceLogic2V2Impl).LastError;
			}
			return ret;
		}
		#region 外部のエラーと連携
		private int GetLastError(int errorCode)
		{
			return errorCode + 0x18000000 + 0x02C80000;
		}

		private void SetLastError(int errorCode)
		{
			this.lastError = GetLastError(errorCode);
		}
		#endregion
	}
}
