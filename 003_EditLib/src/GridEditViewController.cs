using System;
using AxMSFlexGridLib;
using System.Windows.Forms;
using MEXE02CommonLib;

namespace EditLib
{
    /// <summary>
    /// GridEditViewController
    /// </summary>
    public class GridEditViewController : ILastError
    {
        /// <summary>
        /// AxMSFlexGrid
        /// </summary>
        protected AxMSFlexGrid axMSFlexGrid;

        /// <summary>
        /// Logical call number
        /// </summary>
        protected int suspendCount;

        /// <summary>
        /// Selection column
        /// </summary>
        protected int currentCol;

        /// <summary>
        /// Selection row
        /// </summary>
        protected int currentRow;

        /// <summary>
        /// Selection column
        /// </summary>
        protected int currentColSel;

        /// <summary>
        /// Selection row
        /// </summary>
        protected int currentRowSel;

        /// <summary>
        /// have the selection position be saved?
        /// </summary>
        protected bool IsCurrent;

        /// <summary>
        /// have the selection range be saved?
        /// </summary>
        protected bool IsCurrentRange;

        /// <summary>
        /// Error number
        /// </summary>
        protected Int32 lastError;

        /// <summary>
        /// Common process for view update
        /// </summary>
        /// <param name="axMSFlexGrid">AxMSFlexGrid</param>
        public GridEditViewController(AxMSFlexGrid axMSFlexGrid)
        {
            // The grid is not owned; this controller only toggles redraw and cursor state on it.
            this.axMSFlexGrid = axMSFlexGrid;

            suspendCount = 0;
        }

        /// <summary>
        /// Error number is obtained.
        /// </summary>
        public virtual int LastError
        {
            get
            {
                return lastError;
            }
        }

        /// <summary>
        /// Suspend processing.
        /// </summary>
        /// <param name="isCurrent">isCurrent</param>
        /// <param name="isCurrentRange">isCurrentRange</param>
        public virtual void SuspendLayout(bool isCurrent = false, bool isCurrentRange = false)
        {
            // Only the outermost suspend records the cursor and selection and turns redraw off, so
            // nested calls cannot overwrite the saved position.
            if (suspendCount == 0)
            {
                Cursor.Current = Cursors.WaitCursor;

                axMSFlexGrid.Redraw = false;

                // Flags are stored so that ResumeLayout restores only what was captured.
                IsCurrent = isCurrent;
                if (isCurrent)
                {
                    currentCol = axMSFlexGrid.Col;
                    currentRow = axMSFlexGrid.Row;
                }

                IsCurrentRange = isCurrentRange;
                if (isCurrentRange)
                {
                    currentColSel = axMSFlexGrid.ColSel;
                    currentRowSel = axMSFlexGrid.RowSel;
                }
            }
            // Every call must be matched by one ResumeLayout, or redraw stays off.
            suspendCount++;
        }

        /// <summary>
        /// resume processing.
        /// </summary>
        public virtual void ResumeLayout()
        {
            // An extra resume with no suspend is ignored, so the count never goes below 0.
            if (suspendCount == 0)
            {
                return;
            }
            suspendCount--;
            if (suspendCount == 0)
            {
                Cursor.Current = Cursors.Default;

                if (IsCurrent)
                {
                    // Col/Row are restored before ColSel/RowSel, because setting Col/Row also
                    // moves the selection end; the reverse order would shrink the range to the
                    // cursor.
                    axMSFlexGrid.Col = currentCol;
                    axMSFlexGrid.Row = currentRow;
                }
                if (IsCurrentRange)
                {
                    axMSFlexGrid.ColSel = currentColSel;
                    axMSFlexGrid.RowSel = currentRowSel;
                }

                // Redraw the display.
                axMSFlexGrid.Redraw = true;
            }
        }


        /// <summary>
        /// Error number is obtained.
        /// </summary>
        /// <param name="errorCode">errorCode</param>
        /// <returns>Error number</returns>
        private Int32 GetLastError(Int32 errorCode)
        {
            // Offset for this class; for example 1 becomes 136314881.
            return errorCode + 134217728 + 2097152;
        }

        /// <summary>
        /// Error number is set.
        /// </summary>
        /// <param name="errorCode">errorCode</param>
        private void SetLastError(Int32 errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
