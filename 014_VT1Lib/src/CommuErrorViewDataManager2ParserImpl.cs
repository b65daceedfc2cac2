/*
 * Builds a HistoryViewDataManager from a vdataman XML element and attaches view logic objects to
 * it. Parse checks the element, fetches the command data manager from the document, wraps it in
 * the view data manager, publishes that under keyname, and then hands the element to base.Parse.
 * Handlers for the history, codemessage, codecouse and codemeasures tags are registered by tag
 * name in parseElementTable. Each handler puts a logic object into synthesisObject and registers
 * it with the shared vdataMan, and codemessage adds grid cells to the logic object that history
 * created. SetDocument must run before Parse, and Parse must set dataMan and vdataMan before any
 * handler uses them.
 */
using System;
using System.Xml;
using MEXE02CommonLib;
using System.Reflection;

namespace VT1Lib
{
    public class CommuErrorViewDataManager2ParserImpl : MonitorTestViewDataManagerBaseParserImpl, IDocumentSetter
    {
        /// <summary>
        /// Supplies the data and code managers by key and receives the new view data manager; it is
        /// set by SetDocument and read throughout Parse.
        /// </summary>
        protected IDocument doc;

        public CommuErrorViewDataManager2ParserImpl()
            : base()
        {
            // Handlers are found by tag name, so these strings must match the child element names
            // exactly as written, including codecouse.
            this.parseElementTable.Add("history", new ParseElement(ParseHistory));
            this.parseElementTable.Add("codemessage", new ParseElement(ParseCodeMessage));
            this.parseElementTable.Add("codecouse", new ParseElement(ParseCodeCouse));
            this.parseElementTable.Add("codemeasures", new ParseElement(ParseCodeMeasures));
        }

        /// <summary>
        /// Besides keeping the document, this copies its XmlRootPath into the base parser.
        /// </summary>
        public void SetDocument(IDocument doc)
        {
            this.doc = doc;
            this.xmlRootPath = doc.XmlRootPath;
        }

        public override bool Parse(XmlElement element)
        {
            // Cleared first so that a successful call leaves no error from an earlier one.
            lastError = 0;

            // A root element with any other name is rejected with TagErrorBase + 1; missing
            // keyname or dataman attributes give TagErrorBase + 2.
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

            // The dataman attribute names a document property holding the command data manager,
            // which is kept in dataMan for the logic objects created later.
            this.dataMan = (CmdDataManagerImpl)this.doc.GetProperty(dataManKey);
            this.vdataMan = new HistoryViewDataManager(dataMan);

            // Publishes the view data manager under keyname so other parsed objects can fetch it
            // from the document; on failure the document's own error code is reported.
            bool ret = this.doc.SetProperty(key, this.vdataMan);
            if (!ret)
            {
                lastError = ((ILastError)doc).LastError;
                return ret;
            }

            // util and vdataMan must be in place before base.Parse processes the element.
            util = new VT1ParserUtil(doc);

            ret = base.Parse(element);

            return ret;
        }

        /// <summary>
        /// Creates the CommuErrorViewLogic2 that reads dataMan values and codeMan entries, and
        /// registers it under keyname as both update-history logic and initialize logic of
        /// vdataMan. It stays in synthesisObject, where ParseCodeMessage casts it, so codemessage
        /// entries need this handler to be the last of the four that ran.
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

            this.synthesisObject = new CommuErrorViewLogic2(dataMan, codeMan, (HistoryViewDataManager)this.vdataMan);

            // An error in either registration is taken from vdataMan.LastError; if the second one
            // fails, the first stays registered.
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
            // These five attributes are required; format and decimalplaces are optional, and
            // decimalplaces defaults to 0.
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
            if (decimalplaces != "")
            {
                // Convert.ToInt32 throws FormatException on a non-numeric value, and it is not
                // caught here; the same holds for the four coordinates below.
                decimalplacesInt = Convert.ToInt32(decimalplaces);
            }

            int colValue = Convert.ToInt32(col);
            int rowValue = Convert.ToInt32(row);

            int colMessageValue = Convert.ToInt32(colMessage);
            int rowMessageValue = Convert.ToInt32(rowMessage);

            // The arguments go row first, then column. For col=3, row=5, colmessage=4,
            // rowmessage=5, the value cell is (5, 3) and the message cell is (5, 4), both keyed by
            // commandky.
            if (!((CommuErrorViewLogic2)this.synthesisObject).AddHistoryTable(commandKey, rowValue, colValue, decimalplacesInt, format))
            {
                lastError = ((CommuErrorViewLogic2)this.synthesisObject).LastError;
                return false;
			}

            // If this fails, the history entry added above remains in the logic object.
            bool ret = ((CommuErrorViewLogic2)this.synthesisObject).AddCodeMessageTable(commandKey, rowMessageValue, colMessageValue);

            if (!ret)
            {
                lastError = ((CommuErrorViewLogic2)this.synthesisObject).LastError;
            }

            return ret;
        }

        /// <summary>
        /// Replaces synthesisObject with a CodeCauseViewLogic2Impl built on vdataMan and codeMan.
        /// It is registered under keyname only as initialize logic, not as update-history logic.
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
        /// Replaces synthesisObject with a CodeMeasuresViewLogic2Impl and registers it only as
        /// initialize logic under keyname; an error there comes from vdataMan.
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
        /// Maps a local code into this class's error range. For example, TagErrorBase + 2 becomes
        /// TagErrorBase + 2 + ErrorType.ClassLibrary + 40108032.
        /// </summary>
        private int GetLastError(int errorCode)
        {
            return errorCode + (int)ErrorType.ClassLibrary + 40108032;
        }

        private void SetLastError(int errorCode)
        {
            this.lastError = this.GetLastError(errorCode);
        }

        #endregion
    }
}
