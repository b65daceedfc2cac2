/*
 * Builds a FavoriteDataPasteFunctionImpl from a config element. The dataman attribute names a
 * document property holding the shared WaveFavoriteDataManagerImpl. funcdata children, whose
 * handler is registered in parseElementTable, add key/text pairs to the built function.
 * SetDocument must come before Parse. After the base parse, the function's CheckSetLogic decides
 * success, and on failure its LastError replaces the parser's.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using MEXE02CommonLib;

namespace WaveLib
{
    public class FavoriteDataPasteFunctionParserImpl : Parser2Impl, IDocumentSetter
    {

        protected IDocument doc;

        public FavoriteDataPasteFunctionParserImpl()
        {
            // The handler is registered at construction. ParseFunctionData uses synthesisObject,
            // so it only works once Parse has created the function.
            this.parseElementTable.Add((object)"funcdata", (object)new ParseElement(ParseFunctionData));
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
                this.SetLastError(290);
                return false;
            }
            var property = (WaveFavoriteDataManagerImpl)this.doc.GetProperty(str);
            synthesisObject = new FavoriteDataPasteFunctionImpl(property);
            this.util = new ParserUtil(doc);
            // The function is created before base.Parse, so funcdata children handled during that
            // parse have a target.
            var flag = base.Parse(element);
            if (flag)
            {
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

        /// <summary>
        /// Adds one funcdata key/text pair to the paste function. Failures set a local error code
        /// and return false instead of throwing.
        /// </summary>
        protected virtual bool ParseFunctionData(XmlElement element)
        {
            try
            {
                var key = element.GetAttribute("key");
                var value = element.GetAttribute("text");
                // Both attributes must be non-empty; otherwise the code is 290 + 268435456 +
                // 12517376 = 280953122.
                if (key.Equals("") || value.Equals(""))
                {
                    this.SetLastError(290);
                    return false;
                }
                // SetFunctionData refuses a repeated key, so the first funcdata for a key is kept
                // and the parse fails with 302.
                if (!((FavoriteDataPasteFunctionImpl)synthesisObject).SetFunctionData(key, value))
                {
                    this.SetLastError(302);
                    return false;
                }
                return true;
            }
            catch
            {
                // Any exception, such as one from a null or wrongly typed synthesisObject, becomes
                // code 864 instead of propagating.
                this.SetLastError(864);
                return false;
            }
        }

        private int GetLastError(int errorCode)
        {
            return errorCode + 268435456 + 12517376;
        }

        private void SetLastError(int errorCode)
        {
            this.lastError = this.GetLastError(errorCode);
        }
    }
}
