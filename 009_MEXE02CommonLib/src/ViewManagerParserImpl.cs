/*
 * Base parser for a view element. It checks the element name and the required keyname, then hands
 * the children to the inherited parsing, where createviewman is bound to the ParseCreateViewMan
 * that subclasses implement. SetDocument must run before Parse, because Parse builds its
 * ParserUtil from doc and the XML root path comes from the document. keyname stays set for the
 * subclass while its handler runs.
 */
using System.Xml;

namespace MEXE02CommonLib
{
    /// <summary>
    /// ビューマネージャパーサー基底
    /// &lt;view keyname="..."&gt;&lt;createviewman .../&gt;…&lt;/view&gt; を解析します。
    /// ビューマネージャの生成は派生クラスの ParseCreateViewMan が行います。
    /// </summary>
    public abstract class ViewManagerParserImpl : Parser2Impl, IDocumentSetter
    {
        protected IDocument doc = null;

        /// <summary>
        /// view要素のキー名（ビューマネージャ名）
        /// </summary>
        protected string keyname = "";

        public ViewManagerParserImpl()
        {
            // Registering in the constructor means every subclass instance handles createviewman
            // without further setup.
            parseElementTable.Add("createviewman", new ParseElement(this.ParseCreateViewMan));
        }

        public virtual void SetDocument(IDocument doc)
        {
            this.doc = doc;
            xmlRootPath = doc.XmlRootPath;
        }

        public override bool Parse(XmlElement element)
        {
            lastError = 0;
            if (element.Name != "view")
            {
                // GetLastError adds 0x2E0000, so a wrong element name gives 0x2E0121 and an empty
                // keyname gives 0x2E0122.
                SetLastError(0x121);
                return false;
            }
            keyname = element.GetAttribute("keyname");
            if (keyname.Equals(""))
            {
                SetLastError(0x122);
                return false;
            }
            // A new ParserUtil is built on each Parse call, so it is bound to the document set at
            // that time.
            util = new ParserUtil(doc);
            return base.Parse(element);
        }

        public override object GetParseSynsesisObject()
        {
            return synthesisObject;
        }

        /// <summary>
        /// createviewman要素：ビューマネージャを生成して登録します。
        /// </summary>
        protected abstract bool ParseCreateViewMan(XmlElement element);

        private int GetLastError(int errorCode)
        {
            return errorCode + 0x2E0000;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
