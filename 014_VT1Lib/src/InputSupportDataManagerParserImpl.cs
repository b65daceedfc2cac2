/*
 * Parses a dataman element into an InputSupportDataManager, stores it in the shared IDocument
 * under its keyname, and hands the element to the base parser. An addressmanager child is handled
 * by ParseAddressMananger, which looks up a NetworkAddressManager by name in the same document and
 * attaches it to the manager built by Parse. SetDocument must be called before Parse.
 */
using MEXE02CommonLib;
using System;
using System.Xml;

namespace VT1Lib
{
    public class InputSupportDataManagerParserImpl : Parser2Impl, IDocumentSetter
    {

        protected IDocument doc;


        public InputSupportDataManagerParserImpl() {
            parseElementTable.Add("addressmanager", new ParseElement(ParseAddressMananger));
        }

        public void SetDocument(IDocument doc) {
            this.doc = doc;
            xmlRootPath = doc.XmlRootPath;
        }

        public override bool Parse(XmlElement element)
        {
            // Only elements named dataman are accepted; anything else fails with 0x121 before any
            // object is created.
            if (element.Name != "dataman") {
                SetLastError(0x121);
                return false;
            }
            string keyName = element.GetAttribute("keyname");
            if (keyName.Equals("")) {
                SetLastError(0x122);
                return false;
            }

            synthesisObject = new InputSupportDataManager(doc);
            var result = doc.SetProperty(keyName, synthesisObject);
            if (!result) {
                lastError = doc.LastError;
                return result;
            }

            util = new ParserUtil(doc);
            result = base.Parse(element);

            return result;
        }

        public virtual bool ParseAddressMananger(XmlElement element)
        {
            string name = element.GetAttribute("name");
            if (name.Equals(""))
            {
                SetLastError(0x121);
                return false;
            }

            // If the property is absent, this gives null and leaves the manager's lookups on their
            // fallbacks; a property of another type makes the direct cast throw
            // InvalidCastException.
            NetworkAddressManager nm = (NetworkAddressManager)doc.GetProperty(name);
            (synthesisObject as InputSupportDataManager).SetNetAddressManager(nm);

            return true;
        }

        public override object GetParseSynsesisObject() {
            return synthesisObject;
        }

        private int GetLastError(int errorCode) {
            return errorCode + 402653184 + 49086464;
        }

        private void SetLastError(int errorCode) {
            lastError = GetLastError(errorCode);
        }
    }


}
