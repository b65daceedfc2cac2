/*
 * Builds a FavoriteDataCutFunctionImpl from a config element whose dataman attribute names a
 * document property holding the shared WaveFavoriteDataManagerImpl. SetDocument must come before
 * Parse. After a successful base parse, CheckSetLogic on the built function decides the outcome. A
 * failed check copies the function's LastError into this parser.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using MEXE02CommonLib;

namespace WaveLib
{
    public class FavoriteDataCutFunctionParserImpl : Parser2Impl, IDocumentSetter
    {



        protected IDocument doc;

        public FavoriteDataCutFunctionParserImpl()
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
                // An empty or missing dataman gives 290 + 268435456 + 12648448 = 281084194.
                this.SetLastError(290);
                return false;
            }
            var property = (WaveFavoriteDataManagerImpl)this.doc.GetProperty(str);
            this.synthesisObject = new FavoriteDataCutFunctionImpl(property);
            this.util = new ParserUtil(this.doc);
            var flag = base.Parse(element);
            if (flag)
            {
                // This check is skipped when the base parse failed, leaving the lastError the base
                // produced.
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
            return errorCode + 268435456 + 12648448;
        }

        private void SetLastError(int errorCode)
        {
            this.lastError = this.GetLastError(errorCode);
        }
    }
}
