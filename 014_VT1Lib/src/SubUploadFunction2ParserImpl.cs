/*
 * Builds a SubUploadFunction2Impl from a "subuploadfunc" element, registers it with the document
 * under its keyname, and lets the base parser handle the element. It then requires CheckSetLogic,
 * which needs the port, login, upload, serial and version-check logics all set.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
    public class SubUploadFunction2ParserImpl : UploadFunctionBaseParserImpl
    {
        public SubUploadFunction2ParserImpl()
        {
        }

        public override bool Parse(XmlElement element)
        {
            // A wrong element name returns false with lastError still 0. An empty keyname gives
            // local code 290.
            lastError = 0;
            if (element.Name != "subuploadfunc")
            {
                return false;
            }

            String keyname = element.GetAttribute("keyname");
            if (keyname.Equals(""))
            {
                this.SetLastError(290);
                return false;
            }

            synthesisObject = new SubUploadFunction2Impl(doc);
            bool b = doc.AddFunction(keyname, (IFunction)synthesisObject);
            if (!b)
            {
                lastError = ((ILastError)doc).LastError;
                return false;
            }
            util = new ParserUtil(doc);

            b = base.Parse(element);
            if (b)
            {
                b = ((IAddLogic)(IFunction)synthesisObject).CheckSetLogic();
                if (!b)
                {
                    // On CheckSetLogic failure the function stays registered in doc, and its own
                    // error code is passed up.
                    lastError = ((ILastError)(IFunction)synthesisObject).LastError;
                }
            }

            return b;
        }

        private int GetLastError(int errorCode)
        {
            return errorCode + 402653184 + 30539776;
        }

        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }
    }
}
