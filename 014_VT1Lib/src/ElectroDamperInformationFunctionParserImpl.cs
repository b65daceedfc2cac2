/*
 * Parses a "dialogfunc" element into an ElectroDamperInformationFunctionImpl and registers it with
 * the document under the element's keyname. SetDocument must be called first. The constructor
 * binds the "dialog" and "dialogtitle" child tags to handlers: the first loads a view from a
 * leading "view" child and attaches it as the function's dialog manager, and the second sets the
 * export dialog title. After the children are parsed, CheckSetLogic confirms that a dialog manager
 * was attached.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
    public class ElectroDamperInformationFunctionParserImpl : Parser2Impl, IDocumentSetter
    {
        protected IDocument doc;

        public ElectroDamperInformationFunctionParserImpl()
        {
            this.parseElementTable.Add("dialog", new ParseElement(this.ParseDialog));
            this.parseElementTable.Add("dialogtitle", new ParseElement(this.ParseDialogTitle));
        }

        #region IDocumentSetter メンバ

        public void SetDocument(IDocument doc)
        {
            this.doc = doc;
            xmlRootPath = doc.XmlRootPath;
        }

        #endregion

        public override bool Parse(XmlElement element)
        {
            lastError = 0;

            // Any other root tag gives 289 with this parser's offset, which is 0x1A990121.
            if (element.Name != "dialogfunc")
            {
                this.SetLastError(289);
                return false;
            }
            string keyname = element.GetAttribute("keyname");
            synthesisObject = new ElectroDamperInformationFunctionImpl();
            // AddFunction is called before the children are parsed, so it happens even when a
            // later step fails.
            doc.AddFunction(keyname, (IFunction)synthesisObject);
            util = new ParserUtil(doc);
            bool ret = base.Parse(element);
            if (ret)
            {
                // Runs only after the children parse successfully. It fails when no dialog child
                // supplied a manager, and the function's own error code is copied.
                ret = ((IAddLogic)(IFunction)synthesisObject).CheckSetLogic();
                if (!ret) lastError = ((ILastError)(IFunction)synthesisObject).LastError;
            }
            return ret;
        }

        public override object GetParseSynsesisObject()
        {
            return synthesisObject;
        }

        /// <summary>
        /// Parser for "dialog" tag
        /// </summary>
        /// <param name="element">XmlElement of "dialog" tag</param>
        /// <returns>true:Success false:Failure</returns>
        protected virtual bool ParseDialog(XmlElement element)
        {
            // The view must be the dialog's first child node, so a leading comment node also fails
            // this check with 290.
            if (element.FirstChild.Name != "view")
            {
                SetLastError(290);
                return false;
            }
            XmlElement viewElement = (XmlElement)element.FirstChild;
            string dataManKeyname = viewElement.GetAttribute("keyname");
            if (dataManKeyname.Equals(""))
            {
                SetLastError(290);
                return false;
            }
            object view = util.LoadView(viewElement);
            if (view == null)
            {
                lastError = util.LastError;
                return false;
            }
            // AddLogic accepts only an ElectroDamperInformationDialogManagerImpl; any other loaded
            // view returns false, with the error code kept on the function.
            return ((IAddLogic)(IFunction)synthesisObject).AddLogic(dataManKeyname, view);
        }

        /// <summary>
        /// Parser for "dialogtitle" tag<BR/>
        /// This tag sets the title of favorite export dialog.
        /// </summary>
        /// <param name="element">Element of "dialogtitle" tag</param>
        /// <returns>true:Success false:Failure</returns>
        protected virtual bool ParseDialogTitle(XmlElement element)
        {
            string text = element.GetAttribute("text");
            if (text.Equals(""))
            {
                SetLastError(290);
                return false;
            }
            bool ret = ((ElectroDamperInformationFunctionImpl)synthesisObject).SetDialogTitle(text);
            if (!ret)
            {
                lastError = ((ILastError)(IFunction)synthesisObject).LastError;
                return false;
            }
            return ret;
        }


        /// <summary>
        ///  Get DLL code from common error code.
        /// </summary>
        /// <param name="errorCode">common error code</param>
        /// <returns>DLL's error code</returns>
        private int GetLastError(int errorCode)
        {
            // 290 becomes 290 + 0x1A990000 = 0x1A990122.
            return errorCode + 0x18000000 + 0x2990000;
        }

        /// <summary>
        /// Set last error to member variable .
        /// </summary>
        /// <param name="errorCode">error code of this DLL</param>
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
