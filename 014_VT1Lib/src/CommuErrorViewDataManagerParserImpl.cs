/*
 * Parses a vdataman XML element into a HistoryViewDataManager that is published in the document,
 * and wires view logic objects into it. Parse validates the element, wraps the command data
 * manager named by the dataman attribute, stores the result under keyname, and then passes the
 * element to base.Parse. The constructor registers handlers for history, codemessage, codecouse
 * and codemeasures in parseElementTable. The history handler creates a CommuErrorViewLogic that
 * later codemessage entries fill with grid cells, while codecouse and codemeasures create their
 * own initialize logic. The document must be set before Parse, and Parse sets the dataMan and
 * vdataMan that every handler uses.
 */
using System;
using System.Xml;
using MEXE02CommonLib;
using System.Reflection;

namespace VT1Lib
{
    public class CommuErrorViewDataManagerParserImpl : MonitorTestViewDataManagerBaseParserImpl, IDocumentSetter
    {
        /// <summary>
        /// Source of the managers looked up by key and target of the published view data manager;
        /// assigned in SetDocument.
        /// </summary>
        protected IDocument doc;

        public CommuErrorViewDataManagerParserImpl()
            : base()
        {
            // Tag names are matched exactly, so a child element must be spelled codecouse to reach
            // ParseCodeCouse.
            this.parseElementTable.Add("history", new ParseElement(ParseHistory));
            this.parseElementTable.Add("codemessage", new ParseElement(ParseCodeMessage));
            this.parseElementTable.Add("codecouse", new ParseElement(ParseCodeCouse));
            this.parseElementTable.Add("codemeasures", new ParseElement(ParseCodeMeasures));
        }

        /// <summary>
        /// Also takes the document's XmlRootPath for the base parser, so this must be called before
        /// Parse.
        /// </summary>
        public void SetDocument(IDocument doc)
        {
            this.doc = doc;
            this.xmlRootPath = doc.XmlRootPath;
        }

        public override bool Parse(XmlElement element)
        {
            // Reset so that an earlier failure does not linger after a successful call.
            lastError = 0;

            // TagErrorBase + 1 marks a wrong root element; TagErrorBase + 2, below, marks a
            // missing keyname or dataman.
            if (element.Name != "vdataman")
            {
                SetLastError(TagErrorBase + 1);
                return false;
            }

            String key = element.GetAttribute("keyname");
            String dataManKey = element.GetAttribute("dataman");
            if (key.Equals("") || dataManKey.Equals(""))
            {
                SetLastError(TagErrorBase + 2);
                return false;
            }

            // dataMan is kept for the logic objects built in ParseHistory, and the view data
            // manager wraps it.
            this.dataMan = (CmdDataManagerImpl)this.doc.GetProperty(dataManKey);
            this.vdataMan = new HistoryViewDataManager(dataMan);

            // Other parsed objects can find the view data manager under keyname; if the document
            // refuses it, the document's LastError is reported.
            bool ret = this.doc.SetProperty(key, this.vdataMan);
            if (!ret)
            {
                lastError = ((ILastError)doc).LastError;
                return ret;
            }

            // Created before base.Parse so the element's children are processed with util, dataMan
            // and vdataMan already set.
            util = new VT1ParserUtil(doc);

            ret = base.Parse(element);

            return ret;
        }

        /// <summary>
        /// Builds a CommuErrorViewLogic over dataMan, codeMan and vdataMan and registers it under
        /// keyname both for history updates and for initialization. ParseCodeMessage later casts
        /// synthesisObject to this type, so codemessage entries require that no codecouse or
        /// codemeasures handler ran after this one.
        /// </summary>
        protected virtual bool ParseHistory(XmlElement element)
        {
            String key = element.GetAttribute("keyname");
            String codeManKey = element.GetAttribute("codeman");
            if (key.Equals("") || codeManKey.Equals(""))
            {
                SetLastError(TagErrorBase + 2);
                return false;
            }

            CodeManager codeMan = (CodeManager)this.doc.GetProperty(codeManKey);

            this.synthesisObject = new VT1Lib.CommuErrorViewLogic(dataMan, codeMan, (HistoryViewDataManager)this.vdataMan);
            
            // The update registration must succeed before the initialize registration is tried;
            // either failure reports vdataMan.LastError, and an earlier success is not undone.
            if (!((HistoryViewDataManager)this.vdataMan).AddUpdateHistoryLogic(key, (IUpdateLogic)this.synthesisObject))
            {
                lastError = this.vdataMan.LastError;
                return false;
            }

            if (!this.vdataMan.AddInitializeLogic(key, (IInitializeLogic)this.synthesisObject))
            {
                lastError = this.vdataMan.LastError;
                return false;
            }

            return base.Parse(element);
        }

        protected virtual bool ParseCodeMessage(XmlElement element)
        {
            // commandky, col, row, colmessage and rowmessage must all be present; format and
            // decimalplaces may be left out.
            String commandKey = element.GetAttribute("commandky");
            String col = element.GetAttribute("col");
            String row = element.GetAttribute("row");
            String colMessage = element.GetAttribute("colmessage");
            String rowMessage = element.GetAttribute("rowmessage");

            if (commandKey.Equals("") || col.Equals("") || row.Equals("") || colMessage.Equals("") || rowMessage.Equals(""))
            {
                SetLastError(TagErrorBase + 2);
                return false;
            }
            String format = element.GetAttribute("format");
            String decimalplaces = element.GetAttribute("decimalplaces");
            
            int decimalplacesInt = 0;
            if(decimalplaces != "")
            {
                // An empty decimalplaces means 0 places; a non-numeric value makes Convert.ToInt32
                // throw FormatException, which this method does not catch.
                decimalplacesInt = Convert.ToInt32(decimalplaces);
            }

            int colValue = Convert.ToInt32(col);
            int rowValue = Convert.ToInt32(row);

            int colMessageValue = Convert.ToInt32(colMessage);
            int rowMessageValue = Convert.ToInt32(rowMessage);

            // Row is passed before column. For example, col=2, row=7, colmessage=3, rowmessage=7
            // puts the value at (7, 2) and the message at (7, 3) for the same command key.
            if (!((CommuErrorViewLogic)this.synthesisObject).AddHistoryTable(commandKey, rowValue, colValue, decimalplacesInt, format))
            {
                lastError = ((CommuErrorViewLogic)this.synthesisObject).LastError;
                return false;
            }

            // A failure here leaves the history entry from the call above in place.
            bool ret = ((CommuErrorViewLogic)this.synthesisObject).AddCodeMessageTable(commandKey, rowMessageValue, colMessageValue);

            if (!ret)
            {
                lastError = ((CommuErrorViewLogic)this.synthesisObject).LastError;
            }

            return ret;
        }

        /// <summary>
        /// Puts a CodeCauseViewLogic2Impl into synthesisObject and registers it under keyname only
        /// as initialize logic of vdataMan.
        /// </summary>
        protected virtual bool ParseCodeCouse(XmlElement element)
        {
            String key = element.GetAttribute("keyname");
            String codeManKey = element.GetAttribute("codeman");
            if (key.Equals("") || codeManKey.Equals(""))
            {
                SetLastError(TagErrorBase + 2);
                return false;
            }

            CodeManager codeMan = (CodeManager)this.doc.GetProperty(codeManKey);

            this.synthesisObject = new CodeCauseViewLogic2Impl((HistoryViewDataManager)vdataMan, codeMan);

            if (!this.vdataMan.AddInitializeLogic(key, (IInitializeLogic)this.synthesisObject))
            {
                lastError = this.vdataMan.LastError;
                return false;
            }

            return base.Parse(element); 
        }
        
        /// <summary>
        /// Puts a CodeMeasuresViewLogic2Impl into synthesisObject and registers it under keyname
        /// only as initialize logic; a registration error comes from vdataMan.
        /// </summary>
        protected virtual bool ParseCodeMeasures(XmlElement element)
        {
            String key = element.GetAttribute("keyname");
            String codeManKey = element.GetAttribute("codeman");
            if (key.Equals("") || codeManKey.Equals(""))
            {
                SetLastError(TagErrorBase + 2);
                return false;
            }

            CodeManager codeMan = (CodeManager)this.doc.GetProperty(codeManKey);

            this.synthesisObject = new CodeMeasuresViewLogic2Impl((HistoryViewDataManager)vdataMan, codeMan);

            if (!this.vdataMan.AddInitializeLogic(key, (IInitializeLogic)this.synthesisObject))
            {
                lastError = this.vdataMan.LastError;
                return false;
            }

            return base.Parse(element); 
        }

        #region ÉçÅ[ÉJÉãä÷êî

        /// <summary>
        /// Maps a local code into this class's range. For example, TagErrorBase + 2 becomes
        /// TagErrorBase + 2 + ErrorType.ClassLibrary + 31719424.
        /// </summary>
        private int GetLastError(int errorCode)
        {
            return errorCode + (int)ErrorType.ClassLibrary + 31719424;
        }

        private void SetLastError(int errorCode)
        {
            this.lastError = this.GetLastError(errorCode);
        }

        #endregion
    }
}
