/*
 * Parses an editdata element into an ExGridEditViewDataManager that is stored as a document
 * property, then dispatches each child element by name to the handlers registered in the
 * constructor. Most handlers pass the work to an EditParserUtil created in Parse and copy its
 * LastError on failure. Mode handling spans elements: modedata registers a mode and parses an
 * external file whose celldata and celldatas entries fill that mode's enable table, and modedef
 * later applies a mode to the registered cells. SetDocument must be called before Parse, which
 * reads doc.
 */
using System;
using System.Xml;
using MEXE02CommonLib;

namespace EditLib
{
    public class ExGridEditViewDataManagerParserImpl: ParserImpl, IDocumentSetter
    {
        protected const string CELLKEY_ROW = "ROW";
        protected const string CELLKEY_COL = "COL";
        protected IDocument doc;
        protected IEditDataManager editDataMan;
        protected ExGridEditViewDataManager editViewDataMan;
        protected EditParserUtil editUtil;
        protected RowController rowCon;
        protected string viewManagerName = "";

	    public ExGridEditViewDataManagerParserImpl()
	    {
            // Resource files and mode data files are also handed to base.Parse, so the same
            // element names apply inside them.
            parseElementTable.Add("loadlogic", new ParseElement(ParseLoadLogic));
            parseElementTable.Add("resource",  new ParseElement(ParseResource));
            parseElementTable.Add("resstring", new ParseElement(ParseResString));
            parseElementTable.Add("resvalue",  new ParseElement(ParseResValue));
            parseElementTable.Add("resvalues", new ParseElement(ParseResValues));
            parseElementTable.Add("modedata",  new ParseElement(ParseModeData));
            parseElementTable.Add("modedef",  new ParseElement(ParseModeDef));
            parseElementTable.Add("celldata",  new ParseElement(ParseCellData));
            parseElementTable.Add("celldatas",  new ParseElement(ParseCellDatas));
            parseElementTable.Add("rowcontroller", new ParseElement(ParseRowController));
            parseElementTable.Add("datadef", new ParseElement(ParseDataDef));
	    }

        #region IDocumentSetter メンバ

        public void SetDocument(IDocument doc)
        {
            this.doc = doc;
            // xmlRootPath is the base directory that ParseModeData joins with each file attribute.
            this.xmlRootPath = doc.XmlRootPath;
        }

        #endregion

        #region Parserインタフェース
        public override bool Parse(XmlElement element)
        {

            lastError = 0;

            // Only an editdata root is accepted, with code 289 otherwise; a missing dataname,
            // viewmanname or keyname gives 290.
            if (element.Name != "editdata")
            {
                SetLastError(289);
                return false;
            }

            string dataName    = element.GetAttribute("dataname");
            string viewManName = element.GetAttribute("viewmanname");
            string keyName     = element.GetAttribute("keyname");

            if (dataName.Equals("") || viewManName.Equals("") || keyName.Equals(""))
            {
                SetLastError(290);
                return false;
            }

            // The edit data manager must already be a document property under dataname; a value of
            // another non-null type makes the cast throw.
            this.editDataMan = (IEditDataManager)doc.GetProperty(dataName);
            this.viewManagerName = viewManName;

            // A new view data manager is made on each Parse call and stored under keyname before
            // the children are parsed, so the children fill the same instance the document holds.
            editViewDataMan = new ExGridEditViewDataManager(editDataMan);
            bool ret = doc.SetProperty(keyName, editViewDataMan);
            if (!ret)
            {
                lastError = ((ILastError)doc).LastError;
                return ret;
            }

            this.editUtil = new EditParserUtil(this.doc);
            util = this.editUtil;

            ret = base.Parse(element);

            return ret;
        }

        public override object GetParseSynsesisObject()
        {
            return editViewDataMan;
        }
        #endregion

        #region 各要素のパース処理
        protected virtual bool ParseCellData(XmlElement element)
        {
            try
            {
                string col = element.GetAttribute("col");
                string row = element.GetAttribute("row");
                string enable = element.GetAttribute("enable");

                if (col.Equals("") || row.Equals("") || enable.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }

                int colNum = Convert.ToInt32(col);
                int rowNum = Convert.ToInt32(row);
                // Adds to the mode made current by the last modedata or modedef element; any
                // exception in this block, including bad numbers or booleans, becomes code 864.
                string logicKey = this.editUtil.MakeLogicKey(colNum, rowNum);
                bool nenable = Boolean.Parse(enable);

                if (!editViewDataMan.AddCellEnable(logicKey, nenable))
                {
                    this.lastError = this.editViewDataMan.LastError;
                    return false;
                }

                return true;
            }
            catch
            {
                SetLastError(864);
                return false;
            }
        }

        protected virtual bool ParseCellDatas(XmlElement element)
        {
            try
            {
                string col = element.GetAttribute("col");
                string rows = element.GetAttribute("rows");
                string enable = element.GetAttribute("enable");

                if (col.Equals("") || rows.Equals("") || enable.Equals(""))
                {
                    SetLastError(290);
                    return false;
                }

                int colNum = Convert.ToInt32(col);
                int[] rowArray = this.editUtil.MakeArray(rows);

                bool nenable = Boolean.Parse(enable);

                // Inclusive range, e.g. MakeArray giving {1,3} adds the same enable value for rows
                // 1, 2 and 3, stopping at the first key the mode already has.
                for (int rownum = rowArray[0]; rownum <= rowArray[1]; rownum++)
                {
                    string logicKey = this.editUtil.MakeLogicKey(colNum,rownum);
                    if (!editViewDataMan.AddCellEnable(logicKey, nenable))
                    {
                        this.lastError = this.editViewDataMan.LastError;
                        return false;
                    }
                }

                return true;
            }
            catch
            {
                SetLastError(864);
                return false;
            }
        }

        protected virtual bool ParseLoadLogic(XmlElement element)
        {
            bool ret = true;

            // Without keyname the logic is loaded as grid cells using rowCon, which stays null
            // unless a rowcontroller element with create=true came earlier. With keyname it goes
            // through ParserUtil.LoadLogic, and only a null result counts as failure.
            if (element.GetAttribute("keyname").Equals(""))
            {
                ret = this.editUtil.ParseLoadLogic(element, editViewDataMan, editDataMan, viewManagerName, rowCon);
                if (!ret)
                {
                    lastError = editUtil.LastError;
                }
            }
            else
            {
                ParserUtil util = new ParserUtil(doc);
                object parseObj = util.LoadLogic(element);
                if (parseObj == null)
                {
                    lastError = util.LastError;
                    return false;
                }
            }

            return ret;
        }

        protected virtual bool ParseResource(XmlElement element)
        {
            XmlDocument xmldoc = null;
            if (!editUtil.ParseResource(element, out xmldoc))
            {
                this.lastError = this.editUtil.LastError;
                return false;
            }

            // The resource's root is dispatched through the same handler table, so its children
            // are parsed as if they appeared here.
            return base.Parse(xmldoc.DocumentElement);
        }

        protected virtual bool ParseResString(XmlElement element)
        {
            bool ret = this.editUtil.ParseResString(element, editViewDataMan);
            if (!ret)
            {
                this.lastError = this.editUtil.LastError;
            }

            return ret;
        }

        protected virtual bool ParseResValue(XmlElement element)
        {
            bool ret = this.editUtil.ParseResValue(element, editViewDataMan);
            if (!ret)
            {
                this.lastError = this.editUtil.LastError;
            }

            return ret;
        }

        protected virtual bool ParseResValues(XmlElement element)
        {
            bool ret = this.editUtil.ParseResValues(element, editViewDataMan);
            if (!ret)
            {
                this.lastError = this.editUtil.LastError;
            }

            return ret;
        }

        protected virtual bool ParseModeData(XmlElement element)
        {
            int mode = this.editUtil.GetAttrAsInt(element, "mode");
            if (this.editUtil.LastError != 0)
            {
                this.lastError = this.editUtil.LastError;
                return false;
            }

            // Registering makes the new mode current, so celldata entries in the file below fill
            // it.
            this.editViewDataMan.AddMode(mode);

            // The path is the root path, a backslash and the file attribute, e.g. root C:\data and
            // file m1.xml give C:\data\m1.xml.
            string filePath = this.xmlRootPath + "\\" + element.GetAttribute("file");
            XmlDocument doc = new XmlDocument();
            // A null resolver stops the loader from fetching external DTDs or entities the file
            // refers to.
            doc.XmlResolver = null;
            try
            {
                doc.Load(filePath);
            }
            catch
            {
                // Any load failure, missing file or malformed XML alike, becomes code 288.
                SetLastError(288);
                return false;
            }

            // The root element is taken as the mode data, whatever nodes come before it.
            XmlElement dataElement = doc.DocumentElement;
            if (dataElement.LocalName != "data")
            {
                SetLastError(289);
                return false;
            }

            return base.Parse(dataElement);
        }

        protected virtual bool ParseModeDef(XmlElement element)
        {
            string mode = element.GetAttribute("mode");
            if (mode.Equals(""))
            {
                SetLastError(290);
                return false;
            }

            try
            {
                int modeNum = Convert.ToInt32(mode);
                // ChangeMode sets Enable only on cells already in the logic table, so cells
                // registered by later elements are not touched by this call.
                bool ret = this.editViewDataMan.ChangeMode(modeNum);
                if (!ret)
                {
                    lastError = this.editViewDataMan.LastError;
                }
                return ret;
            }
            catch
            {
                SetLastError(864);
                return false;
            }

        }

        protected virtual bool ParseRowController(XmlElement element)
        {
            try
            {
                string create = element.GetAttribute("create");
                if (create.Equals(""))
                {
                    // A missing create attribute is reported as 289 here; create=false succeeds
                    // without creating anything.
                    SetLastError(289);
                    return false;
                }

                bool createRowCon = Boolean.Parse(create);
                if (createRowCon)
                {
                    // The controller is kept in rowCon for later loadlogic elements and registered
                    // with the view data manager.
                    this.rowCon = new RowController(this.editViewDataMan);
                    this.editViewDataMan.AddRowController(this.rowCon);
                }

                return true;
            }
            catch
            {
                SetLastError(864);
                return false;
            }
        }

        protected virtual bool ParseDataDef(XmlElement element)
        {
            string funcName = element.GetAttribute("funcname");

            if (funcName.Equals(""))
            {
                SetLastError(290);
                return false;
            }

            editViewDataMan.FuncName = funcName;

            return true;
        }
        #endregion

        /// <summary>
        /// Same scheme as the other classes with this class's own second offset; e.g. 290 becomes
        /// 134480162.
        /// </summary>
        private int GetLastError(int errorCode)
        {
            return errorCode + 134217728 + 262144;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
