/*
 * Parses an element with keyname and viewlistman attributes into a VerifyResultFunction3Impl. The
 * function is registered on the document only when the key is still free. Child elements then go
 * through handlers that the constructor registers by tag name. "resource" loads another XML file
 * and parses its root the same way. "resdef" adds a named resource to the function, and
 * "contextmenuman" attaches a context menu manager. SetDocument must run before Parse, and Parse
 * must run before any handler, since the handlers use doc, util and the function.
 */
using System;
using System.Xml;

using MEXE02CommonLib;

namespace VT1Lib
{
    public class VerifyResultFunction3ParserImpl : ParserImpl, IDocumentSetter
    {
        protected IDocument doc;
        protected VerifyResultFunction3Impl verifyResultFunction;

        public VerifyResultFunction3ParserImpl()
        {
            parseElementTable.Add("resource"      , new ParseElement(ParseResource));
            parseElementTable.Add("resdef"        , new ParseElement(ParseResdef));
            parseElementTable.Add("contextmenuman", new ParseElement(ParseContextMenuMan));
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
            string viewlistman = element.GetAttribute("viewlistman");
            if (keyname.Equals("") || viewlistman.Equals(""))
            {
                SetLastError(290/*系統有問題*/);
                return false;
            }
            verifyResultFunction = new VerifyResultFunction3Impl(doc, viewlistman);
            // If the key is already registered, the document keeps the earlier function, yet
            // resources and the context menu still go to this new instance, which is also the one
            // returned as the synthesis object.
            if (doc.GetFunction(keyname) == null)
            {
                doc.AddFunction(keyname, verifyResultFunction);
            }
            util = new ParserUtil(doc);

            return base.Parse(element);
        }

        public override object GetParseSynsesisObject()
        {
            return verifyResultFunction;
        }

        protected virtual bool ParseResource(XmlElement element)
        {
            // The file path is the document's XML root joined with a backslash, so a file "a.xml"
            // under root "C:\x" becomes "C:\x\a.xml".
            string file = xmlRootPath + "\\" + element.GetAttribute("file");

            XmlDocument xd = new XmlDocument();
            try {
                xd.Load(file);
            } catch {
                SetLastError(288/*XMLファイルを読めません*/);
                return false;
            }

            return base.Parse(xd.DocumentElement);
        }

        protected virtual bool ParseResdef(XmlElement element)
        {
            string name = element.GetAttribute("name");

            if (name.Equals(""))
            {
                SetLastError(290/*系統有問題*/);
                return false;
            }

            object o = util.ResourceTagRead(element);
            // A nonzero util.LastError counts as failure even when a resource object was returned.
            if (util.LastError != 0)
            {
                lastError = util.LastError;
                return false;
            }

            return verifyResultFunction.AddResource(name, o);
        }

        protected virtual bool ParseContextMenuMan(XmlElement element)
        {
            string name = element.GetAttribute("name");

            if (name.Equals(""))
            {
                SetLastError(290/*系統有問題*/);
                return false;
            }
            object obj = doc.GetProperty(name);
            // A name that resolves to nothing or to another type is ignored, and parsing still
            // succeeds.
            if (obj is ContextMenuManager)
            {
                verifyResultFunction.SetContextMenuManager((ContextMenuManager)obj);
            }

            return true;
        }

        private int GetLastError(int errorCode)
        {
            // The local code is offset by constants, so 288 becomes 288 + 402653184 + 51576832.
            return errorCode + 402653184 + 51576832;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
