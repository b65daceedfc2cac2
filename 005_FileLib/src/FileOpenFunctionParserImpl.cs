/*
 * Builds a FileOpenFunctionImpl from a "fileopenfunc" XML element and registers it with the
 * application under the element's keyname. SetApplication must run first, because Parse calls
 * app.AddFunction and ParseResource builds paths from xmlRootPath. Parse creates the function and
 * a ParserUtil before handing the element to base.Parse, so the resource, loadlogic and
 * dialogtitle handlers always find both fields set. After the children succeed, the function's own
 * CheckSetLogic has the final say. Each failure stores a code in lastError and returns false.
 */
using System;
using MEXE02CommonLib;
using System.Xml;

namespace FileLib
{
    public class FileOpenFunctionParserImpl : ParserImpl, IApplicationSetter
    {
        protected IApplication app;
        protected FileOpenFunctionImpl fileOpenFunc;

        public FileOpenFunctionParserImpl()
        {
            // Handlers are keyed by child element name. ParseResource passes a second document to
            // base.Parse, so the same names also work inside resource files.
            parseElementTable.Add("resource", new ParseElement(ParseResource));
            parseElementTable.Add("loadlogic", new ParseElement(ParseLoadLogic));
            parseElementTable.Add("dialogtitle", new ParseElement(ParseDialogTitle));
        }

        /// <summary>
        /// Must be called before Parse, since both app and xmlRootPath are read there and in
        /// ParseResource.
        /// </summary>
        public void SetApplication(IApplication appMan)
        {
            app = appMan;
            xmlRootPath = app.XmlRootPath;
        }

        public override bool Parse(XmlElement element)
        {
            if (element.Name != "fileopenfunc")
            {
                SetLastError(289); //Not exist fileopenfunc.
                return false;
            }

            string key = element.GetAttribute("keyname");
            if (key.Equals(""))
            {
                SetLastError(290);  //Can not get keyname.
                return false;
            }

            // A new function object is made on each Parse call. The handlers below write to this
            // field, so they only work while Parse is running.
            fileOpenFunc = new FileOpenFunctionImpl(app);
            
            bool ret = app.AddFunction(key, fileOpenFunc);
            if (!ret)
            {
                SetLastError(392);    //Duplicate function key.
                return ret;
            }
            util = new ParserUtil(app);

            ret = base.Parse(element);
            if (ret)
            {
                // Runs only when every child parsed. If it fails, the function's own error code
                // replaces lastError.
                ret = fileOpenFunc.CheckSetLogic();
                if (!ret)
                {
                    lastError = fileOpenFunc.LastError;
                }
            }

            return ret;
        }

        protected virtual bool ParseLoadLogic(XmlElement element)
        {
            string key = element.GetAttribute("keyname");
            if (key.Equals(""))
            {
                SetLastError(290);  //Can not get keyname.
                return false;
            }

            object logic = util.LoadLogic(element);
            if (logic == null)
            {
                lastError = util.LastError;
                return false;
            }

            if (!fileOpenFunc.AddLogic(key, logic))
            {
                lastError = fileOpenFunc.LastError;
                return false;
            }

            return true;
        }

        protected virtual bool ParseResource(XmlElement element)
        {
            // With xmlRootPath X and file="open.xml" this loads X\open.xml. A missing attribute
            // gives "" and so a path ending in a backslash.
            string resourcePathName = xmlRootPath + "\\" + element.GetAttribute("file");

            XmlDocument xml = new XmlDocument();
            // A null resolver keeps the loader from fetching external DTDs or entities.
            xml.XmlResolver = null;
            try
            {
                xml.Load(resourcePathName);
            }
            catch
            {
                // Any load failure, whether the file is missing or the XML is malformed, maps to
                // the same code.
                SetLastError(288);    //Not found in resources.xml.
                return false;
            }

            if (xml.DocumentElement.Name != "fileopenfunctionres")
            {
                SetLastError(289);    //Not exist fileopenfunc.
                return false;
            }

            return base.Parse(xml.DocumentElement);
        }

        protected virtual bool ParseDialogTitle(XmlElement element)
        {
            string text = element.GetAttribute("text");
            if (text.Equals(""))
            {
                SetLastError(290);  //Can not get keyname.
                return false;
            }

            bool ret = fileOpenFunc.SetDialogTitle(text);
            if (!ret)
            {
                lastError = fileOpenFunc.LastError;
                return false;
            }

            return ret;
        }

        private int GetLastError(int errorCode)
        {
            int rootFacility = 7;

            // Example: 289 becomes 0x121 + 0x28000000 + 0x70000 = 0x28070121.
            return (errorCode + 0x28000000 + (rootFacility << 16));
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
