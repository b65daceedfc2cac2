/*
 * Parses the XML element that configures the base VerifyResultFunctionImpl. A required keyname
 * decides whether the new function is registered with the document, and a "contextmenuman" child
 * can attach a context menu to it. SetDocument must be called first, because Parse builds the
 * function from doc.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// Xmlファイルの検証結果詳細機能アイテムをパースするクラス
    /// </summary>
    public class VerifyResultFunctionParserImpl : Parser2Impl, IDocumentSetter
    {
        protected IDocument doc;

        /// <summary>
        /// チェック詳細のコンテンツＸＭＬファイル解析クラスコンストラクタ
        /// </summary>
        public VerifyResultFunctionParserImpl()
        {
        	parseElementTable.Add("contextmenuman", new ParseElement(ParseContextMenuMan));
        }

		/// <summary>
		/// ドキュメントクラスをセットする
		/// </summary>
		/// <param name="doc">ドキュメントクラスのインスタンス</param>
		public void SetDocument(IDocument doc)
		{
			this.doc = doc;
			base.xmlRootPath = doc.XmlRootPath;
		}

        /// <summary>
        /// ＸＭＬエレメントの解析を行う。
        /// </summary>
        /// <param name="element">検証結果詳細のＸＭＬエレメント</param>
        public override bool Parse(XmlElement element)
        {
            base.lastError = 0;
            // The instance is created before keyname is checked, so even a failed Parse leaves a
            // fresh object in synthesisObject.
            synthesisObject = new VerifyResultFunctionImpl(doc);
			string keyname = element.GetAttribute("keyname");
			if (keyname.Equals(""))
			{
				SetLastError(290);
				return false;
			}

			// An existing function under the key is left in place; the new instance is then only
			// returned, not registered.
			if (doc.GetFunction(keyname) == null) {
				if (!doc.AddFunction(keyname, (VerifyResultFunctionImpl)synthesisObject)) {
					// A rejected registration takes the document's own error code.
					lastError = ((ILastError)doc).LastError;
					return false;
				}
			}

            // Set before base.Parse so child handlers that use util find it ready.
            util = new ParserUtil(doc);

            return base.Parse(element);
        }

        /// <summary>
        /// 検証結果詳細クラスのインスタンスを取得する。
        /// </summary>
		/// <returns>検証結果詳細クラスのインスタンス</returns>
        public override object GetParseSynsesisObject()
        {
            return synthesisObject;
        }

		/// <summary>
		/// コンテキストメニュー管理タグ解析メソッド。
		/// コンテキストメニュー管理タグのパースを行う。
		/// </summary>
		/// <param name="element">コンテキストメニュー管理タグのＸＭＬエレメント</param>
		/// <returns>true : 解析成功, false : 解析失敗</returns>
		protected virtual bool ParseContextMenuMan(XmlElement element)
		{
			string name = element.GetAttribute("name");
			if (name.Equals("")) {
				SetLastError(290);
				return false;
			}
			
			object o = doc.GetProperty(name);
			// A name that is not a ContextMenuManager property is ignored and still counts as
			// success.
			if (o is ContextMenuManager) {
				((VerifyResultFunctionImpl)synthesisObject).SetContextMenuManager((ContextMenuManager)o);
			}

			return true;
		}

        private int GetLastError(int errorCode)
        {
			return errorCode + 402653184 + 10027008;
        }
		
		private void SetLastError(int errorCode)
        {
			lastError = GetLastError(errorCode);
        }
    }
}
