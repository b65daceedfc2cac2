/*
 * Lays out a flex grid for a history view. It reads header counts and labels from the
 * HistoryResourceManager held in resMan, sizes the grid, fills in the header text, and then splits
 * the grid's width among a label column, a number column and a last column that takes whatever
 * width is left. InitializeMsFlexGrid overrides the base view's grid setup and relies on the
 * control already having its final Width and Height, because row heights and the last column's
 * width are derived from them. SetLastError turns a local error code into a stored lastError value
 * by adding a fixed offset.
 */
using System;
using System.Windows.Forms;

using MEXE02CommonLib;

namespace VT1Lib
{
    public class InformationBaseView : HistoryBaseView
    {
        private System.ComponentModel.IContainer components;

        #region constructor
        public InformationBaseView(
            IViewManager viewMan,
            MEXE02CommonLib.ResourceManager resMan,
            CmdViewDataManager vdataMan,
            CmdDataManagerImpl dataMan
            )
            : base(viewMan, resMan, vdataMan, dataMan)
        {
            InitializeComponent();
        }
        #endregion

        #region protcted members
        protected override void InitializeMsFlexGrid(AxMSFlexGridLib.AxMSFlexGrid ctl)
        {
            // The cast assumes resMan is a HistoryResourceManager; any other ResourceManager
            // throws InvalidCastException here.
            HistoryResourceManager hrsman = (HistoryResourceManager)resMan;
            // A nonzero column count from the resources means there are column titles, so the grid
            // gets one fixed header row; in the same way, a nonzero row count below gives one
            // fixed label column.
            if (hrsman.FixedCols != 0)
            {
                // set style attributes.
                ctl.FixedRows = 1;
            }

            if (hrsman.FixedRows != 0)
            {
                ctl.FixedCols = 1;
            }

            if (hrsman.FixedCols == 0)
            {
                // With no count from the resources the grid still keeps one data column, and
                // likewise one data row below; for example, FixedCols 1 and a count of 0 give 2
                // columns.
                ctl.Cols = ctl.FixedCols + 1;
            }
            else
            {
                // With one fixed column and 2 titles from the resources, Cols becomes 3.
                ctl.Cols = ctl.FixedCols + hrsman.FixedCols;
            }

            if (hrsman.FixedRows == 0)
            {
                ctl.Rows = ctl.FixedRows + 1;
            }
            else
            {
                ctl.Rows = ctl.FixedRows + hrsman.FixedRows;
            }

            ctl.Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 8.25F);

            if (ctl.FixedRows != 0)
            {
                // Title i from the resources goes into row 0 at grid column i + FixedCols, so the
                // titles start just after the fixed column.
                for (int i = 0; i < ctl.Cols - ctl.FixedCols; i++)
                {
                    ctl.set_TextMatrix(0, i + ctl.FixedCols, hrsman.GetFixedCol(i));
                }
            }
            if (ctl.FixedCols != 0)
            {
                for (int i = 0; i < ctl.Rows - ctl.FixedRows; i++)
                {
                    ctl.set_TextMatrix(i + ctl.FixedRows, 0, hrsman.GetFixedRow(i));
                }
            }

            #region row/col attributes

            /* fixed col width */
            System.Drawing.SizeF sizef = new System.Drawing.SizeF();
            int fixedWidthMax = 0;
            {
                System.Drawing.Graphics g = this.CreateGraphics();
                System.Drawing.Font font = ctl.Font;

                // about fixed col
                if (ctl.FixedCols != 0)
                {
                    // The label column is sized to the widest of all the row labels as measured in
                    // the grid's font, not only the labels that were placed.
                    foreach (string str in hrsman.GetFixedRows())
                    {
                        sizef = g.MeasureString(str, font);
                        int w = System.Convert.ToInt32(sizef.Width);
                        if (fixedWidthMax < w)
                        {
                            fixedWidthMax = w;
                        }
                    }
                    // Room for a vertical scroll bar and a 3D border on both sides is added before
                    // the pixel total is converted to twips for set_ColWidth.
                    fixedWidthMax += System.Windows.Forms.SystemInformation.VerticalScrollBarWidth;
                    fixedWidthMax += System.Windows.Forms.SystemInformation.Border3DSize.Width * 2;
                    fixedWidthMax = MSFlexGridUtil.ConvertToTwip(this, fixedWidthMax);
                    ctl.set_ColWidth(0, fixedWidthMax);
                }
                g.Dispose();
            }

            /* col alignment */
            for (int i = 0; i < ctl.Cols; i++)
            {
                ctl.set_FixedAlignment(i, (short)MSFlexGridLib.AlignmentSettings.flexAlignCenterCenter);
                ctl.set_ColAlignment(i, (short)MSFlexGridLib.AlignmentSettings.flexAlignCenterCenter);
            }

            /* row height */
            int rowHeight = (ctl.Height - SystemInformation.BorderSize.Height * 2 - SystemInformation.Border3DSize.Height * 2) / 17;
            rowHeight = VT1Lib.MSFlexGridUtil.ConvertToTwip(this, rowHeight);

            for (int i = 0; i < ctl.Rows; i++)
            {
                ctl.set_RowHeight(i, rowHeight);
            }

            /* No. */
            int widthNo = 0;
            Label label000 = new Label()
            {
                AutoSize = true,
                Font = ctl.Font,
                Text = "00"
            };
            // Column 1 is made as wide as the larger of its header text and an eight-digit number.
            String text000 = ctl.get_TextMatrix(0, 1);
            int width000 = VT1Lib.MSFlexGridUtil.CalcColumnWidth(label000, text000);
            widthNo = width000;
            text000 = "00000000";
            width000 = VT1Lib.MSFlexGridUtil.CalcColumnWidth(label000, text000);
            if (widthNo < width000)
            {
                widthNo = width000;
            }
            ctl.set_ColWidth(1, widthNo);

            // Column 2 takes the rest of the width after the borders and scroll bar. fixedWidthMax
            // is still 0 when there is no fixed column, so in that case only column 1's width is
            // subtracted.
            int width = ctl.Width
                - SystemInformation.BorderSize.Width * 2
                - SystemInformation.BorderSize.Width * 2 * 2
                - SystemInformation.VerticalScrollBarWidth
                - SystemInformation.Border3DSize.Width * 2;
            width = VT1Lib.MSFlexGridUtil.ConvertToTwip(this, width) - (fixedWidthMax + widthNo);
            ctl.set_ColWidth(2, width);

            // Moves the current cell to the top-left visible cell once the layout is done.
            ctl.Row = ctl.TopRow;
            ctl.Col = ctl.LeftCol;
            #endregion
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region private functions

        private int GetLastError(int errorCode)
        {
            // Adds two constant offsets to the code; for example, 5 becomes 0x19E60005.
            return (errorCode + 0x18000000 + 0x01E60000);
        }

        private void SetLastError(int errorCode)
        {
            // The offset code is kept in the lastError field that this class inherits.
            this.lastError = GetLastError(errorCode);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
        #endregion
    }
}
