/*
 * Parses a "fileopenfunc" element into a FileOpenWithFilenameFunction2Impl and registers it with
 * the application under the element's keyname. SetApplication must come first. Parse then creates
 * the function and a ParserUtil before base.Parse runs the resource, loadlogic, dialogtitle and
 * filterindex handlers. Finally it asks the function to validate its logic through CheckSetLogic.
 * Each failure leaves its code in lastError and returns false.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace FileLib
{
    public class FileOpenWithFilenameFunction2ParserImpl : ParserImpl, IApplicationSetter
    {
        protected IApplication app;
        /// <summary>
        /// Typed as the base class, so the handlers only use FileOpenFunction2Impl members. The
        /// instance created in Parse is the filename variant.
        /// </summary>
        protected FileOpenFunction2Impl fileOpenFunc;

        public FileOpenWithFilenameFunction2ParserImpl()
        {
            parseElementTable.Add("resource", new ParseElement(ParseResource));
            parseElementTable.Add("loadlogic", new ParseElement(ParseLoadLogic));
            parseElementTable.Add("dialogtitle", new ParseElement(ParseDialogTitle));
            // filterindex is handled in addition to resource, loadlogic and dialogtitle.
            parseElementTable.Add("filterindex", new ParseElement(ParseFilterIndex));
        }

        public void SetApplication(IApplication appMan)
        {
            app = appMan;
            // Must run before Parse, since Parse uses app and ParseResource builds paths from
            // xmlRootPath.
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

            // The root element name checked above is "fileopenfunc"; only the class created here
            // decides which open function the key gets.
            fileOpenFunc = new FileOpenWithFilenameFunction2Impl(app);

            // The key is claimed before the children are parsed. A taken key fails with 392 and
            // nothing else is read.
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
                // Runs only after every child succeeded; on failure the function's own code is
                // adopted.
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

            // ParserUtil builds the logic object from the element; a null result carries
            // ParserUtil's error code.
            object logic = util.LoadLogic(element);
            if (logic == null)
            {
                lastError = util.LastError;
                return false;
            }

            // AddLogic applies its own rules on duplicate keys and object types, and its error
            // code is adopted unchanged.
            if (!fileOpenFunc.AddLogic(key, logic))
            {
                lastError = fileOpenFunc.LastError;
                return false;
            }

            return true;
        }

        protected virtual bool ParseResource(XmlElement element)
        {
            // Resource files must have "fileopenfunctionres" as their root. They are parsed with
            // the same handler table, so they may hold loadlogic, dialogtitle or filterindex
            // entries.
            string resourcePathName = xmlRootPath + "\\" + element.GetAttribute("file");

            XmlDocument xml = new XmlDocument();
            xml.XmlResolver = null;
            try
            {
                xml.Load(resourcePathName);
            }
            catch
            {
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

        protected virtual bool ParseFilterIndex(XmlElement element)
        {
            string indexName = element.GetAttribute("indexname");
            if (indexName.Equals(""))
            {
                SetLastError(290);  //Can not get keyname.
                return false;
            }

            // Only the name is passed on here; which filter it selects is up to the function.
            bool ret = fileOpenFunc.SetFilterIndex(indexName);
            if (!ret)
            {
                lastError = fileOpenFunc.LastError;
                return false;
            }

            return ret;
        }

        private int GetLastError(int errorCode)
        {
            int rootFacility = 24;

            // Facility 24; for example, 290 gives 0x122 + 0x28000000 + 0x180000 = 0x28180122.
            return (errorCode + 0x28000000 + (rootFacility << 16));
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
