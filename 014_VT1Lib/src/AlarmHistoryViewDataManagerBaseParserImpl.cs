/*
 * Builds view logic objects from XML elements and registers them with the history view data
 * manager. The constructor maps element names to handler methods in parseElementTable. Each
 * handler reads its attributes, reports a missing or malformed one as error 290, and returns false
 * at the first failure. The history, history2, code and reference-buffer handlers create a new
 * logic object, keep it in the shared synthesisObject field and register it under its keyname. The
 * monhistory, codemessage, subcodemessage and bitdig2 handlers add entries to whatever object
 * synthesisObject holds at that moment, so an element that creates that object has to be handled
 * first.
 */
using System;
using System.Reflection;
using System.Xml;
using MEXE02CommonLib;
using System.Windows.Forms;

namespace VT1Lib {
    public class AlarmHistoryViewDataManagerBaseParserImpl : MonitorTestViewDataManagerBaseParserImpl, IDocumentSetter {
        /// <summary>
        /// Set by SetDocument. Its GetProperty turns the text of a codeman attribute into the
        /// CodeManager object stored under that name, so it must be set before any handler that
        /// reads codeman runs.
        /// </summary>
        protected IDocument doc;

        public AlarmHistoryViewDataManagerBaseParserImpl()
        {
            // The table keys are the XML element names. history and history2 differ only in which
            // view logic class they create.
            parseElementTable.Add("history", new ParseElement(ParseAlarmHistory));
            parseElementTable.Add("monhistory", new ParseElement(ParseMonHistory));
            parseElementTable.Add("codemessage", new ParseElement(ParseCodeMessage));
            parseElementTable.Add("subcodemessage", new ParseElement(ParseSubCodeMessage));
            parseElementTable.Add("codecouse", new ParseElement(ParseCodeCouse));
            parseElementTable.Add("codemeasures", new ParseElement(ParseCodeMeasures));
            parseElementTable.Add("codedirectio", new ParseElement(ParseCodeDirectIo));
            parseElementTable.Add("codenetio", new ParseElement(ParseCodeNetIo));
            parseElementTable.Add("bitdig2", new ParseElement(ParseBitDig2));
            parseElementTable.Add("history2", new ParseElement(ParseAlarmHistory2));
            parseElementTable.Add("codecouserefbuff", new ParseElement(ParseCodeCauseRefBuff));
            parseElementTable.Add("codemeasuresrefbuff", new ParseElement(ParseCodeMeasureRefBuff));
            parseElementTable.Add("bitdigrefbuff", new ParseElement(ParseBitDigRefBuff));
        }

        public void SetDocument(IDocument doc) {
            this.doc = doc;
            xmlRootPath = doc.XmlRootPath;
        }

        protected virtual bool ParseAlarmHistory(XmlElement element)
        {
            // GetAttribute returns an empty string for an absent attribute, so the emptiness test
            // catches both a missing and a blank keyname or codeman.
            string KeyName = element.GetAttribute("keyname");
            string CodeMan = element.GetAttribute("codeman");
            if (KeyName.Equals("") || CodeMan.Equals(""))
            {
                SetLastError(290);
                return false;
            }

            // The codeman value names a document property. The object stored under that name is
            // cast to CodeManager and handed to the new logic.
            CodeManager codeMan = (CodeManager)doc.GetProperty(CodeMan);
            // The new logic stays in synthesisObject so the monhistory, codemessage and
            // subcodemessage handlers can later cast it back and add their table entries to it.
            synthesisObject = new AlarmHistoryViewLogic(dataMan, codeMan, (HistoryViewDataManager)vdataMan);
            // The object is registered first as history update logic and then as initialize logic,
            // both under the same keyname. If the second registration fails, the first stays in
            // place and only false is returned.
            if (!((HistoryViewDataManager)vdataMan).AddUpdateHistoryLogic(KeyName, (IUpdateLogic)synthesisObject))
            {
                lastError = vdataMan.LastError;
                return false;
            }
            if (!vdataMan.AddInitializeLogic(KeyName, (IInitializeLogic)synthesisObject))
            {
                lastError = vdataMan.LastError;
                return false;
            }
            // The element reaches the inherited Parse only after both registrations have
            // succeeded.
            return base.Parse(element);
        }

        protected virtual bool ParseAlarmHistory2(XmlElement element)
        {
            string KeyName = element.GetAttribute("keyname");
            string CodeMan = element.GetAttribute("codeman");
            if (KeyName.Equals("") || CodeMan.Equals(""))
            {
                SetLastError(290);
                return false;
            }

            CodeManager codeMan = (CodeManager)doc.GetProperty(CodeMan);
            // AlarmHistoryViewLogic2 derives from AlarmHistoryViewLogic, so the casts in the
            // monhistory and codemessage handlers still work after a history2 element.
            synthesisObject = new AlarmHistoryViewLogic2(dataMan, codeMan, (HistoryViewDataManager)vdataMan);
            if (!((HistoryViewDataManager)vdataMan).AddUpdateHistoryLogic(KeyName, (IUpdateLogic)synthesisObject))
            {
                lastError = vdataMan.LastError;
                return false;
            }
            if (!vdataMan.AddInitializeLogic(KeyName, (IInitializeLogic)synthesisObject))
            {
                lastError = vdataMan.LastError;
                return false;
            }
            return base.Parse(element);
        }


        protected virtual bool ParseBitDigRefBuff(XmlElement element)
        {
            string KeyName = element.GetAttribute("keyname");
            string BitNo = element.GetAttribute("bitno");
            string ActiveLevel = element.GetAttribute("activelevel");
            string Idx = element.GetAttribute("idx");
            int idx; int bitno; int activelevel;
            // int.TryParse fails on an empty or non-numeric string, so this one test covers a
            // missing or malformed bitno, idx or activelevel. For example, bitno="3" idx="x" gives
            // error 290.
            if (KeyName.Equals("") || !int.TryParse(BitNo, out bitno) || !int.TryParse(Idx, out idx) || !int.TryParse(ActiveLevel, out activelevel)) {
                SetLastError(290);
                return false;
            }

            // The logic is built with the data manager typed as
            // CmdDataManager2WithSelectableBufferImpl. Any other data manager gives error 2562,
            // and nothing is registered.
            if (!(dataMan is CmdDataManager2WithSelectableBufferImpl)) {
                SetLastError(2562);
                return false;
            }

            synthesisObject = new BitDigitalViewLogicAccessingBufferImpl((CmdDataManager2WithSelectableBufferImpl)dataMan, idx, bitno, activelevel);
            // Unlike the history elements, this one registers through AddUpdateLogic rather than
            // AddUpdateHistoryLogic.
            if (!((HistoryViewDataManager)vdataMan).AddUpdateLogic(KeyName, (IUpdateLogic)synthesisObject)) {
                lastError = vdataMan.LastError;
                return false;
            }
            if (!vdataMan.AddInitializeLogic(KeyName, (IInitializeLogic)synthesisObject)) {
                lastError = vdataMan.LastError;
                return false;
            }
            return base.Parse(element);
        }

        protected virtual bool ParseCodeMeasureRefBuff(XmlElement element)
        {
            string KeyName = element.GetAttribute("keyname");
            string CodeMan = element.GetAttribute("codeman");
            string Idx = element.GetAttribute("idx");
            int idx;
            // Uses the same checks as bitdigrefbuff, except that codeman is required in place of
            // the bit settings and only idx must parse as a number.
            if (KeyName.Equals("") || CodeMan.Equals("") || !int.TryParse(Idx, out idx)) {
                SetLastError(290);
                return false;
            }

            CodeManager codeMan = (CodeManager)doc.GetProperty(CodeMan);

            if (!(dataMan is CmdDataManager2WithSelectableBufferImpl)) {
                SetLastError(2562);
                return false;
            }

            synthesisObject = new CodeMeasureViewLogicAccessingBufferImpl(codeMan, (CmdDataManager2WithSelectableBufferImpl)dataMan, idx);
            if (!((HistoryViewDataManager)vdataMan).AddUpdateLogic(KeyName, (IUpdateLogic)synthesisObject)) {
                lastError = vdataMan.LastError;
                return false;
            }
            if (!vdataMan.AddInitializeLogic(KeyName, (IInitializeLogic)synthesisObject)) {
                lastError = vdataMan.LastError;
                return false;
            }
            return base.Parse(element);
        }

        protected virtual bool ParseCodeCauseRefBuff(XmlElement element)
        {
            string KeyName = element.GetAttribute("keyname");
            string CodeMan = element.GetAttribute("codeman");
            string Idx = element.GetAttribute("idx");
            int idx;
            if (KeyName.Equals("") || CodeMan.Equals("") || !int.TryParse(Idx, out idx))
            {
                SetLastError(290);
                return false;
            }

            CodeManager codeMan = (CodeManager)doc.GetProperty(CodeMan);

            if (!(dataMan is CmdDataManager2WithSelectableBufferImpl))
            {
                SetLastError(2562);
                return false;
            }

            // Matches ParseCodeMeasureRefBuff step for step; only the logic class created differs.
            synthesisObject = new CodeCauseViewLogicAccessingBufferImpl(codeMan, (CmdDataManager2WithSelectableBufferImpl)dataMan, idx);
            if (!((HistoryViewDataManager)vdataMan).AddUpdateLogic(KeyName, (IUpdateLogic)synthesisObject))
            {
                lastError = vdataMan.LastError;
                return false;
            }
            if (!vdataMan.AddInitializeLogic(KeyName, (IInitializeLogic)synthesisObject))
            {
                lastError = vdataMan.LastError;
                return false;
            }
            return base.Parse(element);
        }



        protected virtual bool ParseMonHistory(XmlElement element)
        {
            // parse item
            string commandky = element.GetAttribute("commandky");
            string col = element.GetAttribute("col");
            string row = element.GetAttribute("row");
            // col and row are required. format, decimalplaces and type are optional: decimalplaces
            // defaults to 0, and format and type to empty strings.
            if (commandky.Equals("") || col.Equals("") || row.Equals(""))
            {
                SetLastError(290);
                return false;
            }
            string format = element.GetAttribute("format");
            string decimalplaces = element.GetAttribute("decimalplaces");
            int decplaces = 0;
            // Convert.ToInt32 throws FormatException on non-numeric text, so only an empty
            // decimalplaces, col or row is reported as error 290. A value such as "2a" raises an
            // exception instead.
            if (decimalplaces != "") decplaces = Convert.ToInt32(decimalplaces);
            string type = element.GetAttribute("type");

            // parse text XML data 
            int Col = Convert.ToInt32(col);
            int Row = Convert.ToInt32(row);

            // Adds a history table entry keyed by commandky with its grid cell. The cast requires
            // synthesisObject to hold the logic created by a history or history2 handler.
            bool bret = ((AlarmHistoryViewLogic)synthesisObject).AddHistoryTable(commandky, Row, Col, decplaces, format, type);
            if (!bret)
            {
                lastError = ((AlarmHistoryViewLogic)synthesisObject).LastError;
            }
            return bret;
        }

        protected virtual bool ParseCodeMessage(XmlElement element)
        {
            // parse item
            string commandky = element.GetAttribute("commandky");
            string col = element.GetAttribute("col");
            string row = element.GetAttribute("row");
            string colmessage = element.GetAttribute("colmessage");
            string rowmessage = element.GetAttribute("rowmessage");
            // All five attributes are required because one command key fills two grid cells. For
            // example, row="3" col="1" rowmessage="3" colmessage="2" registers the value cell
            // (3,1) and the message cell (3,2).
            if (commandky.Equals("") || col.Equals("") || row.Equals("") || colmessage.Equals("") || rowmessage.Equals(""))
            {
                SetLastError(290);
                return false;
            }
            string format = element.GetAttribute("format");
            string decimalplaces = element.GetAttribute("decimalplaces");
            int decplaces = 0;
            if (decimalplaces != "") decplaces = Convert.ToInt32(decimalplaces);
            string type = element.GetAttribute("type");
            // parse text XML data 
            int Col = Convert.ToInt32(col);
            int Row = Convert.ToInt32(row);
            int ColMessage = Convert.ToInt32(colmessage);
            int RowMessage = Convert.ToInt32(rowmessage);

            // The value entry is added first; if it fails, the message entry is never attempted.
            if (!((AlarmHistoryViewLogic)synthesisObject).AddHistoryTable(commandky, Row, Col, decplaces, format, type))
            {
                lastError = ((AlarmHistoryViewLogic)synthesisObject).LastError;
                return false;
            }

            // If only the message entry fails, the value entry added just before is left in place
            // while false is returned.
            bool bret = ((AlarmHistoryViewLogic)synthesisObject).AddCodeMessageTable(commandky, RowMessage, ColMessage);
            if (!bret)
            {
                lastError = ((AlarmHistoryViewLogic)synthesisObject).LastError;
            }
            return bret;  
        }

        protected virtual bool ParseSubCodeMessage(XmlElement element)
        {
            // parse item
            string commandky = element.GetAttribute("commandky");
            string col = element.GetAttribute("col");
            string row = element.GetAttribute("row");
            string colmessage = element.GetAttribute("colmessage");
            string rowmessage = element.GetAttribute("rowmessage");
            // Parsed exactly like codemessage; the only difference is that the final call is
            // AddSubCodeMessageTable.
            if (commandky.Equals("") || col.Equals("") || row.Equals("") || colmessage.Equals("") || rowmessage.Equals("")) {
                SetLastError(290);
                return false;
            }

            string format = element.GetAttribute("format");
            string decimalplaces = element.GetAttribute("decimalplaces");
            int decplaces = 0;
            if (decimalplaces != "") decplaces = Convert.ToInt32(decimalplaces);
            string type = element.GetAttribute("type");

            // parse text XML data 
            int Col = Convert.ToInt32(col);
            int Row = Convert.ToInt32(row);
            int ColMessage = Convert.ToInt32(colmessage);
            int RowMessage = Convert.ToInt32(rowmessage);

            if (!((AlarmHistoryViewLogic)synthesisObject).AddHistoryTable(commandky, Row, Col, decplaces, format, type)) {
                lastError = ((AlarmHistoryViewLogic)synthesisObject).LastError;
                return false;
            }

            bool bret = ((AlarmHistoryViewLogic)synthesisObject).AddSubCodeMessageTable(commandky, RowMessage, ColMessage);
            if (!bret) {
                lastError = ((AlarmHistoryViewLogic)synthesisObject).LastError;
            }
            return bret;
        }

        protected virtual bool ParseCodeCouse(XmlElement element)
        {
            // parse item
            string KeyName = element.GetAttribute("keyname");
            string CodeMan = element.GetAttribute("codeman");
            // The logic made here is registered only as initialize logic and gets no update
            // registration, unlike the history and reference-buffer elements.
            if (KeyName.Equals("") || CodeMan.Equals(""))
            {
                SetLastError(290);
                return false;
            }

            CodeManager codeMan = (CodeManager)doc.GetProperty(CodeMan);
            synthesisObject = new CodeCauseViewLogic2Impl((HistoryViewDataManager)vdataMan, codeMan);
            if (!vdataMan.AddInitializeLogic(KeyName, (IInitializeLogic)synthesisObject))
            {
                lastError = vdataMan.LastError;
                return false;
            }
            return base.Parse(element);
        }

        protected virtual bool ParseCodeMeasures(XmlElement element)
        {
            // parse item
            string KeyName = element.GetAttribute("keyname");
            string CodeMan = element.GetAttribute("codeman");
            if (KeyName.Equals("") || CodeMan.Equals(""))
            {
                SetLastError(290);
                return false;
            }

            CodeManager codeMan = (CodeManager)doc.GetProperty(CodeMan);
            // Same steps as codecouse, with CodeMeasuresViewLogic2Impl as the logic class.
            synthesisObject = new CodeMeasuresViewLogic2Impl((HistoryViewDataManager)vdataMan, codeMan);
            if (!vdataMan.AddInitializeLogic(KeyName, (IInitializeLogic)synthesisObject))
            {
                lastError = vdataMan.LastError;
                return false;
            }
            return base.Parse(element);
        }

        protected virtual bool ParseCodeDirectIo(XmlElement element)
        {
            // parse item
            string KeyName = element.GetAttribute("keyname");
            // codedirectio needs only keyname; no code manager is looked up.
            if (KeyName.Equals(""))
            {
                SetLastError(290);
                return false;
            }

            synthesisObject = new CodeDirectIoViewLogicImpl((HistoryViewDataManager)vdataMan);
            if (!vdataMan.AddInitializeLogic(KeyName, (IInitializeLogic)synthesisObject))
            {
                lastError = vdataMan.LastError;
                return false;
            }
            return base.Parse(element);
        }

        protected virtual bool ParseCodeNetIo(XmlElement element)
        {
            // parse item
            string KeyName = element.GetAttribute("keyname");
            if (KeyName.Equals(""))
            {
                SetLastError(290);
                return false;
            }

            // Matches codedirectio except for the logic class created.
            synthesisObject = new CodeNetIoViewLogicImpl((HistoryViewDataManager)vdataMan);
            if (!vdataMan.AddInitializeLogic(KeyName, (IInitializeLogic)synthesisObject))
            {
                lastError = vdataMan.LastError;
                return false;
            }
            return base.Parse(element);
        }

        protected virtual bool ParseBitDig2(XmlElement element)
        {
            // パース項目取得
            string KeyName = element.GetAttribute("keyname");
            // テキストXMLデータパース
            string bitNo = element.GetAttribute("bitno");
            // bitdig2 adds to the current synthesisObject instead of creating a new object. bitno
            // is passed on as text without being parsed.
            if (KeyName.Equals("") || bitNo.Equals(""))
            {
                SetLastError(290);
                return false;
            }

            // synthesisObject is cast to IResourceData and its error to ILastError, so it must
            // hold an object that implements both when this element is handled.
            bool bret = ((IResourceData)synthesisObject).AddResource(KeyName, bitNo);
            if (!bret)
            {
                lastError = ((ILastError)synthesisObject).LastError;
            }
            return bret;
        }

        private int GetLastError(int errorCode)
        {
            // Error codes are two fixed constants plus the local code. For example,
            // SetLastError(290) stores 433914146 and SetLastError(2562) stores 433916418.
            return 402653184 + 31260672 + errorCode;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
