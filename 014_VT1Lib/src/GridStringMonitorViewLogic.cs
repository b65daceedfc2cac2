/*
 * Puts the text that StringMonitorViewLogic builds from its command keys into cell (row, col) of
 * an IGridView.
 */
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// StringMonitorViewLogic shown in one cell (row, col) of a grid.
    /// </summary>
    public class GridStringMonitorViewLogic : StringMonitorViewLogic
    {
        protected int row;
        protected int col;

        public GridStringMonitorViewLogic(string[] cmdKeys, string encoding, CmdDataManagerImpl dataMan, int row, int col)
            : base(cmdKeys, encoding, dataMan)
        {
            this.row = row;
            this.col = col;
        }

        public override bool Update(object ctrl)
        {
            lastError = 0;
            string text = GetText();
            // A null text is reported as failure, and the cell is not touched.
            if (text == null)
            {
                return false;
            }
            if (ctrl is IGridView)
            {
                return ((IGridView)ctrl).SetTextMatrix(row, col, text);
            }
            // A control that is not an IGridView is skipped and counts as success.
            return true;
        }
    }
}
