using System;
using System.Collections.Generic;
using AxMSFlexGridLib;
using System.Collections;
using System.Windows.Forms;
using MEXE02CommonLib;


namespace EditLib
{
    /// <summary>
    /// GridEditViewDataManager.
    /// </summary>
    public class GridEditViewDataManager : ILastError, IMemoryRelease, IGetCellObject
    {
        /// <summary>
        /// Keys have the form "ROW{row}COL{col}" in data coordinates, which exclude the fixed rows
        /// and columns; see GetCellObject.
        /// </summary>
        protected Hashtable cellLogicTable = new Hashtable();   // CELLlogic
        protected Hashtable initilaizeLgcTable = new Hashtable();   // initializeLogic
        /// <summary>
        /// One object that implements both interfaces is stored in both tables.
        /// </summary>
        protected Hashtable regLgcList = new Hashtable();   // registryLogic
        protected int lastError;

        /// <summary>
        /// IEditDataManager
        /// </summary>
        protected IEditDataManager editDataMan;

        protected const string CELLKEY_ROW = "ROW";
        protected const string CELLKEY_COL = "COL";

        protected Hashtable defColWidthTable = new Hashtable();   // DefaultColwidth

        protected RowController rowCon;

        protected ContainerControl view;

        /// <summary>
        /// Method name
        /// </summary>
        protected string funcName = "";

        /// <summary>
        /// Processing to treat the view is managed.
        /// </summary>
        /// <param name="editDataMan">editDataMan</param>
        public GridEditViewDataManager(IEditDataManager editDataMan)
        {
            this.editDataMan = editDataMan;
        }


        /// <summary>
        /// CELLLogic is registered.
        /// </summary>
        /// <param name="key">key</param>
        /// <param name="o">cellLogic</param>
        public virtual Boolean AddCellLogic(string key, object o)
        {
            // Clears any earlier error, so LastError is 0 after a successful add.
            lastError = 0;
            if (o == null || key == null)
            {
                SetLastError(480);
                return false;
            }

            // A duplicate key replaces the earlier cell logic.
            if (cellLogicTable.ContainsKey(key))
            {
                cellLogicTable[key] = o;    // interface
            }
            else
            {
                cellLogicTable.Add(key, o);    // interface
            }
            return true;
        }

        /// <summary>
        /// Logic is registered.
        /// </summary>
        /// <param name="key">key</param>
        /// <param name="o">cellLogic</param>
        public virtual Boolean AddLogic(string key, object o)
        {
            lastError = 0;
            // key is not checked here; a null key makes Hashtable throw ArgumentNullException when
            // the key is looked up.
            if (o == null)
            {
                SetLastError(480);
                return false;
            }

            // Initialize logic
            if (o is IInitializeLogic)
            {
                if (initilaizeLgcTable.ContainsKey(key))
                {
                    initilaizeLgcTable[key] = o;    // interface
                }
                else
                {
                    initilaizeLgcTable.Add(key, o);    // interface
                }
            }

            // Registry logic
            if (o is IRegistryLogic)
            {
                if (regLgcList.Contains(key))
                {
                    regLgcList[key] = o;    // interface
                }
                else
                {
                    regLgcList.Add(key, o);    // interface
                }
            }

            return true;
        }


        /// <summary>
        /// Copy from the view.
        /// </summary>
        /// <param name="axMsFlexGrid">AxMSFlexGrid</param>
        /// <returns>Success=true Failed=false</returns>
        public virtual Boolean Copy(AxMSFlexGrid axMsFlexGrid)
        {
            MSFlexGridUtil.CopyToClipboard(axMsFlexGrid);
            return true;
        }

        /// <summary>
        /// Data is pasted to the view.
        /// </summary>
        /// <param name="axMsFlexGrid">AxMSFlexGrid</param>
        /// <returns>Success=true Failed=false</returns>
        public virtual Boolean Paste(AxMSFlexGrid axMsFlexGrid)
        {
            string[][] pasteData = null;
            ArrayList setDataList = new ArrayList();

            //Data acquisition in the clipboard
            if (!MSFlexGridUtil.CreatePasteDataFromClipboard(axMsFlexGrid, ref pasteData))
            {
                SetLastError(4257);
                return false;
            }

            // The paste anchor is the top-left corner of the selection, whatever the drag
            // direction, converted to data coordinates.
            int col = axMsFlexGrid.Col;
            int row = axMsFlexGrid.Row;

            if (col > axMsFlexGrid.ColSel)
            {
                col = axMsFlexGrid.ColSel;
            }
            if (row > axMsFlexGrid.RowSel)
            {
                row = axMsFlexGrid.RowSel;
            }
            col = col - axMsFlexGrid.FixedCols;
            row = row - axMsFlexGrid.FixedRows;

            for (int i = 0; i < pasteData.Length; i++)
            {
                string[] strRow = pasteData[i];
                for (int j = 0; j < strRow.Length; j++)
                {
                    object cellLogic = GetCellObject(col + i, row + j);

                    // Disabled or missing cells are skipped silently; the rest are still pasted.
                    if ((cellLogic != null) && ((CellInfo)(cellLogic)).Enable)
                    {
                        DataItem setData = new DataItem();
                        int gid = ((CellInfo)(cellLogic)).Id;
                        setData.Gid = gid;  //Gid

                        // The first conversion error ends the paste before SetValue, so none of
                        // the pasted values are stored.
                        int setVal = ((CellInfo)(cellLogic)).ConvertToDocData(strRow[j]);
                        if (((CellInfo)(cellLogic)).LastError != 0)
                        {
                            lastError = ((CellInfo)(cellLogic)).LastError;
                            return false;
                        }
                        setData.Val = setVal;

                        setDataList.Add(setData);
                    }

                }
            }

            // Selection is stretched to the size of the pasted block, using the first row's
            // length; with Col > ColSel the stretch goes the other way to keep the drag direction.
            string[] paust = pasteData[0];

            int colSelGap = pasteData.Length - 1;
            int rowSelGap = paust.Length - 1;

            if (axMsFlexGrid.Col > axMsFlexGrid.ColSel)
            {
                colSelGap = colSelGap * -1;
            }
            if (axMsFlexGrid.Row > axMsFlexGrid.RowSel)
            {
                rowSelGap = rowSelGap * -1;
            }

            axMsFlexGrid.ColSel = axMsFlexGrid.Col + colSelGap;
            axMsFlexGrid.RowSel = axMsFlexGrid.Row + rowSelGap;

            // All collected values go to the data manager in one call.
            bool ret = editDataMan.SetValue(setDataList);
            if (!ret)
            {
                lastError = ((DataManagerBaseImpl)editDataMan).LastError;
            }

            return ret;
        }

        /// <summary>
        /// Entrie cell is selected.
        /// </summary>
        /// <param name="axMsFlexGrid">AxMSFlexGrid</param>
        /// <returns>Success=true Failed=false</returns>
        public virtual Boolean SelectAll(AxMSFlexGrid axMsFlexGrid)
        {
            MSFlexGridUtil.SelectAll(axMsFlexGrid);
            return true;
        }

        /// <summary>
        /// Selected part is initialized.
        /// </summary>
        /// <param name="axMsFlexGrid">axMsFlexGrid</param>
        /// <returns>Success=true Failed=false</returns>
        public virtual Boolean InitializeParts(AxMSFlexGrid axMsFlexGrid)
        {
            bool ret = true;

            ArrayList gidList = new ArrayList();

            // Selection bounds in data coordinates, swapped so that St <= Ed.
            int colSt = axMsFlexGrid.Col - axMsFlexGrid.FixedCols;
            int colEd = axMsFlexGrid.ColSel - axMsFlexGrid.FixedCols;
            int rowSt = axMsFlexGrid.Row - axMsFlexGrid.FixedRows;
            int rowEd = axMsFlexGrid.RowSel - axMsFlexGrid.FixedRows;

            if (colSt > colEd)
            {
                colSt = axMsFlexGrid.ColSel - axMsFlexGrid.FixedCols;
                colEd = axMsFlexGrid.Col - axMsFlexGrid.FixedCols;
            }
            if (rowSt > rowEd)
            {
                rowSt = axMsFlexGrid.RowSel - axMsFlexGrid.FixedRows;
                rowEd = axMsFlexGrid.Row - axMsFlexGrid.FixedRows;
            }

            for (int x = colSt; x <= colEd; x++)
            {
                for (int y = rowSt; y <= rowEd; y++)
                {
                    object cellLogic = GetCellObject(x, y);
                    // Cells already at their default are left out; when nothing is left,
                    // InitializeValue is not called. The method returns true in every case.
                    if ((cellLogic != null) && (!((CellInfo)cellLogic).IsDefault))
                    {
                        gidList.Add(((CellInfo)cellLogic).Id);
                    }
                }
            }

            if (gidList.Count != 0)
            {
                editDataMan.InitializeValue(gidList);
            }
            
            return ret;
        }

        /// <summary>
        /// CELLlogic of position(row,col) is acquired.
        /// </summary>
        /// <param name="col">Column</param>
        /// <param name="row">Row</param>
        /// <returns>CELLlogic</returns>
        public virtual object GetCellObject(Int32 col, Int32 row)
        {
            // For row 2, col 5 the key is "ROW2COL5". An unknown key gives null from Hashtable.
            string key = CELLKEY_ROW + row.ToString() + CELLKEY_COL + col.ToString();

            return cellLogicTable[key];
        }

        /// <summary>
        /// CellLogic is acquired from parameterGid.
        /// </summary>
        /// <param name="gid">Gid</param>
        /// <returns>CELLlogic</returns>
        public virtual object GetCellObject(int gid)
        {
            object ret = null;

            // Linear search over all cells in hash order. With duplicate ids, any matching cell
            // may be returned; with no match, null is returned.
            IDictionaryEnumerator enumerator = cellLogicTable.GetEnumerator();
            while (enumerator.MoveNext())
            {
                ret = enumerator.Value;
                if (ret != null)
                {
                    if (((CellInfo)(ret)).Id == gid)
                    {
                        break;
                    }
                    ret = null;
                }
            }

            return ret;
        }

        /// <summary>
        /// Entire area of the view is updated.
        /// </summary>
        /// <param name="axMSFlexGrid">AxMSFlexGrid</param>
        /// <param name="viewController">ViewController</param>
        /// <returns>Success=true Failed=false</returns>
        public virtual bool UpdateAllCell(AxMSFlexGrid axMSFlexGrid, GridEditViewController viewController)
        {
            bool ret = true;
            // Each failing cell overwrites lastError, so only the last failure is kept, while
            // later cells are still updated.
            this.lastError = 0;     // 0:normal

            if (rowCon != null)
            {
                // IsDefault marks are cleared before a full update, so the cells mark them again.
                rowCon.ClearIsDefault();
            }

            foreach (CellInfo cellLogic in cellLogicTable.Values)
            {
                if (cellLogic != null)
                {
                    cellLogic.ViewController = viewController;
                    if (!cellLogic.Update(axMSFlexGrid))
                    {
                        this.lastError = cellLogic.LastError;
                        ret = false;
                    }
                }
                else  // cellLogic == null
                {
                    // A null entry ends the update at once, leaving the remaining cells not
                    // updated.
                    return false;
                }
            }
            return ret;
        }

        /// <summary>
        /// Column part of the view is updated.
        /// </summary>
        /// <param name="axMSFlexGrid">AxMSFlexGrid</param>
        /// <param name="viewController">ViewController</param>
        /// <param name="row">Row</param>
        /// <param name="col">Array of Col</param>
        /// <returns>Success=true Failed=false</returns>
        public virtual bool UpdatePartsCell(AxMSFlexGrid axMSFlexGrid, GridEditViewController viewController, int row, UInt32[] col)
        {
            bool ret = true;
            this.lastError = 0;

            // col holds data column indexes in the given row; entries with no CellInfo are
            // skipped.
            foreach (UInt32 curCol in col)
            {
                object cellLogic = this.GetCellObject((int)curCol, row);

                if (cellLogic is CellInfo)
                {
                    ((CellInfo)cellLogic).ViewController = viewController;
                    if (!((CellInfo)cellLogic).Update(axMSFlexGrid))
                    {
                        this.lastError = ((CellInfo)cellLogic).LastError;
                        ret = false;
                    }

                    if (rowCon != null)
                    {
                        rowCon.UpdateIsDefault(row, (int)curCol, false, axMSFlexGrid);
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Character string of the longest Width is acquired among the text character strings contained in
        /// CELLLogic which exists at col,row. No Initializebit probabilistically is set to
        /// The character string where an indefinite part exists.
        /// </summary>
        /// <param name="col">Column</param>
        /// <param name="row">Row</param>
        /// <returns>Character string</returns>
        public virtual String GetMaxLengthString(Int32 col, Int32 row)
        {
            string ret = "";

            CellInfo cellLogic = (CellInfo)GetCellObject(col, row);
            if (cellLogic == null)
            {
                // A missing cell sets an error and returns "", which measures to zero width.
                SetLastError(4259);
            }
            else
            {
                ret = cellLogic.MaxLengthString;
            }

            return ret;
        }

        /// <summary>
        /// The Height parameter height of the control is acquired.
        /// </summary>
        /// <param name="col">Column</param>
        /// <param name="row">Row</param>
        /// <returns>Height</returns>
        public virtual int GetControllHight(Int32 col, Int32 row)
        {
            int ret = 0;

            CellInfo cellLogic = (CellInfo)GetCellObject(col, row);
            if (cellLogic == null)
            {
                // A missing cell sets an error and returns height 0, which leaves the running
                // maximum as it is.
                SetLastError(4259);
            }
            else
            {
                ret = cellLogic.ControllHight;
            }

            return ret;
        }

        /// <summary>
        /// Line selection controller is registered.
        /// </summary>
        /// <param name="rowCon">RowController</param>
        public virtual void AddRowController(RowController rowCon)
        {
            this.rowCon = rowCon;
        }

        /// <summary>
        /// Line selection controller is acquired.
        /// </summary>
        /// <returns>RowController</returns>
        public virtual RowController GetRowController()
        {
            return rowCon;
        }

        /// <summary>
        /// Width of the column to start in 0 from idx is registered.
        /// </summary>
        /// <param name="idx">Number of times</param>
        /// <param name="width">Width</param>
        /// <returns>Success=true Failed=false</returns>
        public virtual Boolean AddDefColWidth(int idx, int width)
        {
            // idx is a data column index starting at 0; a second call for the same idx overwrites
            // the width.
            if (defColWidthTable.ContainsKey(idx))
            {
                defColWidthTable[idx] = width;
            }
            else
            {
                defColWidthTable.Add(idx, width);
            }
            return true;
        }

        /// <summary>
        /// Width of the column to start in 0 from idx is acquired.
        /// </summary>
        /// <param name="idx">Number of times</param>
        /// <returns>The width of the registration, the width unregistered=-1</returns>
        public virtual int GetDefColWidth(int idx)
        {
            if (defColWidthTable.ContainsKey(idx))
            {
                return (int)defColWidthTable[idx];
            }
            // -1 means no width is registered, and the caller then sizes the column from its
            // content.
            return -1;
        }

        /// <summary>
        /// View is set.
        /// </summary>
        public virtual void SetView(ContainerControl view)
        {
            this.view = view;
        }

        /// <summary>
        /// View initialization
        /// </summary>
        /// <returns>true:Success false:Failed</returns>
        public virtual bool InitializeView()
        {
            bool ret = true;

            // Only direct children of the view are matched, by control name, against the
            // initialize table. SetView must be called first.
            IEnumerator enumerator = view.Controls.GetEnumerator();
            while (enumerator.MoveNext())
            {
                System.Windows.Forms.Control control = ((System.Windows.Forms.Control)enumerator.Current);
                IInitializeLogic initialize = (IInitializeLogic)initilaizeLgcTable[control.Name];

                if (initialize != null)
                {
                    ret = initialize.Initialize(control);
                    if (!ret)
                    {
                        this.lastError = ((ILastError)initialize).LastError;
                        // The first initialize failure stops the loop, but registry reading below
                        // still runs.
                        break;
                    }
                }
            }

            // ReadRegistry results are not checked here.
            foreach (IRegistryLogic registryLogic in regLgcList.Values)
            {
                registryLogic.ReadRegistry();
            }

            return ret;
        }

        /// <summary>
        /// Registry is written.
        /// </summary>
        /// <returns>true:Success false:Failed</returns>
        public virtual bool WriteRegistry()
        {
            bool ret = true;

            foreach (IRegistryLogic registryLogic in regLgcList.Values)
            {
                ret = registryLogic.WriteRegistry();
                // The first write failure stops the loop, and later registry logic is not written.
                if (!ret)
                {
                    this.lastError = ((ILastError)registryLogic).LastError;
                    break;
                }
            }

            return ret;
        }

        /// <summary>
        /// Method name
        /// </summary>
        public virtual string FuncName
        {
            get
            {
                return funcName;
            }
            set
            {
                funcName = value;
            }
        }

        /// <summary>
        /// Error number is obtained.
        /// </summary>
        public virtual int LastError
        {
            get
            {
                return this.lastError;
            }
        }

        /// <summary>
        /// Error number is obtained.
        /// </summary>
        /// <param name="errorCode">errorCode</param>
        /// <returns>Error number</returns>
        private Int32 GetLastError(Int32 errorCode)
        {
            // Offset for this class; for example 480 becomes 134611424.
            return errorCode + 134217728 + 393216;
        }

        /// <summary>
        /// Error number is set.
        /// </summary>
        /// <param name="errorCode">errorCode</param>
        private void SetLastError(Int32 errorCode)
        {
            lastError = GetLastError(errorCode);
        }

        /// <summary>
        /// It is called when class is released.
        /// </summary>
        public virtual void MemoryRelease()
        {
            MemoryRelease memRelease = new MemoryRelease();
            memRelease.MemRelease(this);
        }
    }
}
