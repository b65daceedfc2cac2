/*
 * Turns one function element into a MonitorInformationExportFunctionImpl registered in the
 * document. Parse checks the keyname and dataman attributes, creates and registers the function,
 * then lets the base parser walk the children. The constructor maps dialog elements to
 * ParseDialog, which loads the view named by the element's first child and passes it to the
 * function's AddLogic. CheckSetLogic then confirms that the required logics are present.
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
            // Puts the dialog handler into the base class's element table.
            parseElementTable.Add("dialog", new ParseElement(ParseDialog));
        }

        /// <summary>
        /// Call before Parse, which needs doc for the function, the registration and ParserUtil.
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

            // A missing or empty attribute gives 290, i.e. 0x58000000 + 0x140000 + 0x122 =
            // 0x58140122.
            if ((keyname.Equals("")) || dataman.Equals(""))
            {
                SetLastError(290/*NO_ATTRIBUTE*/);
                return false;
            }
            synthesisObject = new MonitorInformationExportFunctionImpl(doc,dataman);

            // The function is registered before the children are parsed, so it stays in the
            // document even if a later step fails.
            if (!doc.AddFunction(keyname, (IFunction)synthesisObject))
            {
                lastError = doc.LastError;
                return false;
            }

            // Created before base.Parse, because ParseDialog loads views through util.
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
        /// Only the first child is examined. It must be a view element with a nonempty keyname; a
        /// comment or text node placed first fails with 290.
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

            // The keyname becomes the AddLogic key and therefore decides where the loaded object
            // is stored.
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
