/*
 * Parses the XML element for a VerifyResultSubFunctionImpl. A required viewlistman attribute names
 * the view-list manager it will use, and the built function is not registered with the document
 * here. A "contextmenuman" child must name an existing ContextMenuManager, or the parse fails;
 * this is stricter than the other parsers. SetDocument must come first.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// Xmlファイルの本体プログラム詳細機能アイテムをパースするクラス
    /// </summary>
    public class VerifyResultSubFunctionParserImpl : Parser2Impl, IDocumentSetter
    {
		protected IDocument doc;
		
        /// <summary>
        /// チェック詳細のコンテンツＸＭＬファイル解析クラスコンストラクタ
        /// </summary>
        public VerifyResultSubFunctionParserImpl()
        {
        	parseElementTable.Add("contextmenuman", new ParseElement(ParseContextMenuMan));
        }
        public virtual void SetDocument(IDocument doc)
        {
            this.doc = doc;
            base.xmlRootPath = doc.XmlRootPath;
        }
        public override object GetParseSynsesisObject()
        {
            // Null until a Parse has passed the viewlistman check.
            return synthesisObject;
        }
        public override bool Parse(XmlElement element)
        {
            lastError = 0;
            string viewListManName = element.GetAttribute("viewlistman");
			// Checked before creation, so a failed Parse leaves any earlier synthesisObject in
			// place.
			if (viewListManName.Equals("")) {
				SetLastError(290);
                return false;
			}
     
			synthesisObject = new VerifyResultSubFunctionImpl(doc, viewListManName);

            // Set before base.Parse so child handlers can use it.
            util = new ParserUtil(doc);

            return base.Parse(element);
        }

		/// <summary>
		/// コンテキストメニュー管理タグ解析メソッド。
		/// コンテキストメニュー管理タグのパースを行う。
		/// </summary>
		/// <param name="element">コンテキストメニュー管理タグのＸＭＬエレメント</param>
		/// <returns>true : 解析成功, false : 解析失敗</returns>
		protected virtual bool ParseContextMenuMan(XmlElement element)
		{
			// Cleared so a stale error from an earlier handler does not carry into this one.
			lastError = 0;
			string name = element.GetAttribute("name");
			if (name.Equals(""))
			{
				SetLastError(290);
				return false;
			}

			object o = doc.GetProperty(name);
			bool flag = true;
			if (o is ContextMenuManager)
			{
				((VerifyResultSubFunctionImpl)synthesisObject).SetContextMenuManager((ContextMenuManager)o);
			}
			else
			{
				// A name that is not a ContextMenuManager fails with local code 258, while the
				// sibling parsers skip it.
				SetLastError(258);
				flag = false;
			}

			return flag;
		}

		private void SetLastError(int errorCode) {
			lastError = GetLastError(errorCode);
		}
		
		private int GetLastError(int errorCode)
		{
			// This class's own offset keeps its codes apart from those of the other parsers.
			return errorCode + 402653184 + 58589184;
		}
    }
}
