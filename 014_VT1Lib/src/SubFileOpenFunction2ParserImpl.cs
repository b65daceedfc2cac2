/*
 * Builds a sub file-open function from a "subfileopenfunc" XML element and registers it with the
 * document under its keyname. SetDocument must run before Parse, because Parse passes doc to the
 * new function, to AddFunction and to the ParserUtil.
 */
using System;
using MEXE02CommonLib;
using System.Xml;

namespace VT1Lib
{
    public class SubFileOpenFunction2ParserImpl : Parser2Impl, IDocumentSetter
    {
        protected IDocument doc;

        public SubFileOpenFunction2ParserImpl()
        {
        }

        public void SetDocument(IDocument doc)
        {
            this.doc = doc;
            xmlRootPath = doc.XmlRootPath;
        }

        public override bool Parse(XmlElement element)
        {
            // A non-matching element name returns false with lastError left at 0. A missing
            // keyname gives local code 290.
            lastError = 0;

            if (element.Name != "subfileopenfunc")
            {
                return false;
            }

            String keyname = element.GetAttribute("keyname");
            if (keyname.Equals(""))
            {
                this.SetLastError(290);
                return false;
            }

            synthesisObject = new SubFileOpenFunction2Impl(doc);
            // The function is registered before base.Parse reads the element. If that parse or
            // CheckSetLogic fails later, false is returned with the function already added to doc.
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
                    lastError = ((ILastError)(IFunction)synthesisObject).LastError;
                }
            }

            return b;
        }

        private int GetLastError(int errorCode)
        {
            return errorCode + 402653184 + 35979264;
        }

        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }
    }
}
