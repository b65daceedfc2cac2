using System.Xml;

namespace MEXE02CommonLib
{
    /// <summary>
    /// &lt;versioncontrol keyname="..." [version="V1"]/&gt; を解析し、VersionControl を
    /// ドキュメント（ドキュメントが無ければアプリケーション）のプロパティ keyname に登録します。
    /// </summary>
    public class VersionControlParserImpl : ParserImpl, IApplicationSetter, IDocumentSetter
    {
        protected IApplication app = null;
        protected IDocument doc = null;
        protected VersionControl versionControl = null;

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

        public override bool Parse(XmlElement element)
        {
            lastError = 0;
            if (element.Name != "versioncontrol")
            {
                SetLastError(0x121);
                return false;
            }
            string keyname = element.GetAttribute("keyname");
            if (keyname.Equals(""))
            {
                SetLastError(0x122);
                return false;
            }
            versionControl = new VersionControl(element.GetAttribute("version"));
            if (doc != null)
            {
                util = new ParserUtil(doc);
                if (!doc.SetProperty(keyname, versionControl))
                {
                    lastError = doc.LastError;
                    return false;
                }
            }
            else
            {
                util = new ParserUtil(app);
                if (!app.SetProperty(keyname, versionControl))
                {
                    lastError = app.LastError;
                    return false;
                }
            }
            return base.Parse(element);
        }

        public override object GetParseSynsesisObject()
        {
            return versionControl;
        }

        private int GetLastError(int errorCode)
        {
            return errorCode + 0x7C0000;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
