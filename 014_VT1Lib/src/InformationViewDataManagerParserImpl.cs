/*
 * Builds an InformationViewDataManager from a vdataman element, stores it in the document, and
 * lets child elements add logic to it. A history element creates an InformationViewLogic that is
 * registered as both update-history and initialize logic, and monhistory elements add table
 * entries to the object currently held in synthesisObject. codeinformation adds a
 * CodeInformationViewLogicImpl, while bitdig and bitdig2 work through VT1ParserUtil and the object
 * it returns. SetDocument must run before Parse, because Parse and the handlers read doc.
 */
using System;
using System.Xml;
using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
    /// <summary>
    /// 履歴モニタ画面のビュー用データマネージャクラスビルダークラスです。
    /// </summary>
    public class InformationViewDataManagerParserImpl : MonitorTestViewDataManagerBaseParserImpl, IDocumentSetter
    {
        protected IDocument doc;

        public InformationViewDataManagerParserImpl()
        {
            // monhistory and bitdig2 depend on synthesisObject having been set by an earlier
            // history or bitdig handler.
            parseElementTable.Add("history", new ParseElement(ParseHistory));
            parseElementTable.Add("monhistory", new ParseElement(ParseMonHistory));
            parseElementTable.Add("codeinformation", new ParseElement(ParseCodeInformation));
            parseElementTable.Add("bitdig", new ParseElement(ParseBitDig));
            parseElementTable.Add("bitdig2", new ParseElement(ParseBitDig2));
        }
        public void SetDocument(IDocument doc)
        {
            this.doc = doc;
            xmlRootPath = doc.XmlRootPath;
        }
        public override bool Parse(XmlElement element)
        {
            lastError = 0;
            if (element.Name != "vdataman")
            {
                SetLastError(289);
                return false;
            }
            string keyname = element.GetAttribute("keyname");
            string dataManName = element.GetAttribute("dataman");
            if (keyname.Equals("") || dataManName.Equals(""))
            {
                SetLastError(290);
                return false;
            }
            // The named data manager must be a CmdDataManagerImpl. It is shared by the new view
            // data manager and by the logic the handlers create.
            dataMan = (CmdDataManagerImpl)doc.GetProperty(dataManName);
            vdataMan = new InformationViewDataManager(dataMan);
            // Stored in the document under the element's keyname before base.Parse handles the
            // element.
            bool ret = doc.SetProperty(keyname, vdataMan);
            if (!ret)
            {
                lastError = ((ILastError)doc).LastError;
                return ret;
            }
            util = new VT1ParserUtil(doc);
            ret = base.Parse(element);
            return ret;
        }
        protected virtual bool ParseHistory(XmlElement element)
        {
            string keyname = element.GetAttribute("keyname");
            string codemanKeyname = element.GetAttribute("codeman");
            if (keyname.Equals("") || codemanKeyname.Equals(""))
            {
                SetLastError(290);
                return false;
            }
            CodeManager codeMan = (CodeManager)doc.GetProperty(codemanKeyname);
            // Held in synthesisObject, where ParseMonHistory expects an InformationViewLogic.
            synthesisObject = new InformationViewLogic(dataMan, codeMan, (InformationViewDataManager)vdataMan);
            // The same keyname registers the logic twice, once as update-history logic and once as
            // initialize logic; either failure copies the view data manager's error.
            if (!((HistoryViewDataManager)vdataMan).AddUpdateHistoryLogic(keyname, (IUpdateLogic)synthesisObject))
            {
                lastError = vdataMan.LastError;
                return false;
            }
            if (!vdataMan.AddInitializeLogic(keyname, (IInitializeLogic)synthesisObject))
            {
                lastError = vdataMan.LastError;
                return false;
            }
            return base.Parse(element);
        }
        protected virtual bool ParseMonHistory(XmlElement element)
        {
            // The command key is read from the attribute named commandky.
            string cmdKey = element.GetAttribute("commandky");
            string col = element.GetAttribute("col");
            string row = element.GetAttribute("row");
            if (cmdKey.Equals("") || col.Equals("") || row.Equals(""))
            {
                SetLastError(290);
                return false;
            }
            string format = element.GetAttribute("format");
            string decimalPlacesStr = element.GetAttribute("decimalplaces");
            int decimalPlaces = 0;
            // decimalplaces is optional and defaults to 0; format may be empty.
            if (decimalPlacesStr != "")
            {
                decimalPlaces = Convert.ToInt32(decimalPlacesStr);
            }
            // Convert.ToInt32 throws FormatException on text that is not a number, and nothing
            // here catches it.
            int colInt = Convert.ToInt32(col);
            int rowInt = Convert.ToInt32(row);
            // The cast assumes synthesisObject is the InformationViewLogic made by a history
            // element; any other current object throws InvalidCastException.
            bool ret = ((InformationViewLogic)synthesisObject).AddHistoryTable(cmdKey, rowInt, colInt, decimalPlaces, format);
            if (!ret)
            {
                lastError = ((InformationViewLogic)synthesisObject).LastError;
            }
            return ret;
        }
        protected virtual bool ParseCodeInformation(XmlElement element)
        {
            string keyname = element.GetAttribute("keyname");
            if (keyname.Equals(""))
            {
                SetLastError(290);
                return false;
            }
            // Only initialize logic is registered here, while history also adds update-history
            // logic.
            synthesisObject = new CodeInformationViewLogicImpl((InformationViewDataManager)vdataMan);
            if (!(vdataMan).AddInitializeLogic(keyname, (CodeInformationViewLogicImpl)synthesisObject))
            {
                lastError = vdataMan.LastError;
                return false;
            }
            return base.Parse(element);
        }
        protected virtual bool ParseBitDig(XmlElement element)
        {
            // The object built by VT1ParserUtil becomes synthesisObject, which ParseBitDig2 then
            // casts to IResourceData.
            if (!((VT1ParserUtil)util).ParseBitDig(element, vdataMan, dataMan))
            {
                lastError = util.LastError;
                return false;
            }
            synthesisObject = ((VT1ParserUtil)util).SynthesisObject;
            return base.Parse(element);
        }
        protected virtual bool ParseBitDig2(XmlElement element)
        {
            string keyname = element.GetAttribute("keyname");
            string bitNo = element.GetAttribute("bitno");
            if (keyname.Equals("") || bitNo.Equals(""))
            {
                SetLastError(290);
                return false;
            }
            // bitno is passed on as the raw string, with no number check here.
            bool ret = ((IResourceData)synthesisObject).AddResource(keyname, bitNo);
            if (!ret)
            {
                lastError = ((ILastError)synthesisObject).LastError;
            }
            return ret;
        }
        /// <summary>
        /// 290 becomes 0x19EB0000 + 0x122 = 0x19EB0122.
        /// </summary>
        private int GetLastError(int errorCode) { return errorCode + 0x19EB0000; }
        private void SetLastError(int errorCode) { lastError = GetLastError(errorCode); }
    }
}
