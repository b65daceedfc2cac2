/*
 * Builds and refreshes a flex grid whose fixed headers form a two-dimensional table, addressed by
 * header row and grid column or by grid row and header column. InitializeView sets the row and
 * column counts, writes and measures the headers, and lets InitializeCellSize size the data
 * columns and the common row height. It then colors data cells, fills values through UpdateData
 * and derives the control's maximum size from the resulting column widths. UpdateData repeats the
 * header writing and delegates cell values to the data manager inside a suspend/resume pair.
 * ParameterNameCopy puts the header labels of the current selection on the clipboard.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using MEXE02CommonLib;

namespace EditLib
{
    /// <summary>
    /// GridEditView3.
    /// </summary>
    public class GridEditView3 : GridEditView, IEditMenuView3, IEditMenuView
    {
        /// <summary>
        /// GridEditView3 constructor.
        /// </summary>
        /// <param name="viewMan">ViewManager.</param>
        /// <param name="viewResMan">ViewResourceManeger.</param>
        /// <param name="viewDataMan">ViewDataManeger.</param>
        /// <param name="dataMan">DataManeger.</param>
        public GridEditView3(GridEditViewManager3Impl viewMan,
                             GridEditViewResourceManager viewResMan,
                             GridEditViewDataManager viewDataMan,
                             IEditDataManager dataMan)
            : base(viewMan, viewResMan, viewDataMan, dataMan)
        {
        }

        /// <summary>
        /// View initialization
        /// </summary>
        protected override void InitializeView()
        {

            // A zero data-row count from the resource manager still yields one data row, so
            // FixedRows=1 and Rows=0 gives a grid of 2 rows; the column count below follows the
            // same rule.
            if (((GridEditViewResourceManager3)(this.viewResMan)).Rows == 0)
            {
                axMSFlexGrid1.Rows = viewResMan.FixedRows + 1;
            }
            else
            {
                axMSFlexGrid1.Rows = viewResMan.FixedRows + ((GridEditViewResourceManager3)(this.viewResMan)).Rows;
            }

            if (((GridEditViewResourceManager3)(this.viewResMan)).Cols == 0)
            {
                axMSFlexGrid1.Cols = viewResMan.FixedCols + 1;
            }
            else
            {
                axMSFlexGrid1.Cols = viewResMan.FixedCols + ((GridEditViewResourceManager3)(this.viewResMan)).Cols;
            }

            axMSFlexGrid1.FixedRows = viewResMan.FixedRows;
            axMSFlexGrid1.FixedCols = viewResMan.FixedCols;

            // The font is set before any measuring, because the measurements below and
            // InitializeCellSize read it back from the grid.
            axMSFlexGrid1.Font = new Font(FontFamily.GenericSansSerif, 8.25f);

            SizeF sizeF = new SizeF();
            Graphics myGraphics = this.CreateGraphics();
            Font f = axMSFlexGrid1.Font;
            Hashtable widthMax = new Hashtable();   // Column width

            //Column width
            for (int i = 0; i < axMSFlexGrid1.FixedRows; i++)
            {
                for (int j = 0; j < axMSFlexGrid1.Cols; j++)
                {
                    string fixrow = ((GridEditViewResourceManager3)this.viewResMan).GetFixedRow(i, j);
                    axMSFlexGrid1.set_TextMatrix(i, j, fixrow);

                    sizeF = myGraphics.MeasureString(fixrow, f);
                    Int32 width = Convert.ToInt32(sizeF.Width);

                    if (widthMax.Contains(j))
                    {
                        if ((int)widthMax[j] < width)
                        {
                            widthMax[j] = width;
                        }
                    }
                    else
                    {
                        widthMax.Add(j, width);
                    }
                }
            }
            // Fixed-column labels are keyed by the fixed column index i, so a wide row label
            // widens only its own fixed column; corner cells written by the previous loop are
            // overwritten here with the fixed-column text.
            for (int i = 0; i < axMSFlexGrid1.FixedCols; i++)
            {
                for (int j = 0; j < axMSFlexGrid1.Rows; j++)
                {
                    string fixcol = ((GridEditViewResourceManager3)this.viewResMan).GetFixedCol(j, i);
                    axMSFlexGrid1.set_TextMatrix(j, i, fixcol);

                    sizeF = myGraphics.MeasureString(fixcol, f);
                    Int32 width = Convert.ToInt32(sizeF.Width);

                    if (widthMax.Contains(i))
                    {
                        if ((int)widthMax[i] < width)
                        {
                            widthMax[i] = width;
                        }
                    }
                    else
                    {
                        widthMax.Add(i, width);
                    }
                }
            }
            // The measured widths are applied only when fixed columns exist; each gets the widest
            // text plus one vertical scroll bar width and two 3D border widths, converted to
            // twips, and data columns may be resized again by InitializeCellSize.
            if (axMSFlexGrid1.FixedCols != 0)
            {
                foreach (int i in widthMax.Keys)
                {
                    int w = (int)widthMax[i];

                    w += System.Windows.Forms.SystemInformation.VerticalScrollBarWidth;
                    w += System.Windows.Forms.SystemInformation.Border3DSize.Width * 2;

                    axMSFlexGrid1.set_ColWidth(i, MSFlexGridUtil.ConvertToTwip(this, w));
                }
            }

            InitializeCellSize();
            myGraphics.Dispose();

            // CellBackColor applies to the current cell, so each data cell is made current in turn
            // to paint it white.
            for (int i = axMSFlexGrid1.FixedRows; i < axMSFlexGrid1.Rows; i++)
            {
                axMSFlexGrid1.Row = i;

                for (int j = axMSFlexGrid1.FixedCols; j < axMSFlexGrid1.Cols; j++)
                {
                    axMSFlexGrid1.Col = j;

                    axMSFlexGrid1.CellBackColor = Color.White;
                }
            }

            UpdateData();

            for (int i = 0; i < axMSFlexGrid1.Cols; i++)
            {
                axMSFlexGrid1.set_ColAlignment(i, (short)MSFlexGridLib.AlignmentSettings.flexAlignCenterCenter);
            }

            // Moves the current cell back to the top-left visible cell after the coloring loop
            // left it on the last data cell.
            axMSFlexGrid1.Row = axMSFlexGrid1.TopRow;
            axMSFlexGrid1.Col = axMSFlexGrid1.LeftCol;

            int width1 = 0; //Grid width
            int width2 = 0; //Column width

            // width1 sums all data column widths for the full grid width, while width2 keeps only
            // the widest data column; both are in twips.
            for (int i = axMSFlexGrid1.FixedCols; i < axMSFlexGrid1.Cols; i++)
            {
                if (width2 < axMSFlexGrid1.get_ColWidth(i))
                {
                    width2 = axMSFlexGrid1.get_ColWidth(i);
                }
                width1 += axMSFlexGrid1.get_ColWidth(i);
            }

            //FixCol width
            if (axMSFlexGrid1.FixedCols != 0)
            {
                // Fixed column widths are added to both totals, so width2 becomes the width needed
                // to show the fixed columns plus one widest data column.
                for (int i = 0; i < axMSFlexGrid1.FixedCols; i++)
                {
                    width2 += axMSFlexGrid1.get_ColWidth(i);
                    width1 += axMSFlexGrid1.get_ColWidth(i);
                }
            }

            int w2 = MSFlexGridUtil.ConvertToPixel(this, width2);
            w2 += System.Windows.Forms.SystemInformation.Border3DSize.Width * 3;

            // The height assumes every row has row 0's height, multiplied by the row count, then
            // converted to pixels with a border allowance added.
            int height = MSFlexGridUtil.ConvertToPixel(this, (axMSFlexGrid1.get_RowHeight(0) * axMSFlexGrid1.Rows));
            height += System.Windows.Forms.SystemInformation.Border3DSize.Width * 3;

            // With fewer than two data columns, the scroll area is given at least the width of the
            // fixed columns plus that data column and its borders.
            if ((axMSFlexGrid1.Cols - axMSFlexGrid1.FixedCols) < 2)
            {
                AutoScrollMinSize = new Size(w2, 0);
            }

            controlSizeMax = new Size(MSFlexGridUtil.ConvertToPixel(this, width1), height);

            // A failure here is reported with an OK-only message but does not stop initialization.
            if (!viewResMan.UpdateGridResource(this))
            {
                errorMessageManager.SetError(viewResMan.LastError, MessageBoxButtons.OK);
            }

            chkInit = true;

            CalViewLines();

            this.Size = controlSizeMax;
        }

        /// <summary>
        /// Treating of drawing cell size when the window is created is executed.
        /// </summary>
        protected override void InitializeCellSize()
        {
            SizeF sizeF = new SizeF();

            Graphics myGraphics = this.CreateGraphics();
            Font f = axMSFlexGrid1.Font;

            //Column width
            viewDataMan.SetView(this);
            // Attaches this view to the data manager, which runs its initialize logic for each
            // child control by name and then each registry logic's ReadRegistry, before any column
            // is sized.
            viewDataMan.InitializeView();

            int heightmax = 0;
            // col counts data columns from 0; the default-width table is looked up by absolute
            // grid column, while cell logic and heights are looked up by data-relative column and
            // row.
            for (int col = 0; col < axMSFlexGrid1.Cols - axMSFlexGrid1.FixedCols; col++)
            {
                int width = viewDataMan.GetDefColWidth(col + axMSFlexGrid1.FixedCols);
                int maxwidth = 0;
                if (axMSFlexGrid1.FixedRows != 0)
                {
                    for (int row = 0; row < axMSFlexGrid1.FixedRows; row++)
                    {
                        string txt = axMSFlexGrid1.get_TextMatrix(row, col + axMSFlexGrid1.FixedCols);
                        sizeF = myGraphics.MeasureString(txt, f);
                        if (maxwidth < sizeF.Width)
                        {
                            maxwidth = Convert.ToInt32(sizeF.Width);
                        }
                    }
                }
                // A registered default width (anything but -1) is passed to set_ColWidth as is, so
                // it must already be in twips; no cell text is measured in that case.
                if (width != -1)
                {
                    for (int row = 0; row < axMSFlexGrid1.Rows - axMSFlexGrid1.FixedRows; row++)
                    {
                        ICellInfo delLgc = (ICellInfo)viewDataMan.GetCellObject(col, row);
                        if (delLgc != null)
                        {
                            // Each cell logic gets the grid font before its control height is
                            // read; the tallest height across all cells decides the one row height
                            // used for every row.
                            delLgc.ControlFont = f;

                            int height = viewDataMan.GetControllHight(col, row);
                            if (heightmax < height)
                            {
                                heightmax = height;
                            }
                        }
                    }
                    axMSFlexGrid1.set_ColWidth(col + axMSFlexGrid1.FixedCols, width);
                }
                else
                {
                    // Without a registered width, the column fits the longest string any of its
                    // cells reports, or its header text if that is wider.
                    for (int row = 0; row < axMSFlexGrid1.Rows - axMSFlexGrid1.FixedRows; row++)
                    {
                        string txt = viewDataMan.GetMaxLengthString(col, row);
                        sizeF = myGraphics.MeasureString(txt, f);
                        int w = Convert.ToInt32(sizeF.Width);
                        if (maxwidth < w)
                        {
                            maxwidth = w;
                        }

                        ICellInfo delLgc = (ICellInfo)viewDataMan.GetCellObject(col, row);
                        if (delLgc != null)
                        {
                            delLgc.ControlFont = f;

                            int height = viewDataMan.GetControllHight(col, row);
                            if (heightmax < height)
                            {
                                heightmax = height;
                            }
                        }

                    }

                    // The allowance is two vertical scroll bar widths plus two 3D border widths;
                    // text of 60 px with a 17 px scroll bar and 2 px border gives 60+34+4 = 98 px
                    // before conversion to twips.
                    maxwidth += System.Windows.Forms.SystemInformation.VerticalScrollBarWidth * 2;
                    maxwidth += System.Windows.Forms.SystemInformation.Border3DSize.Width * 2;
                    axMSFlexGrid1.set_ColWidth(col + axMSFlexGrid1.FixedCols, MSFlexGridUtil.ConvertToTwip(this, maxwidth));
                }
            }
            heightmax += System.Windows.Forms.SystemInformation.BorderSize.Height;
            // Row index -1 applies the height to all rows, fixed ones included, after adding one
            // border height; if no cell logic exists, heightmax stays 0 and rows get only the
            // border height.
            axMSFlexGrid1.set_RowHeight(-1, MSFlexGridUtil.ConvertToTwip(this, heightmax));

            myGraphics.Dispose();
        }

        /// <summary>
        /// UpdateData
        /// </summary>
        /// <returns>Success=true Failed=false</returns>
        protected override bool UpdateData()
        {
            // Saves the current cell and selection, which ResumeLayout restores after the header
            // text and cell values are rewritten.
            viewController.SuspendLayout(true, true);

            for (int i = 0; i < axMSFlexGrid1.FixedRows; i++)
            {
                for (int j = 0; j < axMSFlexGrid1.Cols; j++)
                {
                    string str = ((GridEditViewResourceManager3)this.viewResMan).GetFixedRow(i, j);
                    axMSFlexGrid1.set_TextMatrix(i, j, str);
                }
            }

            // Fixed-column text is written after fixed-row text, so in the top-left corner cells
            // the fixed-column value wins.
            for (int i = 0; i < axMSFlexGrid1.FixedCols; i++)
            {
                for (int j = 0; j < axMSFlexGrid1.Rows; j++)
                {
                    string str = ((GridEditViewResourceManager3)this.viewResMan).GetFixedCol(j, i);
                    axMSFlexGrid1.set_TextMatrix(j, i, str);
                }
            }

            // Cell values come from every registered cell logic; on failure the data manager's
            // error is copied, and layout is still resumed.
            bool ret = viewDataMan.UpdateAllCell(axMSFlexGrid1, viewController);
            if (!ret)
            {
                lastError = viewDataMan.LastError;
            }

            viewController.ResumeLayout();

            return ret;
        }

        #region "IEditMenuView3"

        /// <summary>
        /// Copy the header parameter to the clipboard.
        /// </summary>
        /// <param name="side">up,Side of the selection row left,Left side of the selection row</param>
        /// <param name="rowcol">Line number</param>
        public virtual void ParameterNameCopy(string side, string rowcol)
        {
            // Col/Row is the anchor of the selection and ColSel/RowSel its other end, either of
            // which may be the smaller index.
            int col = axMSFlexGrid1.Col;
            int row = axMSFlexGrid1.Row;

            int colSel = axMSFlexGrid1.ColSel;
            int rowSel = axMSFlexGrid1.RowSel;

            string copyData = "";

            // For "up", rowcol is a header row index, and the selected grid columns from lower to
            // higher index are copied as one tab-separated line; Col=5 and ColSel=3 copies columns
            // 3, 4 and 5. int.Parse throws on a non-numeric rowcol.
            if (side == "up")
            {
                if (col > colSel)
                {
                    for (int i = colSel; i <= col; i++)
                    {
                        copyData += ((GridEditViewResourceManager3)this.viewResMan).GetFixedRow(int.Parse(rowcol), i) + "\t";
                    }
                }
                else
                {
                    for (int i = col; i <= colSel; i++)
                    {
                        copyData += ((GridEditViewResourceManager3)this.viewResMan).GetFixedRow(int.Parse(rowcol), i) + "\t";
                    }
                }
                // Replaces the trailing tab with a line break; the loop always adds at least one
                // entry, so the string is never empty here.
                copyData = copyData.Substring(0, copyData.Length - 1) + "\r\n";
            }
            else if (side == "left")
            {
                // For "left", rowcol is a header column index, and each selected row's label
                // becomes its own line ending in a line break.
                if (row > rowSel)
                {
                    for (int i = rowSel; i <= row; i++)
                    {
                        copyData += ((GridEditViewResourceManager3)this.viewResMan).GetFixedCol(i, int.Parse(rowcol)) + "\r\n";
                    }
                }
                else
                {
                    for (int i = row; i <= rowSel; i++)
                    {
                        copyData += ((GridEditViewResourceManager3)this.viewResMan).GetFixedCol(i, int.Parse(rowcol)) + "\r\n";
                    }
                }
            }

            // Any other side value leaves copyData empty, and that empty string is still put on
            // the clipboard.
            Clipboard.SetDataObject(copyData);
        }
        #endregion

        /// <summary>
        /// Error number is obtained.
        /// </summary>
        /// <param name="errorCode">errorCode</param>
        /// <returns>Error number</returns>
        private Int32 GetLastError(Int32 errorCode)
        {
            return errorCode + 134217728 + 4587520;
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
