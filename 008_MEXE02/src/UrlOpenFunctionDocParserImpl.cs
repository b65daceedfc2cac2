/*
 * Builds a URL-opening function for a document from XML. Parse requires a keyname and adds a new
 * UrlOpenFunctionImpl to the document under that name before any children are read. base.Parse
 * then routes each url child to ParseUrl, which gives the function its file path.
 */
using System;
using System.Xml;
using MEXE02CommonLib;
using System.IO;

namespace MEXE02
{
	public class UrlOpenFunctionDocParserImpl : Parser2Impl, IDocumentSetter
	{
		// 依存するドキュメント
		private IDocument doc;

		public UrlOpenFunctionDocParserImpl()
		{
			// パーサテーブル登録
			parseElementTable.Add("url", new ParseElement(this.ParseUrl));
		}

		#region IDocumentSetter のメンバ
		public void SetDocument(IDocument doc)
		{
			this.doc = doc;
			base.xmlRootPath = doc.XmlRootPath;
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
			if(!doc.AddFunction(keyName,(IFunction)synthesisObject))
			{
				// The document's own error code is copied; the document must implement ILastError
				// or this cast throws.
				lastError = ((ILastError)doc).LastError;
				return false;
			}
			util = new ParserUtil(doc);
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
			// A relative file value is joined to the XML root path, while an absolute one replaces
			// it entirely.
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
			return errorCode + 0x4000000 + 0x550000;
		}
		#endregion
	}
}
