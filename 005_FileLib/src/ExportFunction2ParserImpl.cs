/*
 * Parses an export function definition. It checks for a keyname, creates an ExportFunctionImpl as
 * the base class's synthesisObject, and lets Parser2Impl dispatch the child tags. The handlers
 * here cover error-code replacement and the save dialog title. The configured object is exposed
 * through GetParseSynsesisObject.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace FileLib {
	/// <summary>
	/// ファイルの出力機能を定義するパーサクラス
	/// </summary>
	public class ExportFunction2ParserImpl : Parser2Impl,IDocumentSetter{
		protected IDocument doc;

		public ExportFunction2ParserImpl() {
			parseElementTable.Add("errorresdef",new ParseElement(ParseErrorResDef));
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

			lastError = 0;
			
			string keyName = element.GetAttribute("keyname");
			// The keyname attribute is required; a missing or empty value gives code 290.
			if(keyName.Equals("")) {
				SetLastError(290);
				return false;
			}
			// The object is created before base.Parse so that the tag handlers below can cast
			// synthesisObject to ExportFunctionImpl.
			synthesisObject = new ExportFunctionImpl(doc);
			util = new ParserUtil(doc);

			return base.Parse(element);
		}

		public override Object GetParseSynsesisObject() {
			return synthesisObject;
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

			// AddReplaceErrorCode rejects a repeated deferror name, and its error code is copied
			// here.
			bool bRet = ((ExportFunctionImpl)synthesisObject).AddReplaceErrorCode(defErrorCode,repErrorCode);
			if(!bRet) {
				lastError = ((ILastError)(IFunction)synthesisObject).LastError;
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

			// In ExportFunctionImpl, SetDialogTitle returns true whenever it is called, so here
			// only an empty text attribute leads to failure.
			bool bRet = ((ExportFunctionImpl)synthesisObject).SetDialogTitle(dialogTitle);
			if(!bRet) {
				lastError = ((ILastError)(IFunction)synthesisObject).LastError;
				return false;
			}
			return bRet;
		}

		/// <summary>
		/// エラーコードを登録する
		/// </summary>
		/// <param name="errorCode"></param>
		private int GetLastError(int errorCode) {
			// Worked example: code 290 becomes 290 + 671088640 + 1769472 = 672858402.
			return errorCode  + 671088640 + 1769472;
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
