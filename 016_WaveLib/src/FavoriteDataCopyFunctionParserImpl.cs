/*
 * Builds a FavoriteDataCopyFunctionImpl from a config element whose dataman attribute names a
 * document property holding the shared WaveFavoriteDataManagerImpl. SetDocument must come before
 * Parse, which reads doc. After a successful base parse, the function's CheckSetLogic decides the
 * result. On failure, the function's LastError is copied into this parser.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using MEXE02CommonLib;

namespace WaveLib
{
    public class FavoriteDataCopyFunctionParserImpl : Parser2Impl, IDocumentSetter
    {



        protected IDocument doc;

        public FavoriteDataCopyFunctionParserImpl()
        {
        }

        public void SetDocument(IDocument doc)
        {
            this.doc = doc;
            this.xmlRootPath = doc.XmlRootPath;
        }

        public override bool Parse(XmlElement element)
        {
            this.lastError = 0;
            var str = element.GetAttribute("dataman");
            // An empty or missing dataman fails with 290 + 268435456 + 11665408 = 280101154.
            if (str.Equals(""))
            {
                this.SetLastError(290);
                return false;
            }
            var property = (WaveFavoriteDataManagerImpl)this.doc.GetProperty(str);
            synthesisObject = new FavoriteDataCopyFunctionImpl(property);
            this.util = new ParserUtil(doc);
            var flag = base.Parse(element);
            if (flag)
            {
                // Runs only when the base parse succeeded, so a base failure keeps the lastError
                // the base left.
                flag = ((IAddLogic)((IFunction)this.synthesisObject)).CheckSetLogic();
                if (!flag)
                {
                    this.lastError = ((ILastError)((IFunction)this.synthesisObject)).LastError;
                }
            }
            return flag;
        }

        public override object GetParseSynsesisObject()
        {
            return synthesisObject;
        }

        private int GetLastError(int errorCode)
        {
            return errorCode + 268435456 + 11665408;
        }

        private void SetLastError(int errorCode)
        {
            this.lastError = this.GetLastError(errorCode);
        }
    }
}
