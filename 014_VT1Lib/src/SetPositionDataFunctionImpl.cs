/*
 * Copies the Text of the control it is run from into the top-left selected cell of the view's
 * grid, through the grid's Paste. The edit data and edit view managers are fetched from the view
 * manager on the first run and then cached. Only DoFunction(Control) does any work; the
 * parameterless overload and AddLogic always fail.
 */
using System.Windows.Forms;
using MEXE02CommonLib;
using EditLib;

namespace VT1Lib
{
    /// <summary>
    /// Writes the text of the control it is run from (e.g. the current position) into the
    /// selected cell of the view's parameter grid, as if pasted there.
    /// </summary>
    public class SetPositionDataFunctionImpl : IFunctionPrm, IFunction, IAddLogic, ILastError, IMemoryRelease
    {
        protected IViewManager viewMan;
        protected IEditDataManager editDataMan;
        protected IEditViewManager editViewMan;
        protected int lastError;

        public SetPositionDataFunctionImpl(IViewManager viewMan)
        {
            this.viewMan = viewMan;
        }

        public bool BreakOperation { get; set; }

        public virtual bool DoFunction(Control ctl)
        {
            lastError = 0;
            // The managers are fetched lazily and kept; a failed fetch is tried again on the next
            // call.
            if (editDataMan == null || editViewMan == null)
            {
                editDataMan = ((IBaseViewManager)viewMan).GetEditDataManager();
                editViewMan = ((IBaseViewManager)viewMan).GetEditViewManager();
                if (editDataMan == null || editViewMan == null)
                {
                    SetLastError(393);
                    return false;
                }
            }
            int leftCol = 0;
            int rightCol = 0;
            int topRow = 0;
            int bottomRow = 0;
            // Only the top-left corner of the selection is used; e.g. columns 2–4 by rows 5–7
            // writes one value to column 2, row 5.
            editViewMan.GetSelectRange(ref leftCol, ref rightCol, ref topRow, ref bottomRow);
            CellInfo cell = ((IGridEditViewMan)editViewMan).GetCellInfo(leftCol, topRow) as CellInfo;
            if (cell == null)
            {
                // 選択セルがパラメータではない
                SetLastError(2562);
                return false;
            }
            // Pastes one value into one column, with the parameter id of that cell, and returns
            // Paste's result as is.
            return ((IGridEditViewMan)editViewMan).Paste(new string[] { ctl.Text }, topRow,
                new uint[] { (uint)leftCol }, new uint[] { (uint)cell.Id });
        }

        public virtual bool DoFunction()
        {
            // Needs the control holding the value: DoFunction(Control)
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
            // Adds this class's fixed base to the local code; LastError returns the sum.
            lastError = errorCode + 0x18000000 + 0x3400000;
        }
    }
}
