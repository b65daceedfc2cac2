/*
 * Builds a FavoriteDataRenameFunctionImpl from a config element whose dataman attribute names a
 * document property holding the shared WaveFavoriteDataManagerImpl. SetDocument must come before
 * Parse, which reads doc. After a successful base parse, the function's CheckSetLogic decides the
 * result. On failure, the function's LastError is copied here.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using MEXE02CommonLib;

namespace WaveLib
{
    public class FavoriteDataRenameFunctionParserImpl : Parser2Impl, IDocumentSetter
    {



        protected IDocument doc;

        public FavoriteDataRenameFunctionParserImpl()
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
            if (str.Equals(""))
            {
                // An empty or missing dataman gives 290 + 268435456 + 11927552 = 280363298.
                this.SetLastError(290);
                return false;
            }
            var property = (WaveFavoriteDataManagerImpl)this.doc.GetProperty(str);
            synthesisObject = new FavoriteDataRenameFunctionImpl(property);
            this.util = new ParserUtil(doc);
            var flag = base.Parse(element);
            if (flag)
            {
                // Skipped when the base parse fails, which leaves the lastError the base produced.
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
            return errorCode + 268435456 + 11927552;
        }

        private void SetLastError(int errorCode)
        {
            this.lastError = this.GetLastError(errorCode);
        }
    }
}
