/*
 * Parses a fileman element into a new FileManagerImpl, stores it on the document as a property
 * under the element's keyname, and then lets the base parser process the element. SetDocument must
 * be called first to supply the document and its XML root path.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace FileLib {
	/// <summary>
	/// ファイルのファイルストリームマネージャを定義するパーサクラス
	/// </summary>
	public class FileManagerParserImpl : ParserImpl,IDocumentSetter{
		protected IDocument doc;
		public FileManagerParserImpl() {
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

			// The root must be fileman, otherwise the result is code 289; an empty or missing
			// keyname gives code 290.
			if(element.Name != "fileman") {
				SetLastError(289);
				return false;
			}
			string keyName = element.GetAttribute("keyname");
			if(keyName.Equals("")) {
				SetLastError(290);
				return false;
			}
			FileManagerImpl fileMan = new FileManagerImpl();
			bool bRet = doc.SetProperty(keyName,fileMan);
			if(!bRet) {
				// If property registration fails, the document's own error code is taken over.
				lastError = ((ILastError)doc).LastError;
				return bRet;
			}

			util = new ParserUtil(doc);

			bRet = base.Parse(element);
			return bRet;
		}	

		/// <summary>
		/// エラーコードを登録する
		/// </summary>
		/// <param name="errorCode"></param>
		private int GetLastError(int errorCode) {
			// Worked example: code 290 becomes 290 + 671088640 + 262144 = 671351074.
			return errorCode  + 671088640 + 262144;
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
