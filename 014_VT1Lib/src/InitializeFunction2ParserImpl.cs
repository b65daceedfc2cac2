/*
 * Parses an initializefunc element into an InitializeFunction2Impl, which is registered with the
 * document under its keyname. SetDocument must be called first, because Parse uses doc to create,
 * register and supply the function. The constructor's handlers cover a rangeinfo element, parsed
 * recursively, and its range children. Each range child maps a range number to a list of NV edit
 * keys on the function. After parsing, CheckSetLogic confirms that the required logic objects were
 * supplied.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
    public class InitializeFunction2ParserImpl : Parser2Impl, IDocumentSetter
    {
        protected IDocument doc;

        public InitializeFunction2ParserImpl()
        {
            parseElementTable.Add("rangeinfo", new ParseElement(ParseRangeInfo));
            parseElementTable.Add("range", new ParseElement(ParseRangeInfoParts));
        }

        public void SetDocument(IDocument doc)
        {
            this.doc = doc;
            // The XML root path is taken from the same document.
            xmlRootPath = doc.XmlRootPath;
        }

        public override bool Parse(XmlElement element)
        {
            lastError = 0;
            // Any other root element name is rejected with 289.
            if (element.Name != "initializefunc")
            {
                SetLastError(289);
                return false;
            }

            string key = element.GetAttribute("keyname");
            if (key.Equals(""))
            {
                SetLastError(290);
                return false;
            }

            synthesisObject = new InitializeFunction2Impl(doc);
            // The function is registered before its content is parsed. A rejected key returns the
            // document's own error code.
            bool ret = doc.AddFunction(key, (IFunction)synthesisObject);
            if (!ret)
            {
                lastError = ((ILastError)doc).LastError;
                return false;
            }


            util = new ParserUtil(doc);

            ret = base.Parse(element);

            if (ret)
            {
                // Runs only after a successful parse; it fails while ConfigLogic or any of the
                // base class's required logics is missing.
                ret = ((IAddLogic)((IFunction)synthesisObject)).CheckSetLogic();
                if (!ret)
                {
                    lastError = ((ILastError)((IFunction)synthesisObject)).LastError;
                }
            }

            return ret;
        }

        public override object GetParseSynsesisObject()
        {
            return synthesisObject;
        }

        protected virtual bool ParseRangeInfo(XmlElement element)
        {
            // rangeinfo has no attributes of its own to read; its range children reach
            // ParseRangeInfoParts.
            return base.Parse(element);
        }

        protected virtual bool ParseRangeInfoParts(XmlElement element)
        {
            // The range number is kept as a string key; an empty one gives 290.
            string no = element.GetAttribute("no");
            if (no.Equals(""))
            {
                SetLastError(290);
                return false;
            }

            // util splits the editmans attribute into NV keys. Any error util reports is copied
            // and stops parsing.
            string[] nvKeyAry = util.MakeSeparatorArryAsString(element, "editmans");
            if (util.LastError != 0)
            {
                lastError = util.LastError;
                return false;
            }

            // InitializeFunction2Impl derives from DataCommunicationFunctionImpl through
            // InitializeFunctionImpl, so this cast holds.
            bool ret = ((DataCommunicationFunctionImpl)synthesisObject).AddEditManTable(no, nvKeyAry);
            if (!ret)
            {
                lastError = ((DataCommunicationFunctionImpl)synthesisObject).LastError;
            }

            return ret;
        }

        private int GetLastError(int errorCode)
        {
            // Worked value: 290 + 402653184 + 21626880 = 424280354.
            return errorCode + 402653184 + 21626880;
        }
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }

}
