/*
 * Parses a "filesaveasfunc" element into a FileSaveAsFunctionImpl for one document and registers
 * it in that document under the element's keyname. SetDocument must be called first: the
 * function's constructor reads the document's FileManager, and resource paths start from the
 * document's XmlRootPath. Parse creates the function and a ParserUtil bound to the document.
 * base.Parse then runs the resource, loadlogic, dialogtitle and filterindex handlers. Unlike the
 * open parsers, it makes no CheckSetLogic call after the children.
 */
using System;
using MEXE02CommonLib;
using System.Xml;

namespace FileLib
{
    public class FileSaveAsFunctionParserImpl : ParserImpl, IDocumentSetter
    {
        protected IDocument doc;
        protected FileSaveAsFunctionImpl fileSaveAsFunc;

        public FileSaveAsFunctionParserImpl() : base()
        {
            parseElementTable.Add("resource", new ParseElement(ParseResource));
            parseElementTable.Add("loadlogic", new ParseElement(ParseLoadLogic));
            parseElementTable.Add("dialogtitle", new ParseElement(ParseDialogTitle));
            parseElementTable.Add("filterindex", new ParseElement(ParseFilterIndex));
        }

        public void SetDocument(IDocument doc)
        {
            this.doc = doc;
            // Must run before Parse, because both the document and xmlRootPath are read there and
            // in ParseResource.
            xmlRootPath = doc.XmlRootPath;
        }

        public override bool Parse(XmlElement element)
        {
            if (element.Name != "filesaveasfunc")
            {
                SetLastError(289); //Not exist filesaveasfunc.
                return false;
            }

            string key = element.GetAttribute("keyname");
            if (key.Equals(""))
            {
                SetLastError(290);  //Can not get keyname.
                return false;
            }

            // A new function is made on each Parse call. It reads the document's FileManager right
            // away, so the document must already have one.
            fileSaveAsFunc = new FileSaveAsFunctionImpl(doc);
            
            // The key is claimed in the document before the children are parsed. A taken key fails
            // with 392 and nothing else is read.
            bool ret = doc.AddFunction(key, fileSaveAsFunc);
            if (!ret)
            {
                SetLastError(392);    //Duplicate function key.
                return ret;
            }

            util = new ParserUtil(doc);
            // The result of base.Parse is returned as is.
            ret = base.Parse(element);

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

            // ParserUtil builds the logic object from the element. AddLogic then rejects it unless
            // it is an IFileLogic under an unused key.
            object logic = util.LoadLogic(element);
            if (logic == null)
            {
                lastError = util.LastError;
                return false;
            }

            if (!fileSaveAsFunc.AddLogic(key, logic))
            {
                lastError = fileSaveAsFunc.LastError;
                return false;
            }

            return true;
        }

        protected virtual bool ParseResource(XmlElement element)
        {
            // A root of X with file="save.xml" gives X\save.xml. Any load failure maps to 288.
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

            // The resource root is parsed with the same handler table, so it may hold loadlogic,
            // dialogtitle or filterindex entries.
            if (xml.DocumentElement.Name != "filesaveasfunctionres")
            {
                SetLastError(289);    //Not exist filesaveasfunc.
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

            // SetDialogTitle as shown always returns true, so this handler only fails on an empty
            // text attribute.
            bool ret = fileSaveAsFunc.SetDialogTitle(text);
            if (!ret)
            {
                lastError = fileSaveAsFunc.LastError;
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

            // Only stores the key; the dialog turns it into a 1-based filter position when shown.
            bool ret = fileSaveAsFunc.SetFilterIndex(indexName);
            if (!ret)
            {
                lastError = fileSaveAsFunc.LastError;
                return false;
            }

            return ret;
        }

        private int GetLastError(int errorCode)
        {
            int rootFacility = 9;

            // Facility 9; for example, 289 gives 0x121 + 0x28000000 + 0x90000 = 0x28090121.
            return (errorCode + 0x28000000 + (rootFacility << 16));
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
