using System;
using System.Collections.Generic;
using System.Windows.Forms;
using MEXE02CommonLib;
using EditLib;

namespace VT1Lib
{
    /// <summary>
    /// Input support: writes the network addresses chosen in the address list view into the
    /// parameter grid. Each selected name fills pasterows rows, starting at row toprow plus
    /// the number in the number control times pasterows, and never past endrow. The columns of
    /// outputcellcol get, in order, the write address, the read address and the option data
    /// (settingopt key) of the name, looked up for the series shown in the axis control.
    /// With a row limit other than NONE a name whose write address is already in another row
    /// of the range is refused.
    /// </summary>
    public class SetAddressDataFromListViewFunctionImpl : IFunctionPrm, IFunction, IAddLogic, ILastError, IMemoryRelease
    {
        protected IDocument doc;
        protected string dataManName;
        protected IEditViewManager viewMan;
        protected ControlOperationUtil util = new ControlOperationUtil();
        protected string numCtlName;
        protected string axisCtlName;
        protected string listViewName;
        protected int topRow;
        protected int endRow;
        protected int pasteRows = 1;
        protected int rowLimit;
        protected List<string> setCols = new List<string>();
        protected string settingOpt = "";
        protected int lastError;

        public SetAddressDataFromListViewFunctionImpl(IDocument doc, string dataManName, IEditViewManager viewMan)
        {
            this.doc = doc;
            this.dataManName = dataManName;
            this.viewMan = viewMan;
        }

        public bool BreakOperation { get; set; }

        public void SetInControlName(string numCtlName, string axisCtlName)
        {
            this.numCtlName = numCtlName;
            this.axisCtlName = axisCtlName;
        }

        public void SetOutputListViewName(string listViewName)
        {
            this.listViewName = listViewName;
        }

        public void SetOption(int topRow, int endRow, int pasteRows, int rowLimit, List<string> setCols, string settingOpt)
        {
            this.topRow = topRow;
            this.endRow = endRow;
            this.pasteRows = Math.Max(pasteRows, 1);
            this.rowLimit = rowLimit;
            this.setCols = setCols;
            this.settingOpt = settingOpt;
        }

        public virtual bool DoFunction(Control ctl)
        {
            lastError = 0;
            InputSupportDataManager dataMan = doc.GetProperty(dataManName) as InputSupportDataManager;
            Control numCtl = util.SearchControlParent(ctl, numCtlName);
            Control axisCtl = util.SearchControlParent(ctl, axisCtlName);
            ListView listView = util.SearchControlParent(ctl, listViewName) as ListView;
            if (dataMan == null || numCtl == null || axisCtl == null || listView == null)
            {
                SetLastError(393);
                return false;
            }
            int number;
            if (!int.TryParse(numCtl.Text, out number) || number < 0)
            {
                SetLastError(2562);
                return false;
            }
            string seriesName = axisCtl.Text;
            IGridEditViewMan grid = (IGridEditViewMan)viewMan;
            int row = topRow + number * pasteRows;
            foreach (ListViewItem item in listView.SelectedItems)
            {
                string name = item.Text;
                string[] values = {
                    dataMan.GetWriteAddress(seriesName, name).ToString(),
                    dataMan.GetReadAddress(seriesName, name).ToString(),
                    dataMan.GetOptionDataFromAddressName(seriesName, name, settingOpt) };
                if ((ROWLIMIT)rowLimit != ROWLIMIT.NONE && IsAddressUsed(grid, values[0], row))
                {
                    SetLastError(801);
                    return false;
                }
                for (int i = 0; i < pasteRows; i++, row++)
                {
                    if (row > endRow)
                    {
                        SetLastError(2563);
                        return false;
                    }
                    if (!PasteRow(grid, row, values))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        protected virtual bool PasteRow(IGridEditViewMan grid, int row, string[] values)
        {
            int count = Math.Min(setCols.Count, values.Length);
            string[] setStr = new string[count];
            uint[] cols = new uint[count];
            uint[] ids = new uint[count];
            for (int i = 0; i < count; i++)
            {
                int col = Convert.ToInt32(setCols[i]);
                CellInfo cell = grid.GetCellInfo(col, row) as CellInfo;
                if (cell == null)
                {
                    SetLastError(2562);
                    return false;
                }
                setStr[i] = values[i];
                cols[i] = (uint)col;
                ids[i] = (uint)cell.Id;
            }
            if (!grid.Paste(setStr, row, cols, ids))
            {
                lastError = ((ILastError)grid).LastError;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Whether a row of the range other than the ones about to be written already shows the
        /// write address in the first output column.
        /// </summary>
        protected virtual bool IsAddressUsed(IGridEditViewMan grid, string address, int firstRow)
        {
            if (setCols.Count == 0)
            {
                return false;
            }
            int col = Convert.ToInt32(setCols[0]);
            for (int r = topRow; r <= endRow; r++)
            {
                if (r >= firstRow && r < firstRow + pasteRows)
                {
                    continue;
                }
                CellInfo cell = grid.GetCellInfo(col, r) as CellInfo;
                if (cell != null && cell.ConvertToViewData(grid.GetEditDataManager().GetValue(cell.Id)) == address)
                {
                    return true;
                }
            }
            return false;
        }

        public virtual bool DoFunction()
        {
            // Needs the view's control: DoFunction(Control)
            SetLastError(0x489);
            return false;
        }

        public virtual bool AddLogic(string key, object o)
        {
            SetLastError(800);
            return false;
        }

        public virtual bool CheckSetLogic()
        {
            lastError = 0;
            return true;
        }

        public int LastError
        {
            get { return lastError; }
        }

        public virtual void MemoryRelease()
        {
            new MEXE02CommonLib.MemoryRelease().MemRelease(this);
        }

        private void SetLastError(int errorCode)
        {
            lastError = errorCode + 402653184 + 50069504;
        }
    }
}
