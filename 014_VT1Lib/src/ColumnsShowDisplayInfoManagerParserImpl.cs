/*
 * Builds a ColumnsShowDisplayInfoManagerImpl from an XML element and stores it in the document
 * under the element's keyname attribute. SetDocument must be called before Parse, and the toolbar,
 * columns-show and client menu managers must already be document properties. Each
 * toolbarbuttoninfo element that the base parser dispatches adds one funckey/coltype pair to the
 * manager built here.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib {
    public class ColumnsShowDisplayInfoManagerParserImpl : Parser2Impl, IDocumentSetter {

        protected IDocument doc;

        public ColumnsShowDisplayInfoManagerParserImpl() {
            // Maps the toolbarbuttoninfo element name to its handler for the base parser's
            // dispatch.
            parseElementTable.Add("toolbarbuttoninfo", new ParseElement(ParseToolBarButtonInfo));
        }

        public virtual void SetDocument(IDocument doc) {
            this.doc = doc;
            xmlRootPath = doc.XmlRootPath;
        }

        public override object GetParseSynsesisObject() {
            return synthesisObject;
        }

        public override bool Parse(XmlElement element) {
            lastError = 0;
            ToolBarButtonManager toolBarButtonMan = doc.GetProperty("ToolBarButtonManager") as ToolBarButtonManager;
            ColumnsShowManagerImpl colShowMan = doc.GetProperty("ColumnsShowManager") as ColumnsShowManagerImpl;
            MenuManager menuMan = doc.GetProperty("ClientMenuManager") as MenuManager;
            // The "as" casts give null when a property is missing or has the wrong type, so any
            // absent manager ends parsing with error 393.
            if(toolBarButtonMan == null || colShowMan == null || menuMan == null) {
                SetLastError(393);
                return false;
            }
            String keyName = element.GetAttribute("keyname");
            if(keyName.Equals("")) {
                SetLastError(290);
                return false;
            }
            // The manager is created and registered before base.Parse runs, because
            // ParseToolBarButtonInfo casts synthesisObject to add its pairs.
            synthesisObject = new ColumnsShowDisplayInfoManagerImpl(toolBarButtonMan, colShowMan, menuMan);
            doc.SetProperty(keyName, synthesisObject);
            util = new ParserUtil(doc);
            return base.Parse(element);
        }

        protected virtual bool ParseToolBarButtonInfo(XmlElement element) {
            string funckey = element.GetAttribute("funckey");
            int coltype;
            // Both attributes are required, and coltype must parse as an int. For example,
            // coltype="x" or an empty funckey gives error 290.
            if(funckey.Equals("") || !Int32.TryParse(element.GetAttribute("coltype"), out coltype)) {
                SetLastError(290);
                return false;
            }
            // A repeated key or column type is refused by AddToolBarInfo, and that manager's error
            // is passed on.
            if(!((ColumnsShowDisplayInfoManagerImpl)synthesisObject).AddToolBarInfo(funckey, coltype)) {
                lastError = ((ILastError)synthesisObject).LastError;
                return false;
            }
            return true;
        }
        private int GetLastError(int errorCode) {
            return  errorCode + 402653184 + 63045632;
        }
        private void SetLastError(int errorCode) {
            lastError = GetLastError(errorCode);
        }
    }
}
