/*
 * Builds a FavoriteDataAfterRenameDataFunctionImpl from a config element whose dataman attribute
 * names a document property holding a WaveFavoriteDataManagerImpl. SetDocument must come before
 * Parse, which reads doc. After the base parse succeeds, the built function's CheckSetLogic
 * decides the result. On failure, its LastError replaces the parser's, so callers see the
 * function's own code.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using MEXE02CommonLib;

namespace WaveLib
{
    public class FavoriteDataAfterRenameDataFunctionParserImpl : Parser2Impl, IDocumentSetter
    {



        protected IDocument doc;

        public FavoriteDataAfterRenameDataFunctionParserImpl()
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
                // An empty or missing dataman gives 290 + 268435456 + 12386304 = 280822050.
                this.SetLastError(290);
                return false;
            }
            // The cast throws if the document property holds another type.
            var property = (WaveFavoriteDataManagerImpl)this.doc.GetProperty(str);
            synthesisObject = new FavoriteDataAfterRenameDataFunctionImpl(property);
            this.util = new ParserUtil(doc);
            var flag = base.Parse(element);
            if (flag)
            {
                // These casts assume the function implements IFunction, IAddLogic and ILastError.
                // When the base parse fails, this check is skipped and whatever lastError the base
                // left stands.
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
            return errorCode + 268435456 + 12386304;
        }

        private void SetLastError(int errorCode)
        {
            this.lastError = this.GetLastError(errorCode);
        }
    }
}
