/*
 * Document-level counterpart of the application parser: it registers an
 * ExternalFileOpenFunctionImpl in the document under the element's keyname and sets its file from
 * 'extfile' children. The element's own name is not checked. The function is registered before the
 * children are parsed, so it stays registered if a child fails. SetDocument must come first, since
 * it sets the xmlRootPath passed to the function.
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
    /// ＊このクラスはdocumentにfunctionを積む場合(MDIChildまたはClientWindowからlocateFileが行われている)
    /// document
    /// </summary>

    public class ExternalFileOpenFunctionDocParserImpl : Parser2Impl , IDocumentSetter
    {
        protected IDocument doc;

        public ExternalFileOpenFunctionDocParserImpl()
        {
            parseElementTable.Add( "extfile",
                new ParseElement(ParseFilePath));
        }

        /// <summary>
        /// IDocumentSetter関連
        /// </summary>
        /// <param name="doc"></param>
        public void SetDocument(IDocument doc)
        {
            this.doc = doc;
            this.xmlRootPath = doc.XmlRootPath;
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

            synthesisObject = new ExternalFileOpenFunctionImpl(xmlRootPath);

            if (!doc.AddFunction(keyName, (IFunction)synthesisObject))
            {
                // A refused registration, for example a keyname already used in this document,
                // reports the document's error code.
                lastError = ((ILastError)doc).LastError;
                return false;
            }
            this.util = new ParserUtil((IDocument)doc);
            return base.Parse(element);
        }

        protected virtual bool ParseFilePath(XmlElement element)
        {
            string filePath = element.GetAttribute("filepath");
            // GetAttribute yields an empty string when filepath is absent, so absent and empty
            // fail alike. The last valid extfile child decides the path.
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
                + 0x00520000;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }

    }
}
