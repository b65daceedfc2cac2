/*
 * Builds a UnitInformationCsvFileLogicImpl from its loadlogic element. Parse checks the element's
 * own attributes and that the named data manager is a CmdDataManager2Impl. It then creates the
 * file logic and a ParserUtil and lets the base parser hand extdef children to ParseExtDef and
 * unititem children to ParseUnitItem. Those add filters and items in document order. SetDocument
 * must precede Parse.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// ユニット情報ファイルロジックのパーサ。
    /// keyname, dataman (the command data manager the read fills); children extdef[filter] and
    /// unititem[name, addrmapkey, format] (one line of the file each).
    /// </summary>
    public class UnitInformationCsvFileLogicParserImpl : ParserImpl, IDocumentSetter
    {
        protected IDocument doc;
        protected UnitInformationCsvFileLogicImpl fileLogic;

        public UnitInformationCsvFileLogicParserImpl()
            : base()
        {
            parseElementTable.Add("extdef", new ParseElement(this.ParseExtDef));
            parseElementTable.Add("unititem", new ParseElement(this.ParseUnitItem));
        }

        public void SetDocument(IDocument doc)
        {
            this.doc = doc;
            xmlRootPath = doc.XmlRootPath;
        }

        public override bool Parse(XmlElement element)
        {
            lastError = 0;
            string keyName = element.GetAttribute("keyname");
            string dataMan = element.GetAttribute("dataman");
            // An empty keyname, or a dataman that does not name a CmdDataManager2Impl property,
            // fails before anything is created. GetParseSynsesisObject then returns whatever an
            // earlier Parse built, or null. keyname is only checked here and is not stored.
            if (keyName.Equals("") || !(doc.GetProperty(dataMan) is CmdDataManager2Impl))
            {
                SetLastError(290);
                return false;
            }
            // The logic receives the manager's name, not the object, along with the document it
            // can look it up in.
            fileLogic = new UnitInformationCsvFileLogicImpl(doc, dataMan);
            util = new ParserUtil(doc);
            return base.Parse(element);
        }

        public override object GetParseSynsesisObject()
        {
            return fileLogic;
        }

        protected virtual bool ParseExtDef(XmlElement element)
        {
            string filter = element.GetAttribute("filter");
            if (filter.Equals(""))
            {
                SetLastError(290);
                return false;
            }
            // Filters accumulate: each extdef element adds one.
            fileLogic.AddFilter(filter);
            return true;
        }

        protected virtual bool ParseUnitItem(XmlElement element)
        {
            string name = element.GetAttribute("name");
            string addrMapKey = element.GetAttribute("addrmapkey");
            // An item needs both a name and an address map key; a missing one fails with 290 and
            // stops the parse.
            if (name.Equals("") || addrMapKey.Equals(""))
            {
                SetLastError(290);
                return false;
            }
            // format is optional and is passed on as read, which is the empty string when the
            // attribute is absent.
            fileLogic.AddItem(name, addrMapKey, element.GetAttribute("format"));
            return true;
        }

        private void SetLastError(int errorCode)
        {
            // The local code is shifted by fixed offsets, so 290 never appears as the raw number.
            lastError = errorCode + 0x18000000 + 0x04610000;
        }
    }
}
