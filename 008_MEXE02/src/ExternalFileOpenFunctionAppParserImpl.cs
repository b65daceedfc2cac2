/*
 * Parses a function element into an ExternalFileOpenFunctionImpl registered with the application
 * under its keyname. Each 'extfile' child supplies a file path that is resolved against the XML
 * root path. The element's own name is not checked. SetApplication must be called before Parse,
 * because the function is built with the xmlRootPath it sets.
 */
using System;
using System.Windows.Forms;
using System.Xml;

using MEXE02CommonLib;

namespace  MEXE02
{
    /// <summary>
    /// ExternalFileOpenFunctionImpl の補足説明です。
    /// ExternalFileOpenFunctionImpl の解説にはloadedFunctionManager.GetFunction(funcKeyName);を利用
    /// ＊このクラスはapplicationにfunctionを積む場合(DocumentTemplateからlocateFileが行われている)
    /// application
    /// </summary>

    public class ExternalFileOpenFunctionAppParserImpl : Parser2Impl , IApplicationSetter
    {
        protected IApplication app;

        public ExternalFileOpenFunctionAppParserImpl()
        {
            parseElementTable.Add( "extfile",
                new ParseElement(ParseFilePath));
        }

        public void SetApplication(IApplication app)
        {
            this.app = app;
            this.xmlRootPath = app.XmlRootPath;
        }

        public override bool Parse(XmlElement element)
        {
            lastError = 0;
            string keyName = element.GetAttribute("keyname");
            if (keyName.Equals(""))
            {
                SetLastError((int)TMEXE02ClientGUIErrorCode.NOTECKNIZE);
                return false;
            }

            // The function takes xmlRootPath at this point, so file names are joined to the root
            // known when parsing starts.
            synthesisObject = new ExternalFileOpenFunctionImpl(xmlRootPath);

            // Registration happens before the children are parsed, so the function stays
            // registered if an extfile child later fails.
            if (!app.AddFunction(keyName, (IFunction)synthesisObject))
            {
                lastError = ((ILastError)app).LastError;
                return false;
            }
            this.util = new ParserUtil((IApplication)app);
            return base.Parse(element);
        }

        protected virtual bool ParseFilePath(XmlElement element)
        {
            // A missing or empty filepath is refused. With several extfile children SetFileName
            // overwrites, so the last one wins.
            string filePath = element.GetAttribute("filepath");
            if (filePath.Equals(""))
            {
                SetLastError((int)TMEXE02ClientGUIErrorCode.NOTECKNIZE);
                return false;
            }
            ((ExternalFileOpenFunctionImpl)synthesisObject).SetFileName(filePath);

            return true;
        }

        private int GetLastError(int errorCode)
        {
            return errorCode + (int)TMachineFunctionErrorCode.MEXE02ClientGUI
                + 0x00510000;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }

    }
}
