/*
 * Parses the XML element that configures a VerifyResultFunction2Impl. It requires keyname and
 * viewlistman attributes, creates the function, and registers it with the document unless the key
 * is already taken. Child handlers then feed resources and a context menu into that same instance.
 * A "resource" element loads another XML file under xmlRootPath and parses its root the same way,
 * so its "resdef" entries reach ParseResdef. SetDocument must run before Parse, because Parse and
 * every handler use doc.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// Xmlファイルの本体プログラム詳細機能アイテムをパースするクラス
    /// </summary>
    public class VerifyResultFunction2ParserImpl : ParserImpl, IDocumentSetter
    {
        protected IDocument doc;
		/// <summary>
		/// Created anew on each Parse; the handlers below write into whichever instance was created
		/// last.
		/// </summary>
		protected VerifyResultFunction2Impl verifyResultFunction;

        /// <summary>
        /// チェック詳細のコンテンツＸＭＬファイル解析クラスコンストラクタ
        /// </summary>
        public VerifyResultFunction2ParserImpl()
        {
            // Handlers are keyed by element name; each returns false and sets lastError on
            // failure.
            parseElementTable.Add("resource", new ParseElement(ParseResource));
            parseElementTable.Add("resdef", new ParseElement(ParseResdef));

			parseElementTable.Add("contextmenuman", new ParseElement(ParseContextMenuMan));
        }

		/// <summary>
		/// ドキュメントクラスをセットする
		/// </summary>
		/// <param name="doc">ドキュメントクラスのインスタンス</param>
        public void SetDocument(IDocument doc)
        {
            this.doc = doc;
            // Resource files are resolved relative to the document's root path.
            base.xmlRootPath = doc.XmlRootPath;
        }

		/// <summary>
		/// ＸＭＬエレメントの解析を行う。
		/// </summary>
		/// <param name="element">本体プログラム詳細のＸＭＬエレメント</param>
        public override bool Parse(XmlElement element)
        {
            base.lastError = 0;

            string keyname = element.GetAttribute("keyname");
            string viewlistman = element.GetAttribute("viewlistman");

			if (keyname.Equals("") || viewlistman.Equals("")) {
				SetLastError(290);
                return false;
			}

			verifyResultFunction = new VerifyResultFunction2Impl(doc, viewlistman);

			// When the key already has a function, the new instance is not registered but is still
			// returned by GetParseSynsesisObject.
			IFunction function = doc.GetFunction(keyname);
			if (function == null) {
				doc.AddFunction(keyname, verifyResultFunction);
			}

            // ParseResdef reads resources through util, so util must be set before the base parse
            // reaches child elements.
            util = new ParserUtil(doc);

            return base.Parse(element);
        }

        /// <summary>
        /// 本体プログラム詳細クラスのインスタンスを取得する。
        /// </summary>
		/// <returns>本体プログラム詳細クラスのインスタンス</returns>
        public override object GetParseSynsesisObject()
        {
            return verifyResultFunction;
        }

        /// <summary>
        /// リソース解析メソッド。
        /// リソースタグのパースを行う。
        /// </summary>
        /// <param name="element">リソースのＸＭＬエレメント</param>
        /// <returns>true : 解析成功, false : 解析失敗</returns>
        protected virtual bool ParseResource(XmlElement element)
        {
            // The "file" attribute is joined with a backslash, e.g. root "C:\x" and file "r.xml"
            // give "C:\x\r.xml".
            string xmlFname = this.xmlRootPath + "\\" + element.GetAttribute("file");
            XmlDocument xmlDoc = new XmlDocument();
            try
            {
                xmlDoc.Load(xmlFname);
            }
            catch
            {
                // Any load failure, including a missing file or malformed XML, becomes code 290's
                // sibling 288 here.
                SetLastError(288);
                return false;
            }

            return base.Parse(xmlDoc.DocumentElement);
        }

        /// <summary>
        /// リソース定義解析メソッド。
        /// リソース定義タグのパースを行う。
        /// </summary>
        /// <param name="element">リソースのＸＭＬエレメント</param>
        /// <returns>true : 解析成功, false : 解析失敗</returns>
        protected virtual bool ParseResdef(XmlElement element)
        {
            string controlName = element.GetAttribute("name");

            if (controlName.Equals(""))
            {
                SetLastError(290);
                return false;
            }

            object gridObj = util.ResourceTagRead(element);
            if (util.LastError != 0)
            {
                lastError = util.LastError;
                return false;
            }

            // Fails on an empty name, a null resource, or a name already added, so the first
            // resdef under a name wins.
            bool flag = verifyResultFunction.AddResource(controlName, gridObj);
            return flag;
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
			// A name that does not resolve to a ContextMenuManager is skipped and still returns
			// true.
			if (o is ContextMenuManager) {
				verifyResultFunction.SetContextMenuManager((ContextMenuManager)o);
			}

			return true;
		}

        private int GetLastError(int errorCode)
        {
			return errorCode + 402653184 + 15073280;
        }
		
		private void SetLastError(int errorCode)
        {
			lastError = GetLastError(errorCode);
        }
    }
}
