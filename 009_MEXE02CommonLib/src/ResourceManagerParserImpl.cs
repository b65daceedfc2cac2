/*
 * Parses a resman element. It creates the manager through the overridable CreateResourceManager
 * and registers it under keyname, on the document or, when no document was set, on the
 * application. The base parser then handles the child elements. SetApplication or SetDocument must
 * be called first, and whichever ran last decides xmlRootPath.
 */
using System.Xml;

namespace MEXE02CommonLib
{
    /// <summary>
    /// &lt;resman keyname="..."&gt;&lt;resdef name="..."&gt;…&lt;/resdef&gt;…&lt;/resman&gt; を解析し、
    /// ResourceManager をドキュメント（ドキュメントが無ければアプリケーション）のプロパティ keyname に登録します。
    /// resource file= で別ファイルの resdef も読めます。
    /// </summary>
    public class ResourceManagerParserImpl : Parser2Impl, IApplicationSetter, IDocumentSetter
    {
        protected IApplication app = null;
        protected IDocument doc = null;

        public void SetApplication(IApplication app)
        {
            this.app = app;
            xmlRootPath = app.XmlRootPath;
        }

        public void SetDocument(IDocument doc)
        {
            this.doc = doc;
            xmlRootPath = doc.XmlRootPath;
        }

        /// <summary>
        /// 生成するリソースマネージャ（派生パーサーが別の型を作るとき用）
        /// </summary>
        protected virtual ResourceManager CreateResourceManager()
        {
            return new ResourceManager();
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
            // The manager is registered before the children are parsed, so child parsers can
            // already find it under keyname. If a child later fails, the registration stays.
            synthesisObject = CreateResourceManager();
            bool ret;
            if (doc != null)
            {
                // The util is bound to the same owner the manager was registered with, so lookups
                // during child parsing resolve against it.
                util = new ParserUtil(doc);
                ret = doc.SetProperty(keyname, synthesisObject);
                if (!ret)
                {
                    lastError = doc.LastError;
                }
            }
            else
            {
                util = new ParserUtil(app);
                ret = app.SetProperty(keyname, synthesisObject);
                if (!ret)
                {
                    lastError = app.LastError;
                }
            }
            // Children are parsed only after a successful registration, and a false result from
            // the base parse makes the whole parse return false.
            return ret && base.Parse(element);
        }

        /// <summary>
        /// 子要素を解析します（派生パーサーの入れ子要素用）。
        /// </summary>
        protected bool ParseChildren(XmlElement element)
        {
            // Skips this class's Parse, so derived parsers can read nested elements without
            // creating and registering another manager.
            return base.Parse(element);
        }

        public override object GetParseSynsesisObject()
        {
            return synthesisObject;
        }

        private int GetLastError(int errorCode)
        {
            return errorCode + 0x8E0000;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
