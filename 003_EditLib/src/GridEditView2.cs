/*
 * Refreshes a flex grid whose header labels come from flat lists. Fixed-column labels are written
 * across row 0 and fixed-row labels down column 0. Then every registered cell logic redraws its
 * own cell through the data manager, all inside one suspend/resume pair of the shared view
 * controller.
 */
using System;
using System.Windows.Forms;
using AxMSFlexGridLib;
using MEXE02CommonLib;


namespace EditLib
{
    /// <summary>
    /// GridEditView2.
    /// </summary>
    public class GridEditView2 : GridEditView
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="viewMan">viewMan</param>
        /// <param name="viewResMan">viewResMan</param>
        /// <param name="viewDataMan">viewDataMan</param>
        /// <param name="dataMan">dataMan</param>
        public GridEditView2(GridEditViewManagerImpl viewMan,
                             GridEditViewResourceManager viewResMan,
                             GridEditViewDataManager viewDataMan,
                             IEditDataManager dataMan)
            : base(viewMan, viewResMan, viewDataMan, dataMan)
        {
        }

        /// <summary>
        /// UpdateData
        /// </summary>
        /// <returns>Success=true Failed=false</returns>
        protected override bool UpdateData()
        {
            viewController.SuspendLayout(true, true);

            // When a fixed row exists, the top-left corner cell is skipped: with FixedRows=1 and
            // FixedCols=2 the labels land in (0,1) and (0,2).
            int i = 0;
            if (viewResMan.FixedRows > 0)
            {
                i = 1;
            }
            for (int j = 0; j < viewResMan.FixedCols; j++)
            {
                axMSFlexGrid1.set_TextMatrix(0, j + i, viewResMan.GetFixedCol(j));
            }

            // The same shift applies the other way, so row labels start below the corner cell when
            // fixed columns exist.
            i = 0;
            if (viewResMan.FixedCols > 0)
            {
                i = 1;
            }
            for (int j = 0; j < viewResMan.FixedRows; j++)
            {
                axMSFlexGrid1.set_TextMatrix(j + i, 0, viewResMan.GetFixedRow(j));
            }

            bool ret = viewDataMan.UpdateAllCell(axMSFlexGrid1, viewController);
            if (!ret)
            {
                lastError = viewDataMan.LastError;
            }

            // This runs on success and failure alike, restoring the saved cell and selection and
            // turning redraw back on, so the controller's suspend count stays balanced.
            viewController.ResumeLayout();
            return ret;
        }

        /// <summary>
        /// Error number is obtained.
        /// </summary>
        /// <param name="errorCode">errorCode</param>
        /// <returns>Error number</returns>
        private Int32 GetLastError(Int32 errorCode)
        {
            return errorCode + 134217728 + 3014656;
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
