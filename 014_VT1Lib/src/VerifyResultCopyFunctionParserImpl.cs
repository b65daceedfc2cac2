/*
 * Parses an element into a VerifyResultCopyFunction bound to a document and to the function named
 * by linkfuncname, and registers it in that document under keyname. SetDocument must be called
 * before Parse. Parse uses doc for the new function, the registry lookup and the ParserUtil, and
 * SetDocument also supplies xmlRootPath.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
    public class VerifyResultCopyFunctionParserImpl : Parser2Impl, IDocumentSetter
    {
        protected IDocument doc;
        public VerifyResultCopyFunctionParserImpl()
            : base()
        {
        }
        public void SetDocument(IDocument doc)
        {
            this.doc = doc;
            xmlRootPath = doc.XmlRootPath;
        }
        public override bool Parse(XmlElement element)
        {
            lastError = 0;
            string keyName = element.GetAttribute("keyname");
            string linkFuncName = element.GetAttribute("linkfuncname");
            if (keyName.Equals("") || linkFuncName.Equals(""))
            {
                SetLastError((int)VT1Errno.FILE_EDIT_FILE_ATTRIBUTE);
                return false;
            }
            synthesisObject = new VerifyResultCopyFunction(doc, linkFuncName);
            // An existing function under keyName is kept. The new object then exists only as the
            // synthesis object that GetParseSynsesisObject returns.
            if (doc.GetFunction(keyName) == null)
            {
                doc.AddFunction(keyName, (IFunction)synthesisObject);
            }


            util = new ParserUtil(doc);

            //親Parserを呼ぶ
            return base.Parse(element);
        }

        public override object GetParseSynsesisObject()
        {
            return synthesisObject;
        }
        private int GetLastError(int errorCode) { return errorCode + 0x18000000 + (int)VTLibCategory.VERIFY_RESULT_COPY_FUNCTION_PARSER_IMPL; }
        private void SetLastError(int errorCode) { lastError = GetLastError(errorCode); } 
    }
}
