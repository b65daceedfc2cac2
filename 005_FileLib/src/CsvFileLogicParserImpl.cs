/*
 * Builds a CsvFileLogicImpl from an XML definition and registers it on the document under the
 * element's keyname. Parse creates the logic object and stores it with doc.SetProperty. The base
 * parser then dispatches child elements through the tag table filled in the constructor, and most
 * handlers read one attribute and pass it to the logic object. The "data" and "resource" tags load
 * another XML file relative to the document's XML root and feed its root back through the same
 * table. SetDocument must be called before Parse, because it supplies both the document and the
 * root path.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace FileLib {
	/// <summary>
	/// CSVファイル処理を定義するパーサクラス
	/// </summary>
	public class CsvFileLogicParserImpl : ParserImpl,IDocumentSetter{
		protected IDocument doc;
		protected CsvFileLogicImpl csvFileLgc;
	
		public CsvFileLogicParserImpl() {
			// The base Parse dispatches through this tag-to-handler map. The handlers use
			// csvFileLgc, which Parse sets before it dispatches.
			parseElementTable.Add("data",new ParseElement(ParseData));
			parseElementTable.Add("viewman",new ParseElement(ParseViewMan));
			parseElementTable.Add("resource",new ParseElement(ParseResource));
			parseElementTable.Add("extdef",new ParseElement(ParseExtDef));
			parseElementTable.Add("encodedef",new ParseElement(ParseEncodeDef));
			parseElementTable.Add("view",new ParseElement(ParseView));
		}
		/// <summary>
		/// ドキュメントをセットする
		/// </summary>
		/// <param name="doc"></param>
		public void SetDocument(IDocument doc) {
			this.doc = doc;
			xmlRootPath = doc.XmlRootPath;
		}

		/// <summary>
		/// 解析する
		/// </summary>
		/// <param name="element"></param>
		/// <returns></returns>
		public override bool Parse(XmlElement element) {

			lastError = 0;
			
			string keyName = element.GetAttribute("keyname");
			// GetAttribute returns an empty string for a missing attribute, so a keyname that is
			// absent and one that is blank both give code 290.
			if(keyName.Equals("")) {
				SetLastError(290);
				return false;
			}
			// Each Parse call creates a fresh logic object. If registration fails, the document's
			// own error code is copied.
			csvFileLgc = new CsvFileLogicImpl(doc);
			bool bRet = doc.SetProperty(keyName,csvFileLgc);
			if(!bRet) {
				lastError = ((ILastError)doc).LastError;
				return bRet;
			}

			util = new ParserUtil(doc);

			bRet = base.Parse(element);
			return bRet;
		}

		public override object GetParseSynsesisObject() {
			return csvFileLgc;
		}

		/// <summary>
		/// データタグを解析する
		/// </summary>
		/// <param name="element"></param>
		/// <returns></returns>
		protected virtual bool ParseData(XmlElement element) {

			// The path is the XML root, a backslash and the file attribute; for example, root defs
			// and file csv.xml give defs\csv.xml.
			string dataPathName = xmlRootPath + @"\" + element.GetAttribute("file");
			XmlDocument xmlDocRes = new XmlDocument();
			try {
				xmlDocRes.Load(dataPathName);
			} catch {
				SetLastError(288);
				return false;
			}
			// Only a root named filelogicdata is accepted, with code 289 otherwise. Its children
			// go through the same tag table, so viewman, view and encodedef tags can appear inside
			// it.
			if(xmlDocRes.DocumentElement.Name != "filelogicdata" ) {
				SetLastError(289);
				return false;
			}
			return base.Parse(xmlDocRes.DocumentElement);
		}

		/// <summary>
		/// ビューマネージャタグを解析する
		/// </summary>
		/// <param name="element">ビューマネージャタグのXML要素</param>
		protected virtual bool ParseViewMan(XmlElement element) {

			string viewManName = element.GetAttribute("name");
			if(viewManName.Equals("")) {
				SetLastError(290);
				return false;
			}
			// The logic object refuses duplicate names, and its error code is passed up.
			bool bRet = csvFileLgc.AddViewManName(viewManName);
			if(!bRet) {
				lastError = csvFileLgc.LastError;
			}
			return bRet;
		}

		/// <summary>
		/// リソースタグを解析する
		/// </summary>
		/// <param name="element">リソースタグのXML要素</param>
		/// <returns></returns>
		protected virtual bool ParseResource(XmlElement element) {

			string pathName = xmlRootPath + @"\" + element.GetAttribute("file");
			XmlDocument xmlDocRes = new XmlDocument();
			try {
				xmlDocRes.Load(pathName);
			} catch {
				SetLastError(288);
				return false;
			}
			// Any root element name is accepted here, unlike ParseData; its children still go
			// through this class's tag table.
			return base.Parse(xmlDocRes.DocumentElement);
		}

		/// <summary>
		/// 拡張子定義タグを解析する
		/// </summary>
		/// <param name="element">拡張子定義タグのXML要素</param>
		/// <returns></returns>
		protected virtual bool ParseExtDef(XmlElement element) {

			string filter = element.GetAttribute("filter");
			if(filter.Equals("")) {
				SetLastError(290);
				return false;
			}
			csvFileLgc.AddFilter(filter);
			return true;
		}

		/// <summary>
		/// エンコード定義タグを解析する
		/// </summary>
		/// <param name="element">エンコード定義タグのXML要素</param>
		/// <returns></returns>
		protected virtual bool ParseEncodeDef(XmlElement element) {

			string encoding = element.GetAttribute("code");
			if(encoding.Equals("")) {
				SetLastError(290);
				return false;
			}
			// The name is stored as given. It is resolved only by Encoding.GetEncoding during
			// SaveFile, so a bad name shows up then and not here.
			csvFileLgc.AddEncodingCode(encoding);
			return true;
		}

		/// <summary>
		/// ビュータグを解析する
		/// </summary>
		/// <param name="element">ビュータグのXML要素</param>
		protected virtual bool ParseView(XmlElement element) {

			string viewTitle = element.GetAttribute("title");
			if(viewTitle.Equals("")) {
				SetLastError(290);
				return false;
			}
			// Titles pair with manager names by order, so view tags need to follow the same
			// sequence as viewman tags.
			bool bRet = csvFileLgc.AddViewTitle(viewTitle);
			if(!bRet) {
				lastError = csvFileLgc.LastError;
			}
			return bRet;
		}

		/// <summary>
		/// エラーコードを登録する
		/// </summary>
		/// <param name="errorCode"></param>
		private int GetLastError(int errorCode) {
			// Worked example: code 290 becomes 290 + 671088640 + 196608 = 671285538.
			return errorCode  + 671088640 + 196608;
		}

		/// <summary>
		/// エラーコードを登録する
		/// </summary>
		/// <param name="errorCode"></param>
		private void SetLastError(int errorCode) {
			lastError = GetLastError(errorCode);
		}
	}
}
