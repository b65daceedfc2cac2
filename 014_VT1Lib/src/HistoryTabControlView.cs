/*
 * Sets up a history view's MSFlexGrid from layout data that the resource manager holds under the
 * grid's control name. InitializeMsFlexGrid sizes the grid, writes the header text of the fixed
 * rows and fixed columns, and centres every column. It then shares the usable height evenly among
 * the rows and sizes the columns to their text. Local error codes are moved into this class's
 * range by GetLastError before they are stored in lastError.
 */
namespace VT1Lib
{
    using System;
    using System.Collections;
    using System.Drawing;
    using System.Windows.Forms;
    using MEXE02CommonLib;
    using AxMSFlexGridLib;

    /// <summary>
    /// <br>Class Name   : VT1Lib.HistoryTabControlView</br>
    /// .<br></br>
    /// <br>Note         : VT1Lib.HistoryTabControlView[柔軟性テンプレート]</br>
    /// <br>Date         : 2007.***</br>
    /// </summary>
    public class HistoryTabControlView : HistoryBaseView
    {
        /// <summary>
        /// MSFlexGridの上下左右中央揃え
        /// </summary>
        private const short FlexAlignCenterCenter = 4;

        #region Constructors

        /// <summary>
        /// HistoryListView コントロールの新しいインスタンスを初期化します。
        /// </summary>
        public HistoryTabControlView
        (
            IViewManager viewMan,
            ResourceManager resMan,
            CmdViewDataManager vdataMan,
            CmdDataManagerImpl dataMan
        )
            : base(viewMan,resMan,vdataMan,dataMan)
        {
            this.InitializeComponent();
        }

        #endregion

        #region Initialize members

        /// <summary>
        /// MSFlexGridの初期化を行います。
        /// </summary>
        /// <param name="ctl">対象のコントロール</param>
        protected override void InitializeMsFlexGrid(AxMSFlexGridLib.AxMSFlexGrid ctl)
        {   
            Hashtable resTbl = this.resMan.ResourceTable;
            // A grid with no entry in the resource table is left exactly as it is.
            if (resTbl.Contains(ctl.Name))
            {
                GridEditViewInfo info = (GridEditViewInfo)resTbl[ctl.Name];
                ctl.Font = new Font(FontFamily.GenericSansSerif , 8.25f);
                ctl.Rows = info.Rows;
                ctl.Cols = info.Cols;
                ctl.FixedRows = info.FixedRows;
                ctl.FixedCols = info.FixedCols;
                
                // The fixed rows, then the fixed columns, get their header text from the resources.
                if (ctl.FixedRows != 0)
                {
                    for (int rc = 0; rc < ctl.FixedRows; rc++)
                    {
                        for (int cc = 0; cc < ctl.Cols; cc++)
                        {
                            string str = info.GetFixedRowResource(rc, cc);
                            ctl.set_TextMatrix(rc, cc, str);
                        }
                    }
                }
                // Fixed columns are written after fixed rows. A cell that is in both, such as cell
                // 0,0 when FixedRows and FixedCols are both 1, ends up with the fixed-column
                // resource text.
                if (ctl.FixedCols != 0)
                {
                    for (int rc = 0; rc < ctl.Rows; rc++)
                    {
                        for (int cc = 0; cc < ctl.FixedCols; cc++)
                        {
                            string  str = info.GetFixedColResource(rc, cc);
                            ctl.set_TextMatrix(rc, cc, str);
                        }
                    }
                }
                // Every column, fixed cells and normal cells alike, gets alignment value 4, which
                // centres text both ways.
                for (int cc = 0; cc < ctl.Cols; cc++)
                {
                    ctl.set_FixedAlignment(cc, FlexAlignCenterCenter);
                    ctl.set_ColAlignment(cc, FlexAlignCenterCenter);
                }
                // The usable height is the control height less two plain borders, two 3D borders
                // and one horizontal scroll bar, split evenly over all rows and then converted to
                // twips. Example: height 200, border 1, 3D border 2, scroll bar 17 and 5 rows give
                // (200 - 2 - 4 - 17) / 5 = 35 pixels per row.
                int rowHeight = (ctl.Height - SystemInformation.BorderSize.Height * 2 -
                SystemInformation.Border3DSize.Height * 2 - SystemInformation.HorizontalScrollBarHeight) / ctl.Rows;
                rowHeight = MSFlexGridUtil.ConvertToTwip(this, rowHeight);
                int columnWidthMax = 0;

                // An auto-sized label with the grid's font is the text measurer passed to
                // CalcColumnWidth.
                Label lab = new Label();
                lab.AutoSize = true;
                lab.Font = ctl.Font;
                lab.Text = "00";
                int letterWidth = lab.PreferredWidth;
                letterWidth = MSFlexGridUtil.ConvertToTwip (this, letterWidth);

                for (int rc = 0; rc < ctl.Rows; rc++)
                {
                    ctl.set_RowHeight(rc, rowHeight);
                }
                // Column 1 gets a single width: that of its widest text over every row, header
                // cells included.
                for (int rc = 0; rc < ctl.Rows; rc++)
                {
                    string str = ctl.get_TextMatrix(rc, 1 );
                    int width = MSFlexGridUtil.CalcColumnWidth(lab, str);
                    if (columnWidthMax < width)
                    {
                        columnWidthMax = width;
                    }
                }
                ctl.set_ColWidth(1, columnWidthMax);
                // Columns from index 2 on are sized by their row-0 header text alone. Column 0
                // keeps whatever width it had.
                for (int cc = 2; cc < ctl.Cols; cc++)
                {
                    string str = ctl.get_TextMatrix(0, cc );                   
                    int width = MSFlexGridUtil.CalcColumnWidth(lab, str);
                    ctl.set_ColWidth(cc, width);
                }
            }
        }

        #endregion

        #region LastError Members

        /// <summary>
        /// 指定のエラーコードをMEXEのエラーに変更します
        /// </summary>
        private int GetLastError(int errorCode)
        {
            // Adds the local code to two fixed constants. For example, local code 486 becomes 486
            // + 402653184 + 57802752.
            return (errorCode + 402653184 + 57802752);
        }

        /// <summary>
        /// MEXEエラーコードをセットします
        /// </summary>
        /// <param name="errorCode"></param>
        private void SetLastError(int errorCode)
        {
            this.lastError = this.GetLastError(errorCode);
        }
        #endregion
    }
}
