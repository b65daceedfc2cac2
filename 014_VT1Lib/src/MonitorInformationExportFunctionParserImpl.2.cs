/*
 * Turns one function element into a MonitorInformationExportFunctionImpl registered in the
 * document. Parse checks the keyname and dataman attributes, creates the function and adds it to
 * the document, then lets the base parser walk the children. The constructor maps dialog elements
 * to ParseDialog, which loads the view named by the element's first child and hands it to the
 * function's AddLogic. CheckSetLogic finally confirms that the required logics arrived.
 */
using System;
using MEXE02CommonLib;
using System.Xml;

namespace VT1Lib
{
    public class MonitorInformationExportFunctionParserImpl : Parser2Impl, IDocumentSetter
    {
        protected IDocument doc;

        public MonitorInformationExportFunctionParserImpl()
            : base()
        {
            // Registers the handler for dialog child elements in the base class's element table.
            parseElementTable.Add("dialog", new ParseElement(ParseDialog));
        }

        /// <summary>
        /// Must be called before Parse, which uses doc to create the function, register it and
        /// build ParserUtil.
        /// </summary>
        public void SetDocument(IDocument doc)
        {
            this.doc = doc;
            this.xmlRootPath = doc.XmlRootPath;
        }

        public override bool Parse(XmlElement element)
        {
            lastError = 0;

            string keyname = element.GetAttribute("keyname");
            string dataman = element.GetAttribute("dataman");

            // A missing or empty attribute gives 290, stored as 0x58000000 + 0x140000 + 0x122 =
            // 0x58140122.
            if ((keyname.Equals("")) || dataman.Equals(""))
            {
                SetLastError(290/*NO_ATTRIBUTE*/);
                return false;
            }
            synthesisObject = new MonitorInformationExportFunctionImpl(doc,dataman);

            // Registration precedes child parsing, so a later failure leaves the function
            // registered under keyname.
            if (!doc.AddFunction(keyname, (IFunction)synthesisObject))
            {
                lastError = doc.LastError;
                return false;
            }

            // util must exist before base.Parse runs, because ParseDialog loads views through it.
            util = new ParserUtil(doc);
            bool retVal = base.Parse(element);
            if (retVal)
            {
                retVal = ((IAddLogic)((IFunction)synthesisObject)).CheckSetLogic();
                if (!retVal)
                {
                    lastError = ((IFunction)synthesisObject).LastError;
                }
            }
            return retVal;
        }

        public override object GetParseSynsesisObject()
        {
            return synthesisObject;
        }


        /// <summary>
        /// Only the first child counts. It must be a view element with a nonempty keyname; a
        /// leading comment or text node fails the name check with 290.
        /// </summary>
        protected virtual bool ParseDialog(XmlElement element)
        {
            if (element.FirstChild.Name != "view")
            {
                SetLastError(290/*NO_ATTRIBUTE*/);
                return false;
            }

            string keyName = ((XmlElement)element.FirstChild).GetAttribute("keyname");

            if (keyName.Equals(""))
            {
                SetLastError(290/*NO_ATTRIBUTE*/);
                return false;
            }

            object lgc = util.LoadView((XmlElement)element.FirstChild);

            if (lgc == null)
            {
                lastError = util.LastError;
                return false;
            }

            // The view's keyname becomes the AddLogic key, so it decides which table or field the
            // loaded object reaches.
            return ((IAddLogic)((IFunction)synthesisObject)).AddLogic(keyName, lgc);
        }


        private int GetLastError(int errorCode)
        {
            return errorCode + 0x58000000 + 0x140000;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
