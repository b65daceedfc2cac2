/*
 * Parses a partsviewlocationmanager element into a new PartsViewLocationManager and stores it as a
 * document property under its keyname. SetDocument must be called before Parse, because Parse
 * writes into that document. The created manager also stays available through
 * GetParseSynsesisObject.
 */
using System.Xml;

namespace MEXE02CommonLib
{
    /// <summary>
    /// &lt;partsviewlocationmanager keyname="..." uniformx="true|false"/&gt; のパーサ。
    /// The view-manager parsers find the manager under this keyname through their "locman"
    /// attribute (ParserUtilEx.GetViewObj); nothing else creates one.
    /// </summary>
    public class PartsViewLocationManagerParserImpl : ParserImpl, IDocumentSetter
    {
        protected IDocument doc = null;
        protected PartsViewLocationManager locMan = null;

        public void SetDocument(IDocument doc)
        {
            this.doc = doc;
            xmlRootPath = doc.XmlRootPath;
        }

        public override bool Parse(XmlElement element)
        {
            lastError = 0;
            if (element.Name != "partsviewlocationmanager")
            {
                SetLastError(289);
                return false;
            }
            string keyName = element.GetAttribute("keyname");
            if (keyName.Equals(""))
            {
                SetLastError(290);
                return false;
            }
            bool uniformX = false;
            string strUniformX = element.GetAttribute("uniformx");
            // A missing uniformx keeps the default false. A present value must parse as a bool
            // ("true" or "false", any case), otherwise the element is rejected with the same code
            // as a missing keyname.
            if (!strUniformX.Equals("") && !bool.TryParse(strUniformX, out uniformX))
            {
                SetLastError(290);
                return false;
            }
            locMan = new PartsViewLocationManager(uniformX);
            if (!doc.SetProperty(keyName, locMan))
            {
                lastError = doc.LastError;
                return false;
            }
            return true;
        }

        public override object GetParseSynsesisObject()
        {
            return locMan;
        }

        private int GetLastError(int errorCode)
        {
            // Moves a local code into this parser's range, e.g. 290 becomes 0xE90122.
            return errorCode + 0xE90000;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
