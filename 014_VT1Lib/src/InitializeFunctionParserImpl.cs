/*
 * Parses an initializefunc element into an InitializeFunctionImpl and registers it with the
 * document under its keyname. SetDocument has to come before Parse, which relies on doc for
 * creation, registration and the ParserUtil. A rangeinfo element is parsed recursively, and each
 * range child adds one range number with its NV edit keys to the function. After a successful
 * parse, CheckSetLogic confirms that the drive, serial, NV and shutdown NV logics were all
 * supplied.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
    public class InitializeFunctionParserImpl : Parser2Impl, IDocumentSetter
    {
        protected IDocument doc;

        public InitializeFunctionParserImpl() 
        {
            parseElementTable.Add("rangeinfo", new ParseElement(ParseRangeInfo));
            parseElementTable.Add("range", new ParseElement(ParseRangeInfoParts));
        }

        public void SetDocument(IDocument doc)
        {
            this.doc = doc;
            // The XML root path comes from the same document.
            xmlRootPath = doc.XmlRootPath;
        }

        public override bool Parse(XmlElement element)
        {
            lastError = 0;
            if (element.Name != "initializefunc")
            {
                // Rejects any root element other than initializefunc with 289.
                SetLastError(289);
                return false;
            }

            string key = element.GetAttribute("keyname");
            if (key.Equals(""))
            {
                SetLastError(290);
                return false;
            }

            synthesisObject = new InitializeFunctionImpl(doc);
            // Registration happens before the content is parsed. A rejected key returns the
            // document's error code.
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
                // Runs only after a successful parse. A missing logic object turns into the
                // function's own error code.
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
            // rangeinfo carries no data of its own; its range children are dispatched to
            // ParseRangeInfoParts.
            return base.Parse(element);
        }

        protected virtual bool ParseRangeInfoParts(XmlElement element)
        {
            // The range number stays a string key; an empty one gives 290.
            string no = element.GetAttribute("no");
            if (no.Equals(""))
            {
                SetLastError(290);
                return false;
            }

            // util splits the editmans attribute into NV keys. Any error it reports is copied and
            // stops parsing.
            string[] nvKeyAry = util.MakeSeparatorArryAsString(element, "editmans");
            if (util.LastError != 0)
            {
                lastError = util.LastError;
                return false;
            }

            // The function's edit table maps this range number to the keys; any error it reports
            // is copied below.
            bool ret = ((DataCommunicationFunctionImpl)synthesisObject).AddEditManTable(no, nvKeyAry);
            if (!ret)
            {
                lastError = ((DataCommunicationFunctionImpl)synthesisObject).LastError;
            }

            return ret;
        }

        private int GetLastError(int errorCode)
        {
            // Worked value: 290 + 402653184 + 12058624 = 414712098.
            return errorCode + 402653184 + 12058624;
        }
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
