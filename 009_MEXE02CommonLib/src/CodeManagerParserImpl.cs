/*
 * Parses a codeman element into a CodeManager registered on the document under keyname. Parse
 * creates and registers the manager, then base.Parse hands each code child to ParseCode. ParseCode
 * parses the number, builds an item through the overridable CreateCodeItem and adds it to the
 * manager. CreateCodeManager and CreateCodeItem are the hooks a subclass overrides.
 */
using System.Xml;

namespace MEXE02CommonLib
{
    /// <summary>
    /// &lt;codeman keyname="..."&gt;&lt;code code="0x30" message="..." cause="..." measures="..."/&gt;…&lt;/codeman&gt;
    /// を解析し、CodeManager をドキュメントのプロパティ keyname に登録します。
    /// </summary>
    public class CodeManagerParserImpl : ParserImpl, IDocumentSetter
    {
        protected IDocument doc = null;
        protected CodeManager codeMan = null;

        public CodeManagerParserImpl()
        {
            parseElementTable.Add("code", new ParseElement(this.ParseCode));
        }

        public void SetDocument(IDocument doc)
        {
            this.doc = doc;
            xmlRootPath = doc.XmlRootPath;
        }

        public override bool Parse(XmlElement element)
        {
            lastError = 0;
            string keyname = element.GetAttribute("keyname");
            if (keyname.Equals(""))
            {
                SetLastError(0x122);
                return false;
            }
            // util is created before the children are parsed because ParseCode and subclass
            // factories use it to read hex codes.
            util = new ParserUtil(doc);
            codeMan = CreateCodeManager();
            if (!doc.SetProperty(keyname, codeMan))
            {
                lastError = doc.LastError;
                return false;
            }
            return base.Parse(element);
        }

        protected virtual bool ParseCode(XmlElement element)
        {
            string code = element.GetAttribute("code");
            // A missing code attribute arrives as "" and fails with 0x122, the same error as a
            // number that does not parse.
            if (code.Equals(""))
            {
                SetLastError(0x122);
                return false;
            }
            int value;
            try
            {
                value = util.Int32ParseHex(code);
            }
            catch
            {
                SetLastError(0x122);
                return false;
            }
            CodeItem item = CreateCodeItem(value, element);
            // A null item means CreateCodeItem has already set lastError, so it is left as it is.
            if (item == null)
            {
                return false;
            }
            // A duplicate number fails here with the code manager's error, 0x8F012E, not with this
            // parser's error.
            if (!codeMan.AddCodeItem(item))
            {
                lastError = codeMan.LastError;
                return false;
            }
            return true;
        }

        protected virtual CodeManager CreateCodeManager()
        {
            return new CodeManager();
        }

        /// <summary>
        /// code 要素の内容（失敗は null、lastError 設定済み）
        /// </summary>
        protected virtual CodeItem CreateCodeItem(int code, XmlElement element)
        {
            return new CodeItem(code, element.GetAttribute("message"),
                element.GetAttribute("cause"), element.GetAttribute("measures"));
        }

        public override object GetParseSynsesisObject()
        {
            return codeMan;
        }

        private int GetLastError(int errorCode)
        {
            // For example, 0x122 becomes 0x900122.
            return errorCode + 0x900000;
        }

        protected void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
