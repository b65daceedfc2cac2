/*
 * Parses a vdataman element into a CommuErrorHistoryViewDataManager and stores it in the document.
 * It then handles the nested elements through a table that maps each element name to a handler.
 * The codecouse, codemeasures and history handlers each create a view logic bound to a code
 * manager and register it with the view data manager. The codemessage, subcodemessage and
 * monhistory handlers add table definitions to the history logic by casting synthesisObject, so
 * they rely on ParseHistory having set it most recently. SetDocument must be called before Parse.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace VT1Lib {
    public class CommuErrorHistoryViewDataManagerParserImpl : MonitorTestViewDataManagerBaseParserImpl, IDocumentSetter {
        
        protected IDocument doc;

        public CommuErrorHistoryViewDataManagerParserImpl() {
            // Element names are used as the keys exactly as spelled. Each handler is called with
            // the matching element.
            parseElementTable.Add("codecouse", new ParseElement(ParseCodeCouse));

            parseElementTable.Add("codemeasures", new ParseElement(ParseCodeMeasures));

            parseElementTable.Add("history", new ParseElement(ParseHistory));

            parseElementTable.Add("codemessage", new ParseElement(ParseCodeMessage));

            parseElementTable.Add("subcodemessage", new ParseElement(ParseSubCodeMessage));

            parseElementTable.Add("monhistory", new ParseElement(ParseMonHistory));
            
        }
        public void SetDocument(IDocument doc) {
            this.doc = doc;
            xmlRootPath = doc.XmlRootPath;
        }
        public override bool Parse(XmlElement element) {
            lastError = 0;
            // Only a vdataman element is accepted here. Any other name gives error 289.
            if(element.Name != "vdataman") {
                SetLastError(289);
                return false;
            }
            String keyName = element.GetAttribute("keyname");
            String dataManName = element.GetAttribute("dataman");
            // keyname names the new view data manager in the document, and dataman names an
            // existing data manager property. Both are required.
            if(keyName.Equals("") || dataManName.Equals("")) {
                SetLastError(290);
                return false;
            }
            // The direct cast passes a missing property through as null and throws
            // InvalidCastException on a wrong type.
            dataMan = (CmdDataManagerImpl)doc.GetProperty(dataManName);
            // dataMan and vdataMan are inherited fields that the handlers below read when building
            // their logic.
            vdataMan = new CommuErrorHistoryViewDataManager(dataMan);
            // If the document refuses the key, its own error is copied and parsing stops.
            bool ret = doc.SetProperty(keyName, vdataMan);
            if(!ret) {
                lastError = ((ILastError)doc).LastError;
                return ret;
            }
            // util is assigned before base.Parse, so the handlers it dispatches can use it.
            util = new VT1ParserUtil(doc);
            ret = base.Parse(element);
            return ret;
        }
 

        /// <summary>
        /// 発生原因のパースを行います
        /// </summary>
        /// <param name="element">処理対象Element</param>
        /// <returns>true:成功 false:失敗</returns>
        protected virtual bool ParseCodeCouse(XmlElement element) {
            // keyname identifies the logic inside the view data manager, and codeman names a
            // CodeManager document property. Both are required.
            String keyName = element.GetAttribute("keyname");
            String codeManName = element.GetAttribute("codeman");
            if(keyName.Equals("") || codeManName.Equals("")) {
                SetLastError(290);
                return false;
            }
            // A missing code manager property comes through as null, and a wrong type throws
            // InvalidCastException.
            CodeManager codeMan = (CodeManager)doc.GetProperty(codeManName);
            // synthesisObject now holds this cause logic, which replaces any history logic stored
            // there earlier.
            synthesisObject = new CodeCauseViewLogic3Impl((CommuErrorHistoryViewDataManager)vdataMan, codeMan);
            if(!vdataMan.AddInitializeLogic(keyName, (IInitializeLogic)synthesisObject)) {
                lastError = vdataMan.LastError;
                return false;
            }
            
            // The element itself is passed on to the base parser after the logic is registered.
            return base.Parse(element);
        }

        /// <summary>
        /// 措置のパースを行います
        /// </summary>
        /// <param name="element">処理対象Element</param>
        /// <returns>true:成功 false:失敗</returns>
        protected virtual bool ParseCodeMeasures(XmlElement element) {
            String keyName = element.GetAttribute("keyname");
            String codeManName = element.GetAttribute("codeman");
            if(keyName.Equals("") || codeManName.Equals("")) {
                SetLastError(290);
                return false;
            }
            // This follows the same steps as ParseCodeCouse but builds the measures logic, which
            // again replaces synthesisObject.
            CodeManager codeMan = (CodeManager)doc.GetProperty(codeManName);
            synthesisObject = new CodeMeasuresViewLogic3Impl((CommuErrorHistoryViewDataManager)vdataMan, codeMan);
            if(!vdataMan.AddInitializeLogic(keyName, (IInitializeLogic)synthesisObject)) {
                lastError = vdataMan.LastError;
                return false;
            }

            return base.Parse(element);
        }

        /// <summary>
        /// 履歴のパースを行います
        /// </summary>
        /// <param name="element">処理対象Element</param>
        /// <returns>true:成功 false:失敗</returns>
        protected virtual bool ParseHistory(XmlElement element) {
            String keyName = element.GetAttribute("keyname");
            String codeManName = element.GetAttribute("codeman");
            if(keyName.Equals("") || codeManName.Equals("")) {
                SetLastError(290);
                return false;
            }
            CodeManager codeMan = (CodeManager)doc.GetProperty(codeManName);
            // The history logic gets both the raw data manager and the view data manager, unlike
            // the cause and measures logics.
            synthesisObject = new CommuErrorHistoryViewLogic(dataMan, codeMan, (CommuErrorHistoryViewDataManager)vdataMan);

            // CommuErrorHistoryViewDataManager
            if(!((CommuErrorHistoryViewDataManager)vdataMan).AddUpdateHistoryLogic(keyName, (IUpdateLogic)synthesisObject)) {
                lastError = vdataMan.LastError;
                return false;
            }

            // VT1ViewDataManagerBase
            if(!vdataMan.AddInitializeLogic(keyName, (IInitializeLogic)synthesisObject)) {
                lastError = vdataMan.LastError;
                return false;
            }
            // synthesisObject holds the history logic when base.Parse runs, so any table handlers
            // it reaches can cast it to CommuErrorHistoryViewLogic.
            return base.Parse(element);
        }

        /// <summary>
        /// 発生原因－メッセージのパースを行います
        /// </summary>
        /// <param name="element">処理対象Element</param>
        /// <returns>true:成功 false:失敗</returns>
        protected virtual bool ParseCodeMessage(XmlElement element) {
            string commandKy = element.GetAttribute("commandky");
            string col = element.GetAttribute("col");
            string row = element.GetAttribute("row");
            string colMessage = element.GetAttribute("colmessage");
            string rowMessage = element.GetAttribute("rowmessage");

            // All five attributes are required. The message row and column locate the message
            // table, separately from the data position.
            if (commandKy.Equals("") || col.Equals("") || row.Equals("") || colMessage.Equals("") || rowMessage.Equals(""))
            {
                SetLastError(290);
                return false;
            }

            // format, decimalplaces and type are optional. decimalplaces defaults to 0, so an
            // absent value gives 0 and "2" gives 2. Convert.ToInt32 throws on non-numeric text.
            string format = element.GetAttribute("format");
            string decimalPlacesSt = element.GetAttribute("decimalplaces");
            int decimalPlaces = 0;
            if (decimalPlacesSt != "")
            {
                decimalPlaces = Convert.ToInt32(decimalPlacesSt);
            }
            string type = element.GetAttribute("type");

            // The attributes are converted to indexes. AddHistoryTable takes the row before the
            // column, so col="4" and row="1" are passed as (commandKy, 1, 4, ...).
            int colIdx = Convert.ToInt32(col);
            int rowIdx = Convert.ToInt32(row);
            int colMessageIdx = Convert.ToInt32(colMessage);
            int rowMessageIdx = Convert.ToInt32(rowMessage);

            // データ取得用VIEW
            if (!((CommuErrorHistoryViewLogic)synthesisObject).AddHistoryTable(commandKy, rowIdx, colIdx, decimalPlaces, format, type))
            {
                // The error is read from the same logic object through its CommuErrorViewLogic
                // type.
                lastError = ((CommuErrorViewLogic)synthesisObject).LastError;
                return false;
            }

            // メッセージ取得用VIEW
            if (!((CommuErrorHistoryViewLogic)synthesisObject).AddCodeMessageTable(commandKy, rowMessageIdx, colMessageIdx))
            {
                lastError = ((CommuErrorViewLogic)synthesisObject).LastError;
                return false;
            }

            return true;
        }

        /// <summary>
        /// 措置－メッセージのパースを行います
        /// </summary>
        /// <param name="element">処理対象Element</param>
        /// <returns>true:成功 false:失敗</returns>
        protected virtual bool ParseSubCodeMessage(XmlElement element) {
            string commandKy = element.GetAttribute("commandky");
            string col = element.GetAttribute("col");
            string row = element.GetAttribute("row");
            string colMessage = element.GetAttribute("colmessage");
            string rowMessage = element.GetAttribute("rowmessage");
            string mainCode = element.GetAttribute("maincode");

            // These are the same attributes as codemessage plus maincode, which is passed on as a
            // string without conversion.
            if (commandKy.Equals("") || col.Equals("") || row.Equals("") || colMessage.Equals("") || rowMessage.Equals("") || mainCode.Equals(""))
            {
                SetLastError(290);
                return false;
            }

            string format = element.GetAttribute("format");
            string decimalPlacesSt = element.GetAttribute("decimalplaces");
            int decimalPlaces = 0;
            if (decimalPlacesSt != "")
            {
                decimalPlaces = Convert.ToInt32(decimalPlacesSt);
            }
            string type = element.GetAttribute("type");

            int colIdx = Convert.ToInt32(col);
            int rowIdx = Convert.ToInt32(row);
            int colMessageIdx = Convert.ToInt32(colMessage);
            int rowMessageIdx = Convert.ToInt32(rowMessage);

            // データ取得用VIEW
            if (!((CommuErrorHistoryViewLogic)synthesisObject).AddHistoryTable(commandKy, rowIdx, colIdx, decimalPlaces, format, type))
            {
                lastError = ((CommuErrorViewLogic)synthesisObject).LastError;
                return false;
            }

            // メッセージ取得用VIEW
            if (!((CommuErrorHistoryViewLogic)synthesisObject).AddSubCodeMessageTable(commandKy, rowMessageIdx, colMessageIdx, mainCode))
            {
                lastError = ((CommuErrorViewLogic)synthesisObject).LastError;
                return false;
            }

            return true;
        }

        /// <summary>
        /// モニター最大最小データのパースを行います
        /// </summary>
        /// <param name="element">処理対象Element</param>
        /// <returns>true:成功 false:失敗</returns>
        protected virtual bool ParseMonHistory(XmlElement element)
        {
            string commandKy = element.GetAttribute("commandky");
            string col = element.GetAttribute("col");
            string row = element.GetAttribute("row");

            // Only the command key and the data position are required, because no message table is
            // built for this element.
            if (commandKy.Equals("") || col.Equals("") || row.Equals(""))
            {
                SetLastError(290);
                return false;
            }

            string format = element.GetAttribute("format");
            string decimalPlacesSt = element.GetAttribute("decimalplaces");
            int decimalPlaces = 0;
            if (decimalPlacesSt != "")
            {
                decimalPlaces = Convert.ToInt32(decimalPlacesSt);
            }
            string type = element.GetAttribute("type");

            int colIdx = Convert.ToInt32(col);
            int rowIdx = Convert.ToInt32(row);

            // モニター最大最小用VIEW
            if (!((CommuErrorHistoryViewLogic)synthesisObject).AddHistoryTable(commandKy, rowIdx, colIdx, decimalPlaces, format, type))
            {
                lastError = ((CommuErrorViewLogic)synthesisObject).LastError;
                return false;
            }

            return true;
        }
   
        private int GetLastError(int errorCode) {
            // Maps a local error code into this class's range by adding two fixed constants.
            return errorCode + 402653184 + 48300032;
        }
        private void SetLastError(int errorCode) {
            lastError = GetLastError(errorCode);
        }
    }
}
