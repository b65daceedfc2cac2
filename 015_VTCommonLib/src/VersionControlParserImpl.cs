/*
 * Reads the keyname attribute of an element, creates a new VersionControl and stores it under that
 * key as a property of the document if SetDocument was called, otherwise of the application;
 * GetParseSynsesisObject then hands back the created object.
 */
using System.Xml;
using MEXE02CommonLib;

namespace VTCommonLib
{
    /// <summary>
    /// プロトコルバージョン管理パーサクラス
    /// </summary>
    /// <remarks>
    /// Creates a VersionControl and stores it as an application or document property under
    /// keyname, where the queue managers (verman) and the logics (versioncontrol name) find it.
    /// </remarks>
    public class VersionControlParserImpl : ParserImpl, IApplicationSetter, IDocumentSetter
    {
        protected IApplication app;
        protected IDocument doc;
        protected VersionControl versionControl;

        public void SetApplication(IApplication app)
        {
            this.app = app;
            xmlRootPath = app.XmlRootPath;
        }

        public void SetDocument(IDocument doc)
        {
            this.doc = doc;
            // Whichever setter runs last decides xmlRootPath.
            xmlRootPath = doc.XmlRootPath;
        }

        public override bool Parse(XmlElement element)
        {
            lastError = 0;
            // GetAttribute gives an empty string for a missing attribute, so missing and empty
            // both end in error 290.
            string key = element.GetAttribute("keyname");
            if (key.Equals(""))
            {
                SetLastError(290);
                return false;
            }

            versionControl = new VersionControl();
            // A set document wins over the application.
            bool ret = (doc != null) ? doc.SetProperty(key, versionControl) : app.SetProperty(key, versionControl);
            if (!ret)
            {
                SetLastError(302);
                return false;
            }
            return true;
        }

        public override object GetParseSynsesisObject()
        {
            // Null before any Parse gets past the key check.
            return versionControl;
        }

        private void SetLastError(int errorCode)
        {
            lastError = errorCode + 0x14000000 + (int)ClassCode.VERSIONCONTROLPARSERIMPL;
        }
    }
}
