/*
 * Sets up a read-only alarm history grid for a history view. Header labels from the history
 * resource manager fill a fixed first row and a fixed first column, and the grid size follows
 * their counts. Row heights are then split evenly from the control height. Column widths are
 * fitted to measured text. InitializeMsFlexGrid overrides the base view's grid setup, and
 * GetLastError and SetLastError fold a local error code into the inherited lastError value.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MEXE02CommonLib;
using AxMSFlexGridLib;

namespace VT1Lib {
    public class AlarmHistoryBaseView : HistoryBaseView	{

        private System.ComponentModel.IContainer components;
        
        public AlarmHistoryBaseView(IViewManager viewMan, ResourceManager resMan,
                                    CmdViewDataManager vdataMan, CmdDataManagerImpl dataMan)
            : base(viewMan, resMan, vdataMan, dataMan)
        {
            InitializeComponent();
        }

        protected override void InitializeMsFlexGrid(AxMSFlexGrid ctl)
        {

            // The base resource manager is cast to the history type, so any other resource manager
            // type throws InvalidCastException here.
            HistoryResourceManager resMan = (HistoryResourceManager)this.resMan;

            //初期化
            if (resMan.FixedCols != 0)
            {
                // Column labels go across a fixed header row, so a nonzero column-label count
                // turns on one fixed row, and a nonzero row-label count turns on one fixed column.
                ctl.FixedRows = 1;
            }

            if (resMan.FixedRows != 0)
            {
                ctl.FixedCols = 1;
            }

            if (resMan.FixedCols == 0)
            {
                // With no labels, one data column is still kept. For example, 3 labels and one
                // fixed column give 4 columns.
                ctl.Cols = ctl.FixedCols + 1;
            }
            else
            {
                ctl.Cols = ctl.FixedCols + resMan.FixedCols;
            }

            if (resMan.FixedRows == 0)
            {
                ctl.Rows = ctl.FixedRows + 1;
            }
            else
            {
                ctl.Rows = ctl.FixedRows + resMan.FixedRows;
            }

            ctl.Font = new Font(FontFamily.GenericSansSerif, 8.25f);

            //ヘッダー情報のセットする

            if (ctl.FixedRows != 0)
            {
                // Fills row 0 from the column labels, starting to the right of any fixed column.
                for (int i = 0; i < (ctl.Cols - ctl.FixedCols); i++)
                {
                    ctl.set_TextMatrix(0, i + ctl.FixedCols, resMan.GetFixedCol(i));
                }
            }

            if (ctl.FixedCols != 0)
            {
                for (int i = 0; i < (ctl.Rows - ctl.FixedRows); i++)
                {
                    ctl.set_TextMatrix(i + ctl.FixedRows, 0, resMan.GetFixedRow(i));
                }
            }

            //固定行サイズ調整

            SizeF size = new SizeF();
            Graphics g = CreateGraphics();
            Font fnt = ctl.Font; ;

            if (ctl.FixedCols != 0)
            {
                int max = 0;

                // The fixed column is sized to the widest row label in pixels.
                foreach (string obj in resMan.GetFixedRows())
                {
                    size = g.MeasureString(obj, fnt);

                    int width = Convert.ToInt32(size.Width);

                    if (max < width)
                    {
                        max = width;
                    }

                }

                //vb6.0のFlexグリッドのwidthは文字バイト数を参照している。それと似てるように
                //+ にすればvb6.0の時のギャプと同じと思う。
                max += SystemInformation.VerticalScrollBarWidth;
                // Adds room for a vertical scroll bar and both 3D borders, then converts pixels to
                // twips, the grid's width unit.
                max += SystemInformation.Border3DSize.Width * 2;

                ctl.set_ColWidth(0, MSFlexGridUtil.ConvertToTwip(this, max));

            }

            // Releases the Graphics object created for measuring.
            g.Dispose();

            //Alignmentをセットする
            for (int i = 0; i < ctl.Cols; ++i)
            {
                // Centers both header and data cells in every column.
                ctl.set_FixedAlignment(i, (short)MSFlexGridLib.AlignmentSettings.flexAlignCenterCenter);
                ctl.set_ColAlignment(i, (short)MSFlexGridLib.AlignmentSettings.flexAlignCenterCenter);
            }

            int height;
            int width1 = 0; //履歴の項目名じゃないカラムの最大幅
            // This auto-sizing label, set to the grid font, measures text widths for the column
            // sizing below.
            Label lab = new Label();
            lab.AutoSize = true;
            lab.Font = ctl.Font;
            lab.Text = "00";

            // The width of two digits is measured and converted to twips.
            int statusFixWidth = lab.PreferredWidth;
            statusFixWidth = MSFlexGridUtil.ConvertToTwip(this, statusFixWidth);

            // 履歴 複数カラムあり 縦要であるサイズを残りで割ってやる
            height = ctl.Height - SystemInformation.BorderSize.Height * 2
                        - SystemInformation.Border3DSize.Height * 2
                        - SystemInformation.HorizontalScrollBarHeight;

            // 行高 セルセルサイズは行の最高サイズで調整ようにする。
            height = height / ctl.Rows;
            // The usable height is split evenly across all rows, fixed rows included, then
            // converted to twips. For example, 200 pixels over 5 rows gives 40 pixels per row.
            height = MSFlexGridUtil.ConvertToTwip(this, height);

            for (int i = 0; i < ctl.Rows;i++) {
                ctl.set_RowHeight(i, height);
            }

            // 項目番号の値の最大幅を検索する。
            for (int i = 0; i < ctl.Rows; ++i)
            {
                // Column 1 takes the widest text found in any of its rows.
                string work = ctl.get_TextMatrix(i, 1);
                int calcSize = MSFlexGridUtil.CalcColumnWidth(lab, work);
                if (width1 < calcSize) {
                    width1 = calcSize;
                }
            }
            ctl.set_ColWidth(1, width1);

            // 履歴名、履歴値毎にマックス値を検索し幅を調整していく。
            for (int i = 2; i < ctl.Cols; ++i)
            {
                // Columns from index 2 on are sized only by their header text in row 0.
                string work = ctl.get_TextMatrix(0, i);
                int calcSize = MSFlexGridUtil.CalcColumnWidth(lab, work);
                ctl.set_ColWidth(i, calcSize);
            }

            //コントロールを見えるようにする
            ctl.Row = ctl.TopRow;
            ctl.Col = ctl.LeftCol;
        }

        private int GetLastError(int errorCode)
        {
            // The error code is offset by a fixed value built from two constants shifted into the
            // upper bits.
            return errorCode + ((int)96 << 22) + ((int)118 << 18);
        }

        private void SetLastError(int errorCode)
        {
            // The combined value replaces the inherited lastError field.
            lastError = GetLastError(errorCode);
        }

        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container only on an explicit dispose, then lets the base view
            // release its own resources.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }
    }
}
