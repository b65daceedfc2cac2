/*
 * Builds a ChangeResourceLogic3V2Impl from an XML element: resman names a ResourceManager2 in the
 * document, and commandkey1 and commandkey2 are passed through as text. SetDocument must be called
 * before Parse, and the created logic gets the same document. Child swapdata elements go to
 * ParseSwapData, registered in the constructor.
 */
using System;
using System.Xml;
using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
	/// <summary>
	/// ChangeResourceLogic3V2ParserImplの概要の説明です
	/// </summary>
	public class ChangeResourceLogic3V2ParserImpl : Parser2Impl, IDocumentSetter
	{
		// 実関連オブジェクトを保持するハッシュテーブル名
		protected IDocument doc;

		public ChangeResourceLogic3V2ParserImpl()
		{
			parseElementTable.Add("swapdata", new ParseElement(ParseSwapData));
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

			string resManKey = element.GetAttribute("resman");
			string cmdKey1 = element.GetAttribute("commandkey1");
			string cmdKey2 = element.GetAttribute("commandkey2");

			// Each of the three attributes is required; none is checked against the protocol
			// manager here.
			if(resManKey.Equals("") || cmdKey1.Equals("") || cmdKey2.Equals(""))
			{
				SetLastError(Parser2Impl.PARSE_PARAMERTER_NOT_ENOUGH);
				return false;
			}
			else
			{
				// A null lookup is reported like a missing attribute, and a wrong type makes the
				// cast throw.
				MEXE02CommonLib.ResourceManager2 resMan = (MEXE02CommonLib.ResourceManager2)doc.GetProperty(resManKey);
				if(resMan == null)
				{
					SetLastError(Parser2Impl.PARSE_PARAMERTER_NOT_ENOUGH);
					return false;
				}
				else
				{
					this.synthesisObject = new ChangeResourceLogic3V2Impl(resMan, cmdKey1, cmdKey2);
					(this.synthesisObject as ChangeResourceLogic3V2Impl).SetDocument(this.doc);
				}
			}

			// Set before base.Parse so that ParseSwapData can parse its values.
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

			if (sData.Equals("") || dData.Equals(""))
			{
				SetLastError(Parser2Impl.PARSE_PARAMERTER_NOT_ENOUGH);
				return false;
			}

			// Values are parsed with util.Int32ParseHex and added to the logic created above; its
			// error is copied when it refuses the pair.
			bool ret = (this.synthesisObject as ChangeResourceLogic3V2Impl).AddSwapData(util.Int32ParseHex(sData), util.Int32ParseHex(dData));
			if (!ret)
			{
				this.lastError = (this.synthesisObject as ChangeResourceLogic3V2Impl).LastError;
			}
			return ret;
		}

		#region 外部のエラーと連携
		private int GetLastError(int errorCode)
		{
			return errorCode + 0x18000000 + 0x02CA0000;
		}

		private void SetLastError(int errorCode)
		{
			this.lastError = GetLastError(errorCode);
		}
		#endregion
	}
}
