/*
 * Parses an exportfunc element into an ExportFunctionImpl and registers it on the document with
 * AddFunction under its keyname. The base parser dispatches the child tags. A loadlogic tag loads
 * a file logic through ParserUtil and adds it under its own keyname. A resource tag pulls in an
 * exportfuncres file whose children go through the same table. The errorresdef and dialogtitle
 * tags configure error replacement and the save dialog title. SetDocument must come before Parse,
 * and the handlers depend on the exportFunc field that Parse creates.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace FileLib {
	/// <summary>
	/// ファイルの出力機能を定義するパーサクラス
	/// </summary>
	public class ExportFunctionParserImpl : ParserImpl,IDocumentSetter{
		protected IDocument doc;
		protected ExportFunctionImpl exportFunc;

		public ExportFunctionParserImpl() {
			parseElementTable.Add("resource",new ParseElement(ParseResource));
			parseElementTable.Add("errorresdef",new ParseElement(ParseErrorResDef));
			parseElementTable.Add("loadlogic",new ParseElement(ParseLoadLogic));
			parseElementTable.Add("dialogtitle",new ParseElement(ParseDialogTitle));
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
		/// 解析を開始する
		/// </summary>
		/// <param name="element"></param>
		/// <returns></returns>
		public override bool Parse(XmlElement element) {

			// The root element must be exportfunc; any other name gives code 289.
			if(element.Name != "exportfunc") {
				SetLastError(289);
				return false;
			}
			string keyName = element.GetAttribute("keyname");
			if(keyName.Equals("")) {
				SetLastError(290);
				return false;
			}
			exportFunc = new ExportFunctionImpl(doc);
			// A registration failure is reported with this class's own code 392, not with the
			// document's error code.
			bool bRet = doc.AddFunction(keyName,exportFunc);
			if(!bRet) {
				SetLastError(392);
				return bRet;
			}

			// util must exist before base.Parse, because ParseLoadLogic uses it.
			util = new ParserUtil(doc);
			bRet = base.Parse(element);
			return bRet;
		}

		/// <summary>
		/// 出力ロジックを読み込むタグを解析する
		/// </summary>
		/// <param name="element"></param>
		/// <returns></returns>
		protected virtual bool ParseLoadLogic(XmlElement element) {
			string logicKeyName = element.GetAttribute("keyname");
			if(logicKeyName.Equals("")) {
				SetLastError(290);
				return false;
			}
			
			// A null result means loading failed, and ParserUtil's error code is passed up.
			object obj = util.LoadLogic(element);
			
			if(obj == null) {
				lastError = util.LastError;
				return false;
			}
			// AddLogic refuses a duplicate logic keyname with its own error code, which is copied
			// here.
			if(!exportFunc.AddLogic(logicKeyName,obj)) {
				lastError = exportFunc.LastError;
				return false;
			}
			return true;
		}
		
		/// <summary>
		/// リソースを読み込むタグを解析する
		/// </summary>
		/// <param name="element"></param>
		/// <returns></returns>
		protected virtual bool ParseResource(XmlElement element) {

			// The path is the XML root, a backslash and the file attribute; for example, root defs
			// and file res.xml give defs\res.xml.
			string resPathName = xmlRootPath + @"\" + element.GetAttribute("file");
			XmlDocument xmlDocRes = new XmlDocument();
			try {
				xmlDocRes.Load(resPathName);
			} catch {
				SetLastError(288);
				return false;
			}

			// A resource file must have the root exportfuncres. Its children may use any tag in
			// this table, including further resource tags.
			if(xmlDocRes.DocumentElement.Name != "exportfuncres" ) {
				SetLastError(289);
				return false;
			}
			return base.Parse(xmlDocRes.DocumentElement);
		}

		/// <summary>
		/// 共通のエラーコードを定義するタグを解析する
		/// </summary>
		/// <param name="element"></param>
		/// <returns></returns>
		protected virtual bool ParseErrorResDef(XmlElement element) {

			string defErrorCode = element.GetAttribute("deferror");
			string repErrorCode = element.GetAttribute("reperror");

			// Both attributes are required; if either is empty, the result is code 290.
			if(defErrorCode.Equals("") ||	repErrorCode.Equals("")) {
				SetLastError(290);
				return false;
			}

			bool bRet = exportFunc.AddReplaceErrorCode(defErrorCode,repErrorCode);
			if(!bRet) {
				lastError = exportFunc.LastError;
				return false;
			}
			return bRet;
		}

		/// <summary>
		/// ファイルのダイアログタイトルを定義するタグを解析する
		/// </summary>
		/// <param name="element"></param>
		/// <returns></returns>
		protected virtual bool ParseDialogTitle(XmlElement element) {

			string dialogTitle = element.GetAttribute("text");
			if(dialogTitle.Equals("")) {
				SetLastError(290);
				return false;
			}

			// Any title text that is not empty is accepted as given.
			bool bRet = exportFunc.SetDialogTitle(dialogTitle);
			if(!bRet) {
				lastError = exportFunc.LastError;
				return false;
			}
			return bRet;
		}

		/// <summary>
		/// エラーコードを登録する
		/// </summary>
		/// <param name="errorCode"></param>
		private int GetLastError(int errorCode) {
			// Worked example: code 289 becomes 289 + 671088640 + 851968 = 671940897.
			return errorCode  + 671088640 + 851968;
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
