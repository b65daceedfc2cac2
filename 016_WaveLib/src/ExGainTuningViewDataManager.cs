/*
 * Connects gain-tuning and channel-setting views to a document data manager and drives an
 * MSFlexGrid of value cells. AddView stores the views and, once the gain view is present,
 * InitializeView reads registry-backed settings and runs the initialize logic registered for each
 * control name on the view's control tree; each Initialize call ends in Update, which runs the
 * registered update logic. Cell objects live in a table keyed by data-grid row and column. The
 * grid operations (select all, copy, paste, reset selected parts) map the grid selection onto
 * those cells and pass part ids or values on to the document manager. Failures are reported
 * through lastError as a base code widened by SetLastError, not by exceptions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using BitmapResourceLib;
using MEXE02CommonLib;
using AxMSFlexGridLib;

namespace WaveLib
{
    /// <summary>
    /// Data Manager class of Gain Tuning.
    /// </summary>
    public class ExGainTuningViewDataManager : ExWaveViewDataManager, IGetCellObject
    {
        //==============================================================================
        // members
        //==============================================================================

        [DllImport("user32.dll", EntryPoint = "OpenClipboard")]
        static extern bool OpenClipboard(int hWndNewOwner);
        [DllImport("user32.dll", EntryPoint = "EmptyClipboard")]
        static extern bool EmptyClipboard();
        [DllImport("user32.dll", EntryPoint = "CloseClipboard")]
        static extern bool CloseClipboard();

        /// <summary>
        /// Prefixes of the cell table key; GetCellObject joins them with the row and column numbers
        /// in that order.
        /// </summary>
        protected const string CELLKEY_ROW = "ROW";
        protected const string CELLKEY_COL = "COL";
        /// <summary>
        /// Cell objects keyed by the row/column string, in data coordinates that leave out the
        /// grid's fixed rows and columns. AddCellLogic replaces an existing entry, and the grid
        /// operations cast the entries to ValueCellInfo.
        /// </summary>
        protected Hashtable cellLogicTable = new Hashtable();
        /// <summary>
        /// Default column widths keyed by boxed column index; GetDefColWidth returns -1 for any
        /// index never added.
        /// </summary>
        protected Hashtable defColWidthTable = new Hashtable();
        /// <summary>
        /// Created once in the constructor with this manager; UpdateAllCell clears its default
        /// marks before the cells redraw.
        /// </summary>
        protected RowController rowCon;

        //==============================================================================
        // constructors
        //==============================================================================
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="dataMan">[in] Data manager of document</param>
        public ExGainTuningViewDataManager(IWaveDataManager dataMan) : base(dataMan)
        {
            rowCon = new RowController(this);
        }

        /// <summary>
        /// The controller of the grid's rows (default-value marks), handed to the cells.
        /// </summary>
        public RowController RowController
        {
            get { return rowCon; }
        }

        //==============================================================================
        // protected void methods
        //==============================================================================
        /// <summary>
        /// Get function logic from function name.
        /// </summary>
        /// <param name="funcKeyName">[in] target function key name</param>
        /// <returns>target function logic</returns>
        public virtual IFunction GetFunction(string funcKeyName)
        {
            // Convert event name to function name.
            if (eventNameToFuncNameTable.ContainsKey(funcKeyName))
            {
                // An event name registered as an alias is swapped for its function name first; any
                // other key is looked up as it is.
                funcKeyName = (string)eventNameToFuncNameTable[funcKeyName];
            }

            // The Hashtable indexer yields null for an unknown key, so an unregistered name
            // returns null rather than throwing.
            return (IFunction)functionTable[funcKeyName];
        }

        /// <summary>
        /// Add view to view manager.
        /// </summary>
        /// <param name="view">[in] Propery setting view</param>
        /// <returns>TRUE:succeeded, FALSE:failed</returns>
        public override bool AddView(UserControl view)
        {
            // Cleared first so that LastError afterwards reflects only this call.
            lastError = 0;

            if (view == null)
            {
                // A null view is refused before any stored view changes.
                SetLastError(0x001E5);
                return false;
            }

            // A view may match either type or neither. A view of neither type is stored nowhere,
            // but the call still runs InitializeView and returns its result when a gain view was
            // added earlier.
            if (view is ExGainTuningView)
            {
                exWaveView = (ExGainTuningView)view;
            }

            if (view is ExChSettingView)
            {
                exChView = (ExChSettingView)view;
            }

            // Initialization waits for the gain-tuning view, since InitializeView walks its
            // controls. Adding the channel view afterwards runs the whole initialization again, so
            // its controls are covered too.
            if (exWaveView != null)
            {
                if (!InitializeView())
                {
                    // Replaces whatever code InitializeView set with this general failure code.
                    SetLastError(0x001E1); // mistaken by this.InitializeView
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Initialize view.
        /// </summary>
        /// <returns>TRUE:succeeded, FALSE:failed</returns>
        public override bool InitializeView()
        {
            bool ret = true;

            // Initialize data
            if (!InitializeData())
            {
                SetLastError(0x001E1); // mistaken by this.InitializeData
                return false;
            }

            // Initialize Controller
            IDictionaryEnumerator logicEnum = regLgcList.GetEnumerator();
            // Every registry logic reads its settings even after one has failed; the method then
            // returns false, with lastError from the last failure seen.
            while (logicEnum.MoveNext())
            {
                IRegistryLogic regLgc = (IRegistryLogic)logicEnum.Value;
                if (!regLgc.ReadRegistry())
                {
                    lastError = regLgc.LastError;
                    ret = false;
                }
            }

            // Initialize Component
            // Initialize each control.
            IEnumerator ctrlEnum = exWaveView.Controls.GetEnumerator();
            // The walk covers the top-level controls and their direct children, and for a
            // TabControl also the controls on each page and their children; deeper controls are
            // not reached. Each Initialize call also runs a full Update.
            while (ctrlEnum.MoveNext())
            {
                Control ctrl = (Control)ctrlEnum.Current;
                Initialize(ctrl);
                if (ctrl.Controls != null)
                {
                    IEnumerator ctrlsEnum = ctrl.Controls.GetEnumerator();
                    while (ctrlsEnum.MoveNext())
                    {
                        Control ctrls = (Control)ctrlsEnum.Current;
                        Initialize(ctrls);
                    }
                }
                // Check object is TabControl.
                if (ctrl is TabControl)
                {
                    // Tab pages are direct children of the TabControl, so each page itself was
                    // already initialized by the loop above; this loop adds the page contents and
                    // their children.
                    foreach (TabPage tabPage in ((TabControl)ctrl).TabPages)
                    {
                        if (tabPage != null)
                        {
                            IEnumerator ctrlsEnum2 = tabPage.Controls.GetEnumerator();
                            while (ctrlsEnum2.MoveNext())
                            {
                                Control ctrls = (Control)ctrlsEnum2.Current;
                                Initialize(ctrls);
                                IEnumerator ctrlsEnum3 = ctrls.Controls.GetEnumerator();
                                while (ctrlsEnum3.MoveNext())
                                {
                                    Control ctrls2 = (Control)ctrlsEnum3.Current;
                                    Initialize(ctrls2);
                                }
                            }
                        }
                    }
                }
            }
            // The channel-setting view gets only two levels: its controls and their direct
            // children.
            if (exChView != null)
            {
                IEnumerator ctrlExChEnum = exChView.Controls.GetEnumerator();
                while (ctrlExChEnum.MoveNext())
                {
                    Control ctrl = (Control)ctrlExChEnum.Current;
                    Initialize(ctrl);
                    if (ctrl.Controls != null)
                    {
                        IEnumerator ctrlsEnum = ctrl.Controls.GetEnumerator();
                        while (ctrlsEnum.MoveNext())
                        {
                            Control ctrls = (Control)ctrlsEnum.Current;
                            Initialize(ctrls);
                        }
                    }
                }
            }
            // Only registry read failures affect the result, since Initialize always returns true.
            return ret;
        }

        /// <summary>
        /// Initialize view when set data.
        /// </summary>
        /// <param name="ctrl">[in] target controll</param>
        /// <returns>TRUE:succeeded, FALSE:failed</returns>
        public override bool Initialize(Control ctrl)
        {
            // set display mode
            isSetDisable = true;

            // Initialize each control.
            IInitializeLogic initializeLgc = (IInitializeLogic)initializeLgcTable[ctrl.Name];
            // The logic is found by the control's Name. A control without registered logic is
            // skipped but still triggers the redraw and Update below. isSetDisable is true only
            // around this lookup and call, and is reset before Update runs.
            if (initializeLgc != null)
            {
                initializeLgc.Initialize(ctrl);
            }

            // clear display mode
            isSetDisable = false;

            Invalidate();
            // Update runs every registered update logic, so initializing N controls during
            // InitializeView updates all of them N times.
            Update();

            return true;
        }

        /// <summary>
        /// Update component value.
        /// </summary>
        /// <returns>TRUE:succeeded, FALSE:failed</returns>
        public override bool Update()
        {
            IUpdateLogic updateLgc = null;
            bool ret = true;
            // Update each control.
            IDictionaryEnumerator logicEnum = updateLgcTable.GetEnumerator();
            // Each logic is run with the control of the same name found anywhere in the gain
            // view's tree. The first failing logic stops the loop, and its LastError is kept.
            while (logicEnum.MoveNext())
            {
                updateLgc = (IUpdateLogic)logicEnum.Value;

                Control ctrl = null;
                CheckControls(exWaveView.Controls, (string)logicEnum.Key, out ctrl);
                ret = updateLgc.Update(ctrl);
                if (!ret)
                {
                    lastError = updateLgc.LastError;
                    break;
                }
            }
            Invalidate();

            // The tree is then walked again, so a logic whose control is found runs a second time;
            // the result of this second pass is not returned.
            UpdateViewCore(exWaveView, updateLgcTable);

            return ret;
        }

        /// <summary>
        /// Update component value core.
        /// </summary>
        /// <param name="paretCtrl">[in] parent control object</param>
        /// <param name="lgcTbl">[in] logic table</param>
        /// <returns>TRUE:succeeded, FALSE:failed</returns>
        protected virtual bool UpdateViewCore(Control paretCtrl, Hashtable lgcTbl)
        {
            bool ret = true;
            // Depth-first over the children. A control with a registered logic is updated and its
            // own children are skipped; a control without one is searched recursively.
            IEnumerator enumLogic = paretCtrl.Controls.GetEnumerator();
            while (enumLogic.MoveNext())
            {
                Control ctrlsInt = (Control)enumLogic.Current;
                IUpdateLogic tempUpdateLgc = (IUpdateLogic)lgcTbl[ctrlsInt.Name];
                if (tempUpdateLgc != null)
                {
                    ret = tempUpdateLgc.Update(ctrlsInt);
                    if (!ret)
                    {
                        lastError = tempUpdateLgc.LastError;
                        break;
                    }
                    continue;
                }

                if (ctrlsInt.Controls.Count > 0)
                {
                    // A failure deep in the tree stops the walk at every level, keeping the
                    // lastError set by the failing logic.
                    ret = UpdateViewCore(ctrlsInt, lgcTbl);
                    if (!ret)
                    {
                        break;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Check controlls.
        /// </summary>
        /// <param name="controlList">[in] object list</param>
        /// <param name="ctlname">[in] check this name</param>
        /// <param name="ctrl">[out] matched object</param>
        /// <returns>true: match, false: no match</returns>
        private bool CheckControls(Control.ControlCollection controlList, string ctlname, out System.Windows.Forms.Control ctrl)
        {
            bool ret = false;
            Control chkCtrl = null;

            IEnumerator ctrlEnum = controlList.GetEnumerator();
            ret = false;
            // Depth-first search by Name: a control is checked before its children, and the first
            // match in that order wins.
            while (ctrlEnum.MoveNext())
            {
                chkCtrl = (Control)ctrlEnum.Current;
                if (chkCtrl.Name == ctlname)
                {
                    ret = true;
                    break;
                }
                if (chkCtrl.Controls != null)
                {
                    // The recursive call writes into chkCtrl, so on a match the out value is the
                    // nested control rather than its parent.
                    ret = CheckControls(chkCtrl.Controls, ctlname, out chkCtrl);
                    if (ret)
                    {
                        break;
                    }
                }

            }

            // With no match, the out value is the last control visited rather than null; it is
            // null only when the list is empty.
            ctrl = chkCtrl;
            return ret;
        }

        #region Event handler
        /// <summary>
        /// Stop INSPECT process.
        /// </summary>
        public override void WaveStopLogic2()
        {
            // Clears the busy flag and stops the chattering timer, so no delayed restart from
            // MyClock follows the stop.
            waveBusyFlag = false;
            ((ExGainTuningView)exWaveView).StopLogic();
            timer.Stop();
        }

        /// <summary>
        /// Start INSPECT process.
        /// </summary>
        public override void WaveStartLogic2()
        {
            //------- off chattering ----
            timer.Stop();

            // The first call starts the view logic and marks it busy. A call while busy stops the
            // view logic and starts the timer, and MyClock restarts the logic on the tick; each
            // further call while busy stops and starts the timer again.
            if (!waveBusyFlag)
            {

                timer.Stop();
                waveBusyFlag = true;
                ((ExGainTuningView)exWaveView).StartLogic();
            }
            else
            {
                ((ExGainTuningView)exWaveView).StopLogic();
                timer.Start();
            }
        }

        /// <summary>
        /// Time out event for chattering.
        /// </summary>
        public override void MyClock(Object sender, EventArgs e)
        {
            int errCode = this.LastError;
            // The restart happens only when no error is recorded. Either way the timer is stopped,
            // so the tick acts once per start.
            if (lastError == 0)
            {
                waveBusyFlag = true;
                if (exWaveView is ExGainTuningView)
                {
                    ((ExGainTuningView)exWaveView).StartLogic();
                }
            }
            timer.Stop();
            return;
        }


        #endregion

        #region public method

        /// <summary>
        /// Initialize logic setting of component.
        /// </summary>
        /// <param name="keyname">[in] keyname</param>
        /// <param name="initializeLgc">[in] logic of initialize</param>
        /// <returns>TRUE:succeeded, FALSE:failed</returns>
        public bool AddInitializeLogic(string keyname, IInitializeLogic initializeLgc)
        {
            if (initializeLgc == null)
            {
                SetLastError(0x001E0); // invalid arg
                return false;
            }

            // The first logic registered under a name is kept and later ones are ignored, yet the
            // call still reports success. A null key makes ContainsKey throw
            // ArgumentNullException.
            if (!initializeLgcTable.ContainsKey(keyname))
            {
            initializeLgcTable.Add(keyname, initializeLgc);
            }

            return true;
        }

        /// <summary>
        /// Update logic setting of component.
        /// </summary>
        /// <param name="keyname">[in] keyname</param>
        /// <param name="updateLgc">[in] logic of update</param>
        /// <returns>TRUE:succeeded, FALSE:failed</returns>
        public bool AddUpdateLogic(string keyname, IUpdateLogic updateLgc)
        {
            if (updateLgc == null)
            {
                SetLastError(0x001E0); // invalid arg
                return false;
            }

            // Same rule as AddInitializeLogic: the first registration for a name wins and
            // duplicates still return true.
            if (!updateLgcTable.ContainsKey(keyname))
            {
            updateLgcTable.Add(keyname, updateLgc);
            }

            return true;
        }

        /// <summary>
        /// Add logic to cell.
        /// </summary>
        /// <param name="key">[in] keyname</param>
        /// <param name="o">[in] cell logic</param>
        /// <returns>TRUE:succeeded, FALSE:failed</returns>
        public virtual bool AddCellLogic(string key, object o)
        {
            lastError = 0;

            if (o == null || key == null)
            {
                SetLastError(0x001E0); // 0x001E0:invalid arg.
                return false;
            }

            // Unlike the logic tables, a repeated key replaces the stored cell, so the last
            // registration wins.
            if (cellLogicTable.ContainsKey(key))
            {
                cellLogicTable[key] = o;
            }
            else
            {
                cellLogicTable.Add(key, o);
            }
            return true;
        }

        /// <summary>
        /// Add column width.
        /// </summary>
        /// <param name="idx">[in] column</param>
        /// <param name="width">[in] column width</param>
        /// <returns>TRUE:succeeded, FALSE:failed</returns>
        public virtual bool AddDefColWidth(int idx, int width)
        {
            // The last width wins for a repeated index; any int is accepted for both index and
            // width.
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
        /// Write registry.
        /// </summary>
        /// <returns>TRUE:succeeded, FALSE:failed</returns>
        public virtual bool WriteRegistry()
        {
            bool ret = true;
            IDictionaryEnumerator logicEnum = regLgcList.GetEnumerator();
            // Unlike the registry read in InitializeView, writing stops at the first failure, so
            // logics later in the table's order are not written.
            while (logicEnum.MoveNext())
            {
                IRegistryLogic regLgc = (IRegistryLogic)logicEnum.Value;
                ret = regLgc.WriteRegistry();
                if (!ret)
                {
                    lastError = regLgc.LastError;
                    break;
                }
            }

            return ret;
        }

        /// <summary>
        /// Get the value of cell.
        /// </summary>
        /// <param name="col">[in] column</param>
        /// <param name="row">[in] row</param>
        /// <returns>cell object</returns>
        public virtual object GetCellObject(Int32 col, Int32 row)
        {
            // Keys use data coordinates, so row 2, column 3 gives "ROW2COL3". Callers holding grid
            // positions must first subtract the fixed rows and columns.
            string tableKey = CELLKEY_ROW
                + row.ToString()
                + CELLKEY_COL
                + col.ToString();

            // A position without a cell yields null.
            return cellLogicTable[tableKey];
        }

        /// <summary>
        /// Get the width of default column.
        /// </summary>
        /// <param name="idx">[in] column</param>
        /// <returns>default column</returns>
        public virtual int GetDefColWidth(int idx)
        {
            if (defColWidthTable.ContainsKey((idx)))
            {
                return (int)defColWidthTable[idx];
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// Get the height of controll.
        /// </summary>
        /// <param name="col">[in] column</param>
        /// <param name="row">[in] row</param>
        /// <returns>cell height</returns>
        public virtual int GetControllHight(Int32 col, Int32 row)
        {
            int ret = 0;
            ValueCellInfo cell = (ValueCellInfo)GetCellObject(col, row);
            // A missing cell sets the invalid-operation code and returns 0. A 0 height is
            // therefore ambiguous without checking LastError.
            if (cell == null)
            {
                SetLastError(0x001301); // data manager:invalid operation.
            }
            else
            {
                ret = cell.ControllHight;
            }
            return ret;
        }

        /// <summary>
        /// Get the longest string of cell.
        /// </summary>
        /// <param name="col">[in] column</param>
        /// <param name="row">[in] row</param>
        /// <returns>max length string</returns>
        public virtual string GetMaxLengthString(Int32 col, Int32 row)
        {
            string ret = "";
            ValueCellInfo cell = (ValueCellInfo)GetCellObject(col, row);
            // Same pattern as GetControllHight: an empty string and the invalid-operation code
            // when no cell exists at that position.
            if (cell == null)
            {
                SetLastError(0x001301); // data manager:invalid operation.
            }
            else
            {
                ret = cell.MaxLengthString;
            }
            return ret;
        }

        /// <summary>
        /// Update Application.
        /// </summary>
        /// <returns>TRUE:succeeded, FALSE:failed</returns>
        public virtual bool UpdateAllCell(AxMSFlexGridLib.AxMSFlexGrid axMSFlexGrid, GridEditViewController viewController)
        {
            bool ret = true;
            lastError = 0;

            // The row controller's default marks are cleared before any cell redraws.
            if (rowCon != null)
            {
                rowCon.ClearIsDefault();
            }

            // Hashtable order is unspecified, so cells update in no fixed order. Each cell
            // receives the view controller before its Update call.
            foreach (ValueCellInfo cell in cellLogicTable.Values)
            {
                if (cell != null)
                {
                    cell.ViewController = viewController;
                    // A failing cell does not stop the others; the method returns false with the
                    // last failing cell's error.
                    if (!(cell.Update(axMSFlexGrid)))
                    {
                        lastError = cell.LastError;
                        ret = false;
                    }
                }
                else
                {
                    // A null entry ends the pass at once: cells not yet reached are not updated,
                    // and lastError keeps whatever earlier cells set.
                    return false;
                }
            }

            return ret;
        }

        /// <summary>
        /// Initialize function.
        /// </summary>
        /// <param name="axMsFlexGrid">[in] grid object</param>
        /// <returns>TRUE:succeeded, FALSE:failed</returns>
        public virtual bool InitializeParts(AxMSFlexGridLib.AxMSFlexGrid axMsFlexGrid)
        {
            bool ret = true;

            ArrayList parts = new ArrayList();
            // Selection bounds are turned into data coordinates by removing the fixed rows and
            // columns, to match the cell table keys. Col/Row is the anchor and ColSel/RowSel the
            // other corner, which may lie on either side of it.
            int startCol = axMsFlexGrid.Col - axMsFlexGrid.FixedCols;
            int endCol = axMsFlexGrid.ColSel - axMsFlexGrid.FixedCols;
            int startRow = axMsFlexGrid.Row - axMsFlexGrid.FixedRows;
            int endRow = axMsFlexGrid.RowSel - axMsFlexGrid.FixedRows;
            // Swapping makes start not greater than end. With Col 5, ColSel 2 and one fixed
            // column, start 4 and end 1 are swapped, and the loop runs over data columns 1 to 4.
            if (startCol > endCol)
            {
                startCol = axMsFlexGrid.ColSel - axMsFlexGrid.FixedCols;
                endCol = axMsFlexGrid.Col - axMsFlexGrid.FixedCols;
            }
            if (startRow > endRow)
            {
                startRow = axMsFlexGrid.RowSel - axMsFlexGrid.FixedRows;
                endRow = axMsFlexGrid.Row - axMsFlexGrid.FixedRows;
            }
            // Ids are collected column by column, top to bottom within each column. Positions
            // without a cell add nothing, and the list goes to the document manager's
            // InitializeValue in that order.
            for (int c = startCol; c <= endCol; c++)
            {
                for (int r = startRow; r <= endRow; r++)
                {
                    object o = GetCellObject(c, r);
                    if (o != null)
                    {
                        parts.Add(((ValueCellInfo)o).Id);
                    }
                }
            }

            ((IGainTuningDataManager)dataMan).InitializeValue(parts);

            return ret;
        }

        /// <summary>
        /// Copy function.
        /// </summary>
        /// <param name="axMsFlexGrid">[in] grid object</param>
        /// <returns>TRUE:succeeded, FALSE:failed</returns>
        public virtual bool Copy(AxMSFlexGridLib.AxMSFlexGrid axMsFlexGrid)
        {
            bool ret = false;

            // The grid's Clip holds the text of the selected block; its line-feed codes are
            // converted before it goes on the clipboard.
            Clipboard.SetDataObject(ConvertUtil.ConvertLineFeedCode(axMsFlexGrid.Clip));
            
            ret = true;
            return ret;
        }

        /// <summary>
        /// Paste function.
        /// </summary>
        /// <param name="axMsFlexGrid">[in] grid object</param>
        /// <returns>TRUE:succeeded, FALSE:failed</returns>
        public virtual bool Paste(AxMSFlexGridLib.AxMSFlexGrid axMsFlexGrid)
        {
            bool ret = false;
            string[][] pasteDataList = null;
            ArrayList dataList = new ArrayList();

            // Reading, splitting, tiling and range checking all happen in this call. Any failure
            // there is reported with the paste-failed code, replacing a more specific code a
            // helper may have set.
            if (!CreatePasteDataFromClipboard(axMsFlexGrid, ref pasteDataList))
            {
                SetLastError(0x001302); // data manager:paste failed.
                return false;
            }

            // The top-left corner of the selection, converted to data coordinates, receives the
            // first pasted value.
            int colS = axMsFlexGrid.Col;
            int rowS = axMsFlexGrid.Row;
            if (colS > axMsFlexGrid.ColSel)
            {
                colS = axMsFlexGrid.ColSel;
            }
            if (rowS > axMsFlexGrid.RowSel)
            {
                rowS = axMsFlexGrid.RowSel;
            }
            colS -= axMsFlexGrid.FixedCols;
            rowS -= axMsFlexGrid.FixedRows;

            // pasteDataList is column-major: the outer index is the column offset and the inner
            // one the row offset, so cell (colS + c, rowS + r) takes pasteDataList[c][r].
            for (int c = 0; c < pasteDataList.Length; c++)
            {
                string[] line = pasteDataList[c];
                for (int r = 0; r < line.Length; r++)
                {
                    // Positions without a cell and disabled cells are skipped without error, so
                    // pasted values reach only enabled cells.
                    object o = GetCellObject(colS + c, rowS + r);
                    if (o != null)
                    {
                        if (!((ValueCellInfo)o).Enable)
                        {
                            continue;
                        }
                        DataItem item = new DataItem();
                        int partsId = ((ValueCellInfo)o).Id;
                        item.Gid = partsId;
                        int val = 0;
                        // A conversion error in any cell ends the paste before SetValue, so no
                        // value from the block is written.
                        val = ((ValueCellInfo)o).ConvertToDocData(line[r]);
                        if (((ValueCellInfo)o).LastError != 0)
                        {
                            lastError = ((ValueCellInfo)o).LastError;
                            return false;
                        }
                        item.Val = val;
                        dataList.Add(item);
                    }
                }
            }
            // The block's size sets the new selection: its far corner moves from the anchor
            // Col/Row by one less than the block size, in the direction the original selection
            // ran. With Col 5, ColSel 2 and a four-column block, incColumn is -3 and ColSel
            // becomes 2.
            string[] tmp = pasteDataList[0];

            int incColumn = pasteDataList.Length - 1;
            int incRow = tmp.Length - 1;
            if (axMsFlexGrid.Col > axMsFlexGrid.ColSel)
            {
                incColumn *= -1;
            }
            if (axMsFlexGrid.Row > axMsFlexGrid.RowSel)
            {
                incRow *= -1;
            }

            // Update display area
            axMsFlexGrid.ColSel = axMsFlexGrid.Col + incColumn;
            axMsFlexGrid.RowSel = axMsFlexGrid.Row + incRow;

            // Only cells that produced a DataItem are sent, in column-by-column order; on failure
            // the document manager's LastError is copied here.
            ret = ((IEditDataManager)dataMan).SetValue(dataList);
            if (!ret)
            {
                lastError = ((DataManagerBaseImpl)dataMan).LastError;
            }
            return ret;

        }

        /// <summary>
        /// Select all cells.
        /// </summary>
        /// <param name="axMsFlexGrid">[in] grid object</param>
        /// <returns>TRUE:succeeded, FALSE:failed</returns>
        public virtual bool SelectAll(AxMSFlexGridLib.AxMSFlexGrid axMsFlexGrid)
        {
            // The anchor goes to the first non-fixed cell and the other corner to the last cell,
            // so the selection covers every data cell.
            axMsFlexGrid.Col = axMsFlexGrid.FixedCols;
            axMsFlexGrid.Row = axMsFlexGrid.FixedRows;
            axMsFlexGrid.ColSel = axMsFlexGrid.Cols - 1;
            axMsFlexGrid.RowSel = axMsFlexGrid.Rows - 1;

            return true;
        }

        /// <summary>
        /// Create paste date from clipboard.
        /// </summary>
        /// <param name="axMSFlexGrid">[in] grid object</param>
        /// <param name="pasteDataList">[out] paste date list</param>
        /// <returns>TRUE:succeeded, FALSE:failed</returns>
        protected virtual bool CreatePasteDataFromClipboard(AxMSFlexGridLib.AxMSFlexGrid axMSFlexGrid, ref string[][] pasteDataList)
        {
            bool ret = false;
            // Unlike Paste, these bounds keep the fixed rows and columns, because only the
            // rectangle's width and height are used.
            int startCol = axMSFlexGrid.Col;
            int startRow = axMSFlexGrid.Row;
            int endCol = axMSFlexGrid.ColSel;
            int endRow = axMSFlexGrid.RowSel;
            if (startCol > endCol)
            {
                startCol = axMSFlexGrid.ColSel;
                endCol = axMSFlexGrid.Col;
            }
            if (startRow > endRow)
            {
                startRow = axMSFlexGrid.RowSel;
                endRow = axMSFlexGrid.Row;
            }

            // Width and height count cells inclusively, so columns 3 to 5 give width 3. A
            // selection one cell wide or tall lets CreatePasteData take the clipboard block's size
            // on that axis.
            Rectangle pasteRect = new Rectangle(startCol, startRow, endCol - startCol + 1, endRow - startRow + 1);

            IDataObject iData = null;
            try
            {
                // Clipboard.GetDataObject throws ThreadStateException when the thread is not in
                // single-threaded apartment mode, and ExternalException when the clipboard cannot
                // be read; each case gets its own code.
                iData = Clipboard.GetDataObject();
            }
            catch (System.Runtime.InteropServices.ExternalException)
            {
                SetLastError(0x000C01); // data manager:clip board access failed.
                return false;
            }
            catch (System.Threading.ThreadStateException)
            {
                SetLastError(0x000C02); // data manager:clip board invalid operation.
                return false;
            }
            catch (Exception)
            {
                SetLastError(0x000C03); // data manager:clip board other error.
                return false;
            }
            // Only text data is used. With no text on the clipboard, the method returns false
            // without setting an error code, and Paste then sets the paste-failed code.
            object textData = (object)iData.GetData(DataFormats.Text);
            string pasteTextData = "";
            if (textData != null)
            {
                // convert to string type.
                pasteTextData = textData.ToString();

                string[][] baseData = null;
                // The chain splits the text, tiles it to the selection, then checks it against the
                // grid edge; each step runs only if the step before succeeded.
                ret = SetPasteData(pasteTextData, ref baseData);
                if (ret)
                {
                    ret = CreatePasteData(pasteRect, baseData, ref pasteDataList);
                    if (ret)
                    {
                        ret = CheckPasteRange(axMSFlexGrid, pasteDataList);
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Clear clip board.
        /// </summary>
        /// <returns>TRUE:succeeded, FALSE:failed</returns>
        protected virtual bool ClearClipboard()
        {
            bool ret = false;
            // Opening with owner 0 ties the clipboard to no window. If another window has the
            // clipboard open, the call fails and false is returned without emptying it.
            if (OpenClipboard(0))
            {
                EmptyClipboard();
                CloseClipboard();
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// Convert data list.
        /// </summary>
        /// <param name="textData">[in] String type paste data</param>
        /// <param name="dataList">[out] convert data list</param>
        /// <returns>TRUE:succeeded, FALSE:failed</returns>
        protected virtual bool SetPasteData(string textData, ref string[][] dataList)
        {
            string[] line = null;
            string[] newValueRow = null;
            // The text is split into lines by ConvertUtil, and the first line's fields fix the
            // column count for the whole block.
            ConvertUtil.SplitLineData(textData, ref line);
            if (line.Length > 0)
            {
                ConvertUtil.SplitSeparateData(line[0], ref newValueRow);
            }
            else
            {
                // Clipboard text that splits into no lines is refused like a ragged block.
                SetLastError(0x001302); // data manager:paste failed.
                return false;
            }

            int colCnt = newValueRow.Length;
            int rowCnt = line.Length;

            // The result is transposed into column-major form. Two lines whose fields split as a,b
            // and c,d become dataList[0] = {a, c} and dataList[1] = {b, d}.
            dataList = new string[colCnt][];
            for (int idx = 0; idx < colCnt; ++idx)
            {
                dataList[idx] = new string[rowCnt];
            }

            for (int idx = 0; idx < rowCnt; ++idx)
            {
                ConvertUtil.SplitSeparateData(line[idx], ref newValueRow);
                // Every line must split into as many fields as the first line; a ragged block
                // fails the whole paste.
                if (newValueRow.Length == colCnt)
                {
                    for (int colCount = 0; colCount < colCnt; ++colCount)
                    {
                        dataList[colCount][idx] = newValueRow[colCount];
                    }
                }
                else
                {
                    SetLastError(0x001302); // data manager:paste failed.
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Create paste data for grid.
        /// </summary>
        /// <param name="pasteRect">[in] paste area rectangle</param>
        /// <param name="baseData">[in] paste data base</param>
        /// <param name="pasteData">[out] paste data list</param>
        /// <returns>TRUE:succeeded, FALSE:failed</returns>
        protected virtual bool CreatePasteData(Rectangle pasteRect, string[][] baseData, ref string[][] pasteData)
        {
            bool ret = false;
            // baseCol and baseRow are the clipboard block's size; pasteCol and pasteRow are the
            // selection's size.
            int baseCol = baseData.Length;
            int baseRow = baseData[0].Length;
            int pasteCol = pasteRect.Width;
            int pasteRow = pasteRect.Height;
            // A selection one cell wide or tall takes the block's size on that axis, so a
            // single-cell selection pastes the block exactly once.
            if (pasteCol == 1)
            {
                pasteCol = baseCol;
            }
            if (pasteRow == 1)
            {
                pasteRow = baseRow;
            }

            // The selection must be an exact multiple of the block on both axes, and the block is
            // then tiled. A 2x1 block on a 4x3 selection repeats twice across and three times
            // down, while a 3-wide selection fails because 3 % 2 is 1.
            if (pasteCol >= baseCol && pasteRow >= baseRow
                && (pasteCol % baseCol) == 0 && pasteRow % baseRow == 0)
            {
                pasteData = new string[pasteCol][];
                // Each step of cnt and rnt starts another copy of the block, with pasteData[c +
                // cnt][r + rnt] taking baseData[c][r].
                for (int cnt = 0; cnt < pasteCol; cnt += baseCol)
                {
                    for (int c = 0; c < baseCol; c++)
                    {
                        pasteData[c + cnt] = new string[pasteRow];
                        for (int rnt = 0; rnt < pasteRow; rnt += baseRow)
                        {
                            for (int r = 0; r < baseRow; r++)
                            {
                                pasteData[c + cnt][r + rnt] = baseData[c][r];
                            }
                        }
                    }
                }
                ret = true;
            }

            // Throw error
            if (!ret)
            {
                SetLastError(0x001302); // data manager:paste failed.
            }

            return ret;
        }

        /// <summary>
        /// Check paste area rectangle.
        /// </summary>
        /// <param name="axMSFlexGrid">[in] grid object</param>
        /// <param name="pasteDataList">[in] paste data list</param>
        /// <returns>TRUE:succeeded, FALSE:failed</returns>
        protected virtual bool CheckPasteRange(AxMSFlexGridLib.AxMSFlexGrid axMSFlexGrid, string[][] pasteDataList)
        {
            bool ret = true;
            // This corner is in grid coordinates with fixed cells included, so it is compared with
            // the last grid indexes Cols - 1 and Rows - 1.
            int colS = axMSFlexGrid.Col;
            int rowS = axMSFlexGrid.Row;
            if (colS > axMSFlexGrid.ColSel)
            {
                colS = axMSFlexGrid.ColSel;
            }
            if (rowS > axMSFlexGrid.RowSel)
            {
                rowS = axMSFlexGrid.RowSel;
            }

            // With Cols 10, a block three columns wide starting at column 8 would end at column
            // 10, past the last index 9, and is refused.
            if ((pasteDataList.Length + colS - 1) > (axMSFlexGrid.Cols - 1))
            {
                ret = false;
            }

            if ((pasteDataList[0].Length + rowS - 1) > (axMSFlexGrid.Rows - 1))
            {
                ret = false;
            }

            if (!ret)
            {
                SetLastError(0x001302); // data manager:paste failed.
            }
            return ret;
        }

        #endregion

        #region Interface

        /// <summary>
        /// Get the value of cell.
        /// </summary>
        /// <param name="gid">[in] global id</param>
        /// <returns>cell object</returns>
        public virtual object GetCellObject(int gid)
        {
            object ret = null;

            // Linear search over every cell, comparing Id. The first match in the table's
            // unspecified order is returned, and null when none match.
            IDictionaryEnumerator enumClass = cellLogicTable.GetEnumerator();
            while (enumClass.MoveNext())
            {
                ret = enumClass.Value;
                if (ret != null)
                {
                    if (((CellInfo)ret).Id == gid)
                    {
                        break;
                    }
                    else
                    {
                        // Reset so that a non-matching final entry is not returned.
                        ret = null;
                    }
                }
            }

            return ret;
        }

        #endregion

        //==============================================================================
        // privete methods
        //==============================================================================
        /// <summary>
        /// Calculate a full error code.
        /// </summary>
        /// <param name="errorCode">[in] error code</param>
        /// <returns>calculated error code</returns>
        private int GetLastError(int errorCode)
        {
            // The base code is added to a fixed offset, so 0x001E0 becomes 0x10E101E0.
            return errorCode + 0x10000000 + 0x00E10000;
        }

        /// <summary>
        /// Set error code.
        /// </summary>
        /// <param name="errorCode">[in] error code</param>
        private void SetLastError(int errorCode)
        {
            // Codes passed to this method are widened, while codes copied from logics, cells or
            // the document manager are stored as they are.
            lastError = GetLastError(errorCode);
        }
    }
}
