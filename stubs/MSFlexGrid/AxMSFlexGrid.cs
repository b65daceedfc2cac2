// Stand-in for the MSFlexGrid ActiveX control (AxMSFlexGridLib.AxMSFlexGrid): a Windows Forms grid with the members the code uses.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using MSFlexGridLib;

namespace AxMSFlexGridLib
{
    /// <summary>
    /// Grid of text cells with fixed (heading) rows and columns, a current cell (Row, Col) and a
    /// selection corner (RowSel, ColSel). Sizes and positions are in twips, as in the ActiveX control.
    /// Property-setting order follows the control: setting Row or Col collapses the selection and
    /// raises RowColChange; Cell* properties act on the current cell only.
    /// </summary>
    public class AxMSFlexGrid : Control, ISupportInitialize
    {
        private class Cell
        {
            public string Text = "";
            public Color BackColor = Color.Empty;
            public Color ForeColor = Color.Empty;
            public Image Picture;
            public short PictureAlignment;
        }

        private const int BorderWidth = 2;          // 3D border, pixels
        private const int DefaultColWidthPx = 64;
        private const int ResizeMargin = 3;         // pixels either side of a column border
        private const short AlignGeneral = 9;       // flexAlignGeneral: text left, numbers right

        private static float dpi;

        private Cell[,] cells;
        private int rows = 2;
        private int cols = 2;
        // No heading row or column until the caller sets them (the views set them from their resources).
        private int fixedRows = 0;
        /// <summary>
        /// The ActiveX control starts with FixedRows and FixedCols both set to 1, while this stub
        /// starts with 0 for both, so headings exist here only after the caller sets them.
        /// </summary>
        private int fixedCols = 0;
        private int row;
        private int col;
        private int rowSel;
        private int colSel;
        private int topRow;
        private int leftCol;
        private int[] rowHeight;        // twips, -1 = default
        private int[] colWidth;         // twips, -1 = default
        private short[] colAlignment;
        private short[] fixedAlignment; // -1 = as ColAlignment
        private bool redraw = true;
        private bool initializing;
        private bool scrollTrack;
        private AllowUserResizeSettings allowUserResizing;
        private Color backColorFixed = SystemColors.Control;
        private int mouseRow;
        private int mouseCol;
        private int maxTopRow;
        private int maxLeftCol;
        private bool syncingScrollBars;
        private int resizingCol = -1;
        private bool selecting;
        private VScrollBar vScroll;
        private HScrollBar hScroll;

        public event DMSFlexGridEvents_KeyDownEventHandler KeyDownEvent;
        public event DMSFlexGridEvents_MouseDownEventHandler MouseDownEvent;
        public event DMSFlexGridEvents_MouseMoveEventHandler MouseMoveEvent;
        public event DMSFlexGridEvents_MouseUpEventHandler MouseUpEvent;
        public event EventHandler DblClick;
        public event EventHandler RowColChange;
        public event EventHandler Scroll;

        public AxMSFlexGrid()
        {
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer |
                ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
            this.BackColor = SystemColors.Window;
            this.ForeColor = SystemColors.WindowText;
            this.cells = new Cell[this.rows, this.cols];
            this.rowHeight = NewArray(this.rows, -1);
            this.colWidth = NewArray(this.cols, -1);
            this.colAlignment = NewShortArray(this.cols, AlignGeneral);
            this.fixedAlignment = NewShortArray(this.cols, -1);

            this.vScroll = new VScrollBar();
            this.hScroll = new HScrollBar();
            this.vScroll.Visible = false;
            this.hScroll.Visible = false;
            this.vScroll.Scroll += new ScrollEventHandler(this.OnScrollBarScroll);
            this.hScroll.Scroll += new ScrollEventHandler(this.OnScrollBarScroll);
            this.Controls.Add(this.vScroll);
            this.Controls.Add(this.hScroll);
        }

        #region designer support

        // The ActiveX property bag from the designer; the stand-in keeps no state in it.
        public AxHost.State OcxState { get; set; }

        public void BeginInit()
        {
            this.initializing = true;
        }

        public void EndInit()
        {
            this.initializing = false;
            this.UpdateScrollBars();
        }

        public int hWnd
        {
            get { return this.Handle.ToInt32(); }
        }

        #endregion

        #region size of the grid

        public int Rows
        {
            get { return this.rows; }
            set
            {
                if (value < 0) throw new ArgumentException("Invalid Rows value");
                this.ResizeGrid(value, this.cols);
            }
        }

        public int Cols
        {
            get { return this.cols; }
            set
            {
                if (value < 0) throw new ArgumentException("Invalid Cols value");
                this.ResizeGrid(this.rows, value);
            }
        }

        public int FixedRows
        {
            get { return this.fixedRows; }
            set
            {
                if (value < 0 || value >= this.rows) throw new ArgumentException("Invalid FixedRows value");
                this.fixedRows = value;
                this.ClampPositions();
                this.LayoutChanged();
            }
        }

        public int FixedCols
        {
            get { return this.fixedCols; }
            set
            {
                if (value < 0 || value >= this.cols) throw new ArgumentException("Invalid FixedCols value");
                this.fixedCols = value;
                this.ClampPositions();
                this.LayoutChanged();
            }
        }

        private void ResizeGrid(int newRows, int newCols)
        {
            Cell[,] newCells = new Cell[newRows, newCols];
            for (int r = 0; r < Math.Min(newRows, this.rows); r++)
            {
                for (int c = 0; c < Math.Min(newCols, this.cols); c++)
                {
                    newCells[r, c] = this.cells[r, c];
                }
            }
            this.cells = newCells;
            this.rowHeight = Grow(this.rowHeight, newRows, -1);
            this.colWidth = Grow(this.colWidth, newCols, -1);
            this.colAlignment = Grow(this.colAlignment, newCols, AlignGeneral);
            this.fixedAlignment = Grow(this.fixedAlignment, newCols, -1);
            this.rows = newRows;
            this.cols = newCols;
            this.fixedRows = Math.Max(0, Math.Min(this.fixedRows, newRows - 1));
            this.fixedCols = Math.Max(0, Math.Min(this.fixedCols, newCols - 1));
            this.ClampPositions();
            this.LayoutChanged();
        }

        private void ClampPositions()
        {
            this.row = Clamp(this.row, 0, this.rows - 1);
            this.col = Clamp(this.col, 0, this.cols - 1);
            this.rowSel = Clamp(this.rowSel, 0, this.rows - 1);
            this.colSel = Clamp(this.colSel, 0, this.cols - 1);
            this.topRow = Clamp(this.topRow, this.fixedRows, Math.Max(this.fixedRows, this.rows - 1));
            this.leftCol = Clamp(this.leftCol, this.fixedCols, Math.Max(this.fixedCols, this.cols - 1));
        }

        #endregion

        #region current cell and selection

        public int Row
        {
            get { return this.row; }
            set
            {
                this.CheckRow(value);
                this.SetCurrent(value, this.col);
            }
        }

        public int Col
        {
            get { return this.col; }
            set
            {
                this.CheckCol(value);
                this.SetCurrent(this.row, value);
            }
        }

        public int RowSel
        {
            get { return this.rowSel; }
            set
            {
                this.CheckRow(value);
                this.rowSel = value;
                this.Changed();
            }
        }

        public int ColSel
        {
            get { return this.colSel; }
            set
            {
                this.CheckCol(value);
                this.colSel = value;
                this.Changed();
            }
        }

        // Moves the current cell, collapses the selection onto it; RowColChange when it moved.
        private void SetCurrent(int r, int c)
        {
            bool moved = (r != this.row || c != this.col);
            this.row = r;
            this.col = c;
            this.rowSel = r;
            this.colSel = c;
            this.Changed();
            // Only RowColChange is raised here; the control also raises LeaveCell, EnterCell and
            // SelChange when the current cell or the selection changes, and this stub never raises
            // those.
            if (moved && this.RowColChange != null)
            {
                this.RowColChange(this, EventArgs.Empty);
            }
        }

        public int TopRow
        {
            get { return this.topRow; }
            set { this.ScrollTo(value, this.leftCol); }
        }

        public int LeftCol
        {
            get { return this.leftCol; }
            set { this.ScrollTo(this.topRow, value); }
        }

        public int MouseRow
        {
            get { return this.mouseRow; }
        }

        public int MouseCol
        {
            get { return this.mouseCol; }
        }

        public bool Redraw
        {
            get { return this.redraw; }
            set
            {
                this.redraw = value;
                if (value)
                {
                    this.UpdateScrollBars();
                    this.Invalidate();
                }
            }
        }

        public bool ScrollTrack
        {
            get { return this.scrollTrack; }
            set { this.scrollTrack = value; }
        }

        public AllowUserResizeSettings AllowUserResizing
        {
            get { return this.allowUserResizing; }
            set { this.allowUserResizing = value; }
        }

        #endregion

        #region cell contents

        public string get_TextMatrix(int row, int col)
        {
            this.CheckRow(row);
            this.CheckCol(col);
            Cell cell = this.cells[row, col];
            return cell == null ? "" : cell.Text;
        }

        public void set_TextMatrix(int row, int col, string text)
        {
            this.CheckRow(row);
            this.CheckCol(col);
            this.GetCell(row, col).Text = text ?? "";
            this.Changed();
        }

        public Color BackColorFixed
        {
            get { return this.backColorFixed; }
            set
            {
                this.backColorFixed = value;
                this.Changed();
            }
        }

        public Color CellBackColor
        {
            get { return this.GetBackColor(this.row, this.col); }
            set
            {
                this.GetCell(this.row, this.col).BackColor = value;
                this.Changed();
            }
        }

        public Color CellForeColor
        {
            get { return this.GetForeColor(this.row, this.col); }
            set
            {
                this.GetCell(this.row, this.col).ForeColor = value;
                this.Changed();
            }
        }

        public Image CellPicture
        {
            get { return this.cells[this.row, this.col] == null ? null : this.cells[this.row, this.col].Picture; }
            set
            {
                this.GetCell(this.row, this.col).Picture = value;
                this.Changed();
            }
        }

        public short CellPictureAlignment
        {
            get { return this.cells[this.row, this.col] == null ? (short)0 : this.cells[this.row, this.col].PictureAlignment; }
            set
            {
                this.GetCell(this.row, this.col).PictureAlignment = value;
                this.Changed();
            }
        }

        // The selected range as text: TAB between cells, CR between rows.
        public string Clip
        {
            // Clip can only be read in this stub; in the control, Clip can also be assigned, which
            // fills the selected range from tab- and CR-separated text.
            get
            {
                StringBuilder sb = new StringBuilder();
                for (int r = Math.Min(this.row, this.rowSel); r <= Math.Max(this.row, this.rowSel); r++)
                {
                    if (sb.Length > 0 || r != Math.Min(this.row, this.rowSel))
                    {
                        sb.Append('\r');
                    }
                    for (int c = Math.Min(this.col, this.colSel); c <= Math.Max(this.col, this.colSel); c++)
                    {
                        if (c != Math.Min(this.col, this.colSel))
                        {
                            sb.Append('\t');
                        }
                        sb.Append(this.get_TextMatrix(r, c));
                    }
                }
                return sb.ToString();
            }
        }

        // Image of the whole grid, every row and column, without the selection.
        public Image Picture
        {
            get
            {
                int width = 0;
                int height = 0;
                for (int c = 0; c < this.cols; c++) width += this.ColPx(c);
                for (int r = 0; r < this.rows; r++) height += this.RowPx(r);
                Bitmap bmp = new Bitmap(Math.Max(1, width), Math.Max(1, height));
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    g.Clear(SystemColors.AppWorkspace);
                    this.PaintCells(g, new Rectangle(0, 0, width, height), this.fixedRows, this.fixedCols, false);
                }
                return bmp;
            }
        }

        #endregion

        #region indexed geometry (twips)

        public int get_ColWidth(int col)
        {
            this.CheckCol(col);
            return this.Twips(this.ColPx(col));
        }

        // col -1 = every column
        public void set_ColWidth(int col, int width)
        {
            if (col == -1)
            {
                for (int c = 0; c < this.cols; c++) this.colWidth[c] = width;
            }
            else
            {
                this.CheckCol(col);
                this.colWidth[col] = width;
            }
            this.LayoutChanged();
        }

        public int get_RowHeight(int row)
        {
            this.CheckRow(row);
            return this.Twips(this.RowPx(row));
        }

        // row -1 = every row
        public void set_RowHeight(int row, int height)
        {
            if (row == -1)
            {
                for (int r = 0; r < this.rows; r++) this.rowHeight[r] = height;
            }
            else
            {
                this.CheckRow(row);
                this.rowHeight[row] = height;
            }
            this.LayoutChanged();
        }

        public short get_ColAlignment(int col)
        {
            this.CheckCol(col);
            return this.colAlignment[col];
        }

        public void set_ColAlignment(int col, short alignment)
        {
            this.CheckCol(col);
            this.colAlignment[col] = alignment;
            this.Changed();
        }

        public short get_FixedAlignment(int col)
        {
            this.CheckCol(col);
            return this.fixedAlignment[col] < 0 ? this.colAlignment[col] : this.fixedAlignment[col];
        }

        public void set_FixedAlignment(int col, short alignment)
        {
            this.CheckCol(col);
            this.fixedAlignment[col] = alignment;
            this.Changed();
        }

        // Top of the row relative to the control, twips.
        public int get_RowPos(int row)
        {
            this.CheckRow(row);
            return this.Twips(this.RowTop(row));
        }

        public bool get_RowIsVisible(int row)
        {
            this.CheckRow(row);
            return row < this.fixedRows || (row >= this.topRow && this.RowTop(row) < this.DataArea.Bottom);
        }

        public bool get_ColIsVisible(int col)
        {
            this.CheckCol(col);
            return col < this.fixedCols || (col >= this.leftCol && this.ColLeft(col) < this.DataArea.Right);
        }

        // Current cell rectangle relative to the control, twips; reading scrolls the cell into view.
        public int CellLeft
        {
            get
            {
                this.EnsureVisible(this.row, this.col);
                return this.Twips(this.ColLeft(this.col));
            }
        }

        public int CellTop
        {
            get
            {
                this.EnsureVisible(this.row, this.col);
                return this.Twips(this.RowTop(this.row));
            }
        }

        public int CellWidth
        {
            get
            {
                this.EnsureVisible(this.row, this.col);
                return this.Twips(this.ColPx(this.col));
            }
        }

        public int CellHeight
        {
            get
            {
                this.EnsureVisible(this.row, this.col);
                return this.Twips(this.RowPx(this.row));
            }
        }

        #endregion

        #region helpers

        private static int[] NewArray(int n, int value)
        {
            int[] a = new int[n];
            for (int i = 0; i < n; i++) a[i] = value;
            return a;
        }

        private static short[] NewShortArray(int n, short value)
        {
            short[] a = new short[n];
            for (int i = 0; i < n; i++) a[i] = value;
            return a;
        }

        private static int[] Grow(int[] a, int n, int value)
        {
            int[] b = NewArray(n, value);
            Array.Copy(a, b, Math.Min(a.Length, n));
            return b;
        }

        private static short[] Grow(short[] a, int n, short value)
        {
            short[] b = NewShortArray(n, value);
            Array.Copy(a, b, Math.Min(a.Length, n));
            return b;
        }

        private static int Clamp(int v, int min, int max)
        {
            return v < min ? min : (v > max ? max : v);
        }

        private void CheckRow(int r)
        {
            if (r < 0 || r >= this.rows) throw new ArgumentException("Subscript out of range (row " + r + ")");
        }

        private void CheckCol(int c)
        {
            if (c < 0 || c >= this.cols) throw new ArgumentException("Subscript out of range (col " + c + ")");
        }

        private Cell GetCell(int r, int c)
        {
            if (this.cells[r, c] == null)
            {
                this.cells[r, c] = new Cell();
            }
            return this.cells[r, c];
        }

        private bool IsFixed(int r, int c)
        {
            return r < this.fixedRows || c < this.fixedCols;
        }

        private Color GetBackColor(int r, int c)
        {
            Cell cell = this.cells[r, c];
            if (cell != null && !cell.BackColor.IsEmpty) return cell.BackColor;
            return this.IsFixed(r, c) ? this.backColorFixed : this.BackColor;
        }

        private Color GetForeColor(int r, int c)
        {
            Cell cell = this.cells[r, c];
            if (cell != null && !cell.ForeColor.IsEmpty) return cell.ForeColor;
            return this.IsFixed(r, c) ? SystemColors.ControlText : this.ForeColor;
        }

        private static float Dpi
        {
            get
            {
                if (dpi == 0)
                {
                    try
                    {
                        using (Graphics g = Graphics.FromHwnd(IntPtr.Zero)) dpi = g.DpiX;
                    }
                    catch
                    {
                        dpi = 96;
                    }
                }
                return dpi;
            }
        }

        private int Px(int twips)
        {
            return (int)Math.Round(twips * Dpi / 1440f);
        }

        private int Twips(int px)
        {
            return (int)Math.Round(px * 1440f / Dpi);
        }

        private int RowPx(int r)
        {
            return this.rowHeight[r] < 0 ? this.Font.Height + 3 : this.Px(this.rowHeight[r]);
        }

        private int ColPx(int c)
        {
            return this.colWidth[c] < 0 ? DefaultColWidthPx : this.Px(this.colWidth[c]);
        }

        private int FixedHeight
        {
            get
            {
                int h = 0;
                for (int r = 0; r < this.fixedRows; r++) h += this.RowPx(r);
                return h;
            }
        }

        private int FixedWidth
        {
            get
            {
                int w = 0;
                for (int c = 0; c < this.fixedCols; c++) w += this.ColPx(c);
                return w;
            }
        }

        // Client area inside the border and the scroll bars, pixels.
        private Rectangle CellArea
        {
            get
            {
                int w = this.Width - 2 * BorderWidth - (this.vScroll.Visible ? this.vScroll.Width : 0);
                int h = this.Height - 2 * BorderWidth - (this.hScroll.Visible ? this.hScroll.Height : 0);
                return new Rectangle(BorderWidth, BorderWidth, Math.Max(0, w), Math.Max(0, h));
            }
        }

        // Part of the cell area that scrolls.
        private Rectangle DataArea
        {
            get
            {
                Rectangle a = this.CellArea;
                return Rectangle.FromLTRB(a.Left + this.FixedWidth, a.Top + this.FixedHeight, a.Right, a.Bottom);
            }
        }

        private int RowTop(int r)
        {
            return RowTop(r, BorderWidth, this.topRow);
        }

        private int RowTop(int r, int origin, int top)
        {
            int y = origin;
            if (r < this.fixedRows)
            {
                for (int i = 0; i < r; i++) y += this.RowPx(i);
                return y;
            }
            y += this.FixedHeight;
            for (int i = top; i < r; i++) y += this.RowPx(i);
            for (int i = r; i < top; i++) y -= this.RowPx(i);
            return y;
        }

        private int ColLeft(int c)
        {
            return ColLeft(c, BorderWidth, this.leftCol);
        }

        private int ColLeft(int c, int origin, int left)
        {
            int x = origin;
            if (c < this.fixedCols)
            {
                for (int i = 0; i < c; i++) x += this.ColPx(i);
                return x;
            }
            x += this.FixedWidth;
            for (int i = left; i < c; i++) x += this.ColPx(i);
            for (int i = c; i < left; i++) x -= this.ColPx(i);
            return x;
        }

        // Row under a y position (pixels); beyond the last row gives the last row.
        private int HitRow(int y)
        {
            int top = BorderWidth;
            for (int r = 0; r < this.fixedRows; r++)
            {
                top += this.RowPx(r);
                if (y < top) return r;
            }
            for (int r = this.topRow; r < this.rows; r++)
            {
                top += this.RowPx(r);
                if (y < top) return r;
            }
            return this.rows - 1;
        }

        private int HitCol(int x)
        {
            int left = BorderWidth;
            for (int c = 0; c < this.fixedCols; c++)
            {
                left += this.ColPx(c);
                if (x < left) return c;
            }
            for (int c = this.leftCol; c < this.cols; c++)
            {
                left += this.ColPx(c);
                if (x < left) return c;
            }
            return this.cols - 1;
        }

        // Column whose right border is under x in the heading rows, or -1.
        private int HitColBorder(int x, int y)
        {
            // Only flexResizeColumns is checked, so flexResizeRows has no effect in this stub,
            // unlike the control, where the user can also drag row borders.
            if ((this.allowUserResizing & AllowUserResizeSettings.flexResizeColumns) == 0) return -1;
            if (y >= BorderWidth + Math.Max(this.FixedHeight, this.fixedRows == 0 ? this.RowPx(0) : 0)) return -1;
            for (int c = 0; c < this.cols; c++)
            {
                if (c >= this.fixedCols && c < this.leftCol) continue;
                int right = this.ColLeft(c) + this.ColPx(c);
                if (Math.Abs(x - right) <= ResizeMargin) return c;
            }
            return -1;
        }

        private void Changed()
        {
            if (this.redraw)
            {
                this.Invalidate();
            }
        }

        private void LayoutChanged()
        {
            if (this.redraw && !this.initializing)
            {
                this.UpdateScrollBars();
                this.Invalidate();
            }
        }

        #endregion

        #region scrolling

        private void UpdateScrollBars()
        {
            if (this.syncingScrollBars) return;
            this.syncingScrollBars = true;

            int totalW = 0;
            int totalH = 0;
            for (int c = 0; c < this.cols; c++) totalW += this.ColPx(c);
            for (int r = 0; r < this.rows; r++) totalH += this.RowPx(r);
            int availW = this.Width - 2 * BorderWidth;
            int availH = this.Height - 2 * BorderWidth;
            bool needV = totalH > availH;
            bool needH = totalW > availW - (needV ? this.vScroll.Width : 0);
            if (needH && !needV) needV = totalH > availH - this.hScroll.Height;
            this.vScroll.Visible = needV;
            this.hScroll.Visible = needH;

            Rectangle area = this.CellArea;
            this.vScroll.SetBounds(this.Width - BorderWidth - this.vScroll.Width, BorderWidth, this.vScroll.Width, area.Height);
            this.hScroll.SetBounds(BorderWidth, this.Height - BorderWidth - this.hScroll.Height, area.Width, this.hScroll.Height);

            // Last top row / left column that still fills the data area.
            Rectangle data = this.DataArea;
            this.maxTopRow = this.rows - 1;
            for (int r = this.rows - 1, h = 0; r >= this.fixedRows; r--)
            {
                h += this.RowPx(r);
                if (h > data.Height) break;
                this.maxTopRow = r;
            }
            this.maxLeftCol = this.cols - 1;
            for (int c = this.cols - 1, w = 0; c >= this.fixedCols; c--)
            {
                w += this.ColPx(c);
                if (w > data.Width) break;
                this.maxLeftCol = c;
            }
            this.maxTopRow = Math.Max(this.maxTopRow, this.fixedRows);
            this.maxLeftCol = Math.Max(this.maxLeftCol, this.fixedCols);

            int newTop = Clamp(this.topRow, this.fixedRows, this.maxTopRow);
            int newLeft = Clamp(this.leftCol, this.fixedCols, this.maxLeftCol);
            SetScrollBar(this.vScroll, this.fixedRows, this.rows - 1, this.rows - this.maxTopRow, newTop);
            SetScrollBar(this.hScroll, this.fixedCols, this.cols - 1, this.cols - this.maxLeftCol, newLeft);
            this.syncingScrollBars = false;

            if (newTop != this.topRow || newLeft != this.leftCol)
            {
                this.ScrollTo(newTop, newLeft);
            }
        }

        private static void SetScrollBar(ScrollBar bar, int min, int max, int page, int value)
        {
            bar.Minimum = min;
            bar.Maximum = Math.Max(min, max);
            bar.LargeChange = Math.Max(1, page);
            bar.SmallChange = 1;
            bar.Value = Clamp(value, bar.Minimum, bar.Maximum);
        }

        // Sets TopRow/LeftCol within range; Scroll when either changed.
        private void ScrollTo(int top, int left)
        {
            top = Clamp(top, this.fixedRows, Math.Max(this.fixedRows, this.maxTopRow));
            left = Clamp(left, this.fixedCols, Math.Max(this.fixedCols, this.maxLeftCol));
            if (top == this.topRow && left == this.leftCol) return;
            this.topRow = top;
            this.leftCol = left;
            if (!this.syncingScrollBars)
            {
                this.syncingScrollBars = true;
                if (this.vScroll.Maximum >= top && this.vScroll.Minimum <= top) this.vScroll.Value = top;
                if (this.hScroll.Maximum >= left && this.hScroll.Minimum <= left) this.hScroll.Value = left;
                this.syncingScrollBars = false;
            }
            this.Changed();
            if (this.Scroll != null)
            {
                this.Scroll(this, EventArgs.Empty);
            }
        }

        private void EnsureVisible(int r, int c)
        {
            int top = this.topRow;
            int left = this.leftCol;
            if (r >= this.fixedRows)
            {
                if (r < top) top = r;
                else
                {
                    // move down until the row's bottom fits
                    while (top < r && this.RowTop(r, BorderWidth, top) + this.RowPx(r) > this.DataArea.Bottom) top++;
                }
            }
            if (c >= this.fixedCols)
            {
                if (c < left) left = c;
                else
                {
                    while (left < c && this.ColLeft(c, BorderWidth, left) + this.ColPx(c) > this.DataArea.Right) left++;
                }
            }
            this.ScrollTo(top, left);
        }

        private void OnScrollBarScroll(object sender, ScrollEventArgs e)
        {
            if (this.syncingScrollBars) return;
            if (!this.scrollTrack && e.Type == ScrollEventType.ThumbTrack) return;
            if (sender == this.vScroll)
            {
                this.ScrollTo(e.NewValue, this.leftCol);
            }
            else
            {
                this.ScrollTo(this.topRow, e.NewValue);
            }
        }

        protected override void OnResize(EventArgs e)
        {
            this.UpdateScrollBars();
            base.OnResize(e);
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            this.LayoutChanged();
        }

        #endregion

        #region painting

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.Clear(SystemColors.AppWorkspace);
            Rectangle area = this.CellArea;
            g.SetClip(area);
            this.PaintCells(g, area, this.topRow, this.leftCol, true);
            g.ResetClip();
            ControlPaint.DrawBorder3D(g, this.ClientRectangle, Border3DStyle.Sunken);
            base.OnPaint(e);
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            this.Invalidate();
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);
            this.Invalidate();
        }

        private void PaintCells(Graphics g, Rectangle area, int top, int left, bool withSelection)
        {
            int selTop = Math.Min(this.row, this.rowSel), selBottom = Math.Max(this.row, this.rowSel);
            int selLeft = Math.Min(this.col, this.colSel), selRight = Math.Max(this.col, this.colSel);
            using (Pen fixedPen = new Pen(SystemColors.ControlDark))
            using (Pen gridPen = new Pen(Color.Silver))
            {
                int y = area.Top;
                foreach (int r in Shown(this.fixedRows, top, this.rows))
                {
                    if (y >= area.Bottom) break;
                    int h = this.RowPx(r);
                    int x = area.Left;
                    foreach (int c in Shown(this.fixedCols, left, this.cols))
                    {
                        if (x >= area.Right) break;
                        int w = this.ColPx(c);
                        if (w > 0 && h > 0)
                        {
                            Rectangle rect = new Rectangle(x, y, w, h);
                            bool isFixed = this.IsFixed(r, c);
                            bool selected = withSelection && !isFixed && r >= selTop && r <= selBottom && c >= selLeft && c <= selRight &&
                                !(r == this.row && c == this.col);
                            this.PaintCell(g, rect, r, c, selected);
                            Pen pen = isFixed ? fixedPen : gridPen;
                            g.DrawLine(pen, rect.Right - 1, rect.Top, rect.Right - 1, rect.Bottom - 1);
                            g.DrawLine(pen, rect.Left, rect.Bottom - 1, rect.Right - 1, rect.Bottom - 1);
                            if (withSelection && r == this.row && c == this.col && !isFixed && this.Focused)
                            {
                                ControlPaint.DrawFocusRectangle(g, new Rectangle(rect.X, rect.Y, rect.Width - 1, rect.Height - 1));
                            }
                        }
                        x += w;
                    }
                    y += h;
                }
            }
        }

        // Fixed indexes, then the scrolled ones from first on.
        private static System.Collections.Generic.IEnumerable<int> Shown(int fixedCount, int first, int count)
        {
            for (int i = 0; i < fixedCount && i < count; i++) yield return i;
            for (int i = Math.Max(first, fixedCount); i < count; i++) yield return i;
        }

        private void PaintCell(Graphics g, Rectangle rect, int r, int c, bool selected)
        {
            Cell cell = this.cells[r, c];
            Color back = selected ? SystemColors.Highlight : this.GetBackColor(r, c);
            Color fore = selected ? SystemColors.HighlightText : this.GetForeColor(r, c);
            using (SolidBrush b = new SolidBrush(back)) g.FillRectangle(b, rect);
            if (cell == null) return;

            if (cell.Picture != null)
            {
                Size s = cell.Picture.Size;
                Point p = Align(rect, s, cell.PictureAlignment);
                g.DrawImage(cell.Picture, new Rectangle(p, s));
            }
            if (cell.Text.Length > 0)
            {
                short align = (r < this.fixedRows) ? this.get_FixedAlignment(c) : this.colAlignment[c];
                using (StringFormat sf = new StringFormat(StringFormatFlags.NoWrap))
                using (SolidBrush b = new SolidBrush(fore))
                {
                    if (align >= 0 && align <= 8)
                    {
                        sf.Alignment = (StringAlignment)(align / 3);
                        sf.LineAlignment = (StringAlignment)(align % 3);
                    }
                    else
                    {
                        double number;
                        sf.Alignment = double.TryParse(cell.Text, out number) ? StringAlignment.Far : StringAlignment.Near;
                        sf.LineAlignment = StringAlignment.Center;
                    }
                    sf.Trimming = StringTrimming.None;
                    Rectangle textRect = new Rectangle(rect.X + 2, rect.Y + 1, rect.Width - 4, rect.Height - 2);
                    g.DrawString(cell.Text, this.Font, b, textRect, sf);
                }
            }
        }

        // Alignment codes 0-8: column-major Left/Center/Right x Top/Center/Bottom.
        private static Point Align(Rectangle rect, Size size, short align)
        {
            int h = (align >= 0 && align <= 8) ? align / 3 : 0;
            int v = (align >= 0 && align <= 8) ? align % 3 : 0;
            int x = rect.X + (h == 0 ? 0 : (h == 1 ? (rect.Width - size.Width) / 2 : rect.Width - size.Width));
            int y = rect.Y + (v == 0 ? 0 : (v == 1 ? (rect.Height - size.Height) / 2 : rect.Height - size.Height));
            return new Point(x, y);
        }

        #endregion

        #region mouse and keyboard

        private static short ButtonCode(MouseButtons b)
        {
            switch (b)
            {
                case MouseButtons.Left: return 1;
                case MouseButtons.Right: return 2;
                case MouseButtons.Middle: return 4;
                default: return 0;
            }
        }

        private void TrackMouse(int x, int y)
        {
            this.mouseRow = this.HitRow(y);
            this.mouseCol = this.HitCol(x);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            this.Focus();
            this.TrackMouse(e.X, e.Y);
            if (e.Button == MouseButtons.Left)
            {
                this.resizingCol = this.HitColBorder(e.X, e.Y);
                if (this.resizingCol < 0)
                {
                    this.SelectByMouse(this.mouseRow, this.mouseCol, (Control.ModifierKeys & Keys.Shift) != 0);
                }
            }
            if (this.MouseDownEvent != null)
            {
                // Only the button code is passed here; the control's MouseDown event also reports
                // the Shift state and the x and y position.
                this.MouseDownEvent(this, new DMSFlexGridEvents_MouseDownEvent(ButtonCode(e.Button)));
            }
        }

        // A click on a heading selects its whole row/column (the corner selects everything).
        private void SelectByMouse(int r, int c, bool extend)
        {
            int lastRow = this.rows - 1;
            int lastCol = this.cols - 1;
            if (this.rows <= this.fixedRows || this.cols <= this.fixedCols) return;
            if (r < this.fixedRows && c < this.fixedCols)
            {
                this.SetCurrent(this.fixedRows, this.fixedCols);
                this.rowSel = lastRow;
                this.colSel = lastCol;
            }
            else if (r < this.fixedRows)
            {
                this.SetCurrent(this.fixedRows, c);
                this.rowSel = lastRow;
            }
            else if (c < this.fixedCols)
            {
                this.SetCurrent(r, this.fixedCols);
                this.colSel = lastCol;
            }
            else if (extend)
            {
                this.rowSel = r;
                this.colSel = c;
                this.selecting = true;
            }
            else
            {
                this.SetCurrent(r, c);
                this.selecting = true;
            }
            this.Changed();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            this.TrackMouse(e.X, e.Y);
            if (this.resizingCol >= 0)
            {
                int width = Math.Max(0, e.X - this.ColLeft(this.resizingCol));
                this.colWidth[this.resizingCol] = this.Twips(width);
                this.LayoutChanged();
            }
            else if (this.selecting && (e.Button & MouseButtons.Left) != 0)
            {
                int r = Math.Max(this.fixedRows, this.mouseRow);
                int c = Math.Max(this.fixedCols, this.mouseCol);
                if (r != this.rowSel || c != this.colSel)
                {
                    this.rowSel = r;
                    this.colSel = c;
                    this.EnsureVisible(r, c);
                    this.Changed();
                }
            }
            else
            {
                this.Cursor = this.HitColBorder(e.X, e.Y) >= 0 ? Cursors.VSplit : Cursors.Default;
            }
            if (this.MouseMoveEvent != null)
            {
                // The event object is built with no values in this stub, whereas the control's
                // MouseMove event reports the button, the Shift state and the x and y position.
                this.MouseMoveEvent(this, new DMSFlexGridEvents_MouseMoveEvent());
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            this.TrackMouse(e.X, e.Y);
            this.resizingCol = -1;
            this.selecting = false;
            if (this.MouseUpEvent != null)
            {
                // As with MouseDown, only the button code is passed; the control's MouseUp event
                // also carries the Shift state and the x and y position.
                this.MouseUpEvent(this, new DMSFlexGridEvents_MouseUpEvent(ButtonCode(e.Button)));
            }
        }

        protected override void OnDoubleClick(EventArgs e)
        {
            base.OnDoubleClick(e);
            if (this.DblClick != null)
            {
                this.DblClick(this, e);
            }
        }

        protected override bool IsInputKey(Keys keyData)
        {
            switch (keyData & Keys.KeyCode)
            {
                case Keys.Up:
                case Keys.Down:
                case Keys.Left:
                case Keys.Right:
                case Keys.PageUp:
                case Keys.PageDown:
                case Keys.Home:
                case Keys.End:
                case Keys.Enter:
                    return true;
            }
            return base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (this.KeyDownEvent != null)
            {
                // The control's KeyDown event also reports the Shift state and lets a handler
                // change the key code; here only the key code is sent, and the navigation below
                // reads e.KeyCode whatever the handler does.
                this.KeyDownEvent(this, new DMSFlexGridEvents_KeyDownEvent((short)e.KeyCode));
            }
            if (this.rows <= this.fixedRows || this.cols <= this.fixedCols) return;

            bool extend = e.Shift;
            int r = extend ? this.rowSel : this.row;
            int c = extend ? this.colSel : this.col;
            int page = Math.Max(1, this.maxTopRow < this.rows - 1 ? this.DataArea.Height / Math.Max(1, this.RowPx(this.topRow)) : this.rows);
            switch (e.KeyCode)
            {
                case Keys.Up: r--; break;
                case Keys.Down: r++; break;
                case Keys.Left: c--; break;
                case Keys.Right: c++; break;
                case Keys.PageUp: r -= page; break;
                case Keys.PageDown: r += page; break;
                case Keys.Home: c = this.fixedCols; if (e.Control) r = this.fixedRows; break;
                case Keys.End: c = this.cols - 1; if (e.Control) r = this.rows - 1; break;
                default: return;
            }
            r = Clamp(r, this.fixedRows, this.rows - 1);
            c = Clamp(c, this.fixedCols, this.cols - 1);
            if (extend)
            {
                this.rowSel = r;
                this.colSel = c;
                this.Changed();
            }
            else
            {
                this.SetCurrent(r, c);
            }
            this.EnsureVisible(r, c);
            e.Handled = true;
        }

        #endregion
    }
}
