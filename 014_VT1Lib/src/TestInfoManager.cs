/*
 * Adds a debug aid for test builds. SetupTestTag walks a form's control tree, records each control
 * it reaches in a shared table and hooks a mouse-up handler once per control. Form logic then
 * calls SetTagText or SetGridTagText to attach a text built from a command key, an optional index
 * and a type name, either to the whole control or to one grid cell keyed by row and column.
 * Releasing the middle button over a recorded control shows that text in a message box; for a
 * FlexGrid or grid view it opens a dialog that copies the grid and shows each cell's recorded
 * text. The public entry points are marked Conditional("TEST"), so their calls disappear from
 * builds without that symbol, and SetupTestTag must have reached a control before any text can be
 * recorded for it.
 */
using System.Windows.Forms;
using System.Collections.Generic;
using AxMSFlexGridLib;
using System.Diagnostics;
using MEXE02CommonLib;
using System.Drawing;
using System;
using System.Linq;

namespace VT1Lib
{
    /// <summary> 各コントロールのTagにテスト用の情報を追加するクラス </summary>
    public class TestInfoManager
    {
        /// <summary>
        /// Created when the class is first used; with the constructor private this is the only
        /// instance, so tagTable is shared by every caller.
        /// </summary>
        private static TestInfoManager singleton = new TestInfoManager();
        /// <summary> シングルトンインスタンスを取得する </summary>
        public static TestInfoManager Instance
        {
            get { return singleton; }
        }

        /// <summary>
        /// Maps each control visited by SetupTestTag to the item holding its test text; a control
        /// missing here is treated as not taking part, and no code in this class removes entries.
        /// </summary>
        private Dictionary<Control, ControlTagItem> tagTable = new Dictionary<Control, ControlTagItem>();

        /// <summary> シングルトン対象のコンストラクタ </summary>
        private TestInfoManager()
        {
        }


        /// <summary> コントロールツリーにテスト用の情報を登録する
        /// <para>帳票オブジェクトの生成ロジックが存在するフォームの構築メソッドの最後などに本メソッドを呼び出すことでコントロールツリーにテスト用の情報が登録される</para>
        /// </summary>
        /// <param name="parent"> コントロールツリーのトップ要素 </param>
        [Conditional("TEST")]
        public void SetupTestTag(Control parent)
        {
            // Any exception during the walk is dropped; controls visited before it stay
            // registered.
            try
            {
                DigChild(parent);
            }
            catch
            {
            }
        }

        /// <summary> 本機能の対象となっているかどうか </summary>
        /// <returns> TagTableにインスタンスが含まれていればデバッグ機能ON,そうでないならデバッグ機能OFF </returns>
        private bool IsBindedToDebugFunc(Control c)
        {
            return tagTable.ContainsKey(c);
        }

        /// <summary> テスト情報が既に登録されているか?を確認する </summary>
        /// <param name="c"> 確認したいコントロール </param>
        /// <returns> 登録済ならTrue そうでなければFalse </returns>
        private bool CheckIsRegistered(Control c)
        {
            // Only the single-string SetTagString sets IsRegistered, so for a plain control the
            // first recorded text wins and later SetTagText calls are ignored; recording grid
            // cells leaves it false.
            return tagTable[c].IsRegistered;
        }

        /// <summary> コントロールをテーブルに登録し、マウスイベントを設定する </summary>
        /// <param name="c"> 登録したいコントロール </param>
        private void AddTagTable(Control c)
        {

            //コントロールにMouseクリックイベント登録
            var ctlTagItem = CreateControlTagItem(c);
            // The item is built before this check, but only a control seen for the first time gets
            // a handler and an entry, so running SetupTestTag again on the same tree attaches no
            // second handler.
            if (!tagTable.ContainsKey(c))
            {
                SetEvent(c);
                tagTable.Add(c, ctlTagItem);
            }
        }

        /// <summary>
        /// TestInfoをセットする
        /// </summary>
        private void SetTag(Control c, string text)
        {
            tagTable[c].SetTagString(text);
        }

        /// <summary>
        /// Valid only for controls whose item is a GridTagItem (FlexGrids and IGridView controls);
        /// for any other control the cast throws, and SetGridTagText's catch drops it.
        /// </summary>
        private void SetTag(Control c, string key, string text)
        {
            ((GridTagItem)tagTable[c]).SetTagString(key, text);
        }

        /// <summary>
        /// Tagを取得する
        /// </summary>
        private object GetTag(Control c)
        {
            // For a GridTagItem this is the row/column dictionary; otherwise it is the stored
            // string, which stays null until a text is set.
            return tagTable[c].Tag;
        }

        /// <summary>
        /// ツリーすべてのテーブルを作る
        /// </summary>
        private void DigChild(Control c)
        {
            // Recursive and depth-first, registering a control before its children, so a grid view
            // and any FlexGrid inside it each get their own entry and handler.
            AddTagTable(c);

            if (c.HasChildren)
            {
                foreach (Control ctrl in c.Controls)
                {
                    DigChild(ctrl);
                }
            }
        }

        /// <summary>
        /// Tagを持つコントロールを生成する
        /// </summary>
        private ControlTagItem CreateControlTagItem(Control c)
        {
            ControlTagItem tag_item;
            // Both grid kinds get a GridTagItem so texts can be stored per cell; every other
            // control gets a plain item holding one string.
            if (c is AxMSFlexGrid)
            {
                tag_item = new GridTagItem() { Ctrl = c };
            }
            else if (c is IGridView)
            {
                tag_item = new GridTagItem() { Ctrl = c };
            }
            else
            {
                tag_item = new ControlTagItem() { Ctrl = c };
            }
            return tag_item;
        }

        /// <summary>
        /// マウスイベントをコントロールにセットする
        /// </summary>
        private void SetEvent(Control c)
        {
            // The FlexGrid wrapper is hooked through its own MouseUpEvent, an IGridView through
            // its UserControl MouseUp, and every other control through Control.MouseUp.
            if (c is AxMSFlexGrid)
            {
                SetMouseClickEvent((AxMSFlexGrid)c);
            }
            else if (c is IGridView)
            {
                SetMouseClickEvent((IGridView)c);
            }
            else
            {
                SetMouseClickEvent(c);
            }
        }

        /// <summary>
        /// テストメッセージを登録する
        /// </summary>
        [Conditional("TEST")]
        public void SetTagText(Type monViewLogic, string cmdKey, int? index, Control ctrl)
        {
            try
            {
                // Returns quietly when SetupTestTag has not reached this control or when it
                // already has a text, so the first call for a control decides its text.
                if (!IsBindedToDebugFunc(ctrl))
                {
                    return;
                }
                if (CheckIsRegistered(ctrl))
                {
                    return;
                }
                string tagtext = CreateTagText(monViewLogic, cmdKey, index);
                SetTag(ctrl, tagtext);
            }
            catch
            {
            }
        }

        /// <summary>
        /// テストメッセージを登録する
        /// </summary>
        [Conditional("TEST")]
        public void SetGridTagText(Type monViewLogic, string cmdKey, int? index, int row, int col, Control gridObject)
        {
            try
            {
                // Recording a cell does not set IsRegistered, so repeated calls keep adding or
                // replacing cell texts; only an earlier SetTagText on the same grid stops them
                // here.
                var ctrl = gridObject;
                if (!IsBindedToDebugFunc(ctrl))
                {
                    return;
                }
                if (CheckIsRegistered(ctrl))
                {
                    return;
                }
                var tagtext = CreateTagText(monViewLogic, cmdKey, index);
                var key = CreateKey(row, col);
                SetTag(ctrl, key, tagtext);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Builds the cell key used both for recorded texts and for the dialog's cell snapshot,
        /// e.g. row 2, column 5 gives "R2C5".
        /// </summary>
        private string CreateKey(int row, int col)
        {
            return "R" + row.ToString() + "C" + col.ToString();
        }

        /// <summary>
        /// TagStringに持たせる文字列を作る
        /// </summary>
        private string CreateTagText(Type monViewLogic, string cmdKey, int? index)
        {
            // Example: cmdKey "K1", index 3 and a type Ns.View give the lines "CmdKey : K1",
            // "Index : 3" and "Type : Ns.View"; with a null index the middle line is left out.
            string tagtext = "CmdKey : " + cmdKey;
            if (index.HasValue)
            {
                tagtext += Environment.NewLine + "Index : " + index;
            }

            tagtext += Environment.NewLine + "Type : " + monViewLogic.FullName;
            return tagtext;
        }

        /// <summary>
        /// Control型の移譲用マウスイベントの追加
        /// </summary>
        private void SetMouseClickEvent(Control c)
        {
            c.MouseUp += new MouseEventHandler(ControlOnMouseUp);
        }

        /// <summary>
        /// FlexGridの移譲用マウスイベントの追加
        /// </summary>
        private void SetMouseClickEvent(AxMSFlexGrid grid)
        {
            grid.MouseUpEvent += new DMSFlexGridEvents_MouseUpEventHandler(grid_MouseUpEvent);
        }

        /// <summary>
        /// IGridViewの移譲用マウスイベントの追加
        /// </summary>
        private void SetMouseClickEvent(IGridView c)
        {
            // An IGridView is cast to UserControl here; if it isn't one the cast throws, and
            // SetupTestTag's catch ends the tree walk.
            var gridControl = (UserControl)c;
            gridControl.MouseUp += new MouseEventHandler(GridViewOnMouseUp);
        }

        /// <summary>
        /// IGridViewの移譲イベント
        /// </summary>
        private void GridViewOnMouseUp(object sender, MouseEventArgs e)
        {
            try
            {
                // Only the middle button acts, and only when the pointer is over a FlexGrid child
                // of the view; e.X and e.Y are in the view's client coordinates, which
                // GetChildAtPoint expects.
                if (e.Button == MouseButtons.Middle)
                {
                    AxMSFlexGrid grid = ((UserControl)sender).GetChildAtPoint(new Point(e.X, e.Y)) as AxMSFlexGrid;
                    if (grid == null)
                    {
                        return;
                    }
                    // Cell texts may have been recorded on the view or on the inner grid; the
                    // view's dictionary is used unless it is empty, and then the grid's is used.
                    IDictionary<string, string> tags = GetTag((Control)sender) as IDictionary<string, string>;
                    if (tags.Count == 0)
                    {
                        tags = GetTag(grid) as IDictionary<string, string>;
                    }
                    ShowGridDialog(grid, tags, CreateKey);
                }
            }
            catch
            {
            }
        }


        /// <summary>
        /// Controlの移譲用Mouseイベント
        /// </summary>
        private void ControlOnMouseUp(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.Button == MouseButtons.Middle)
                {
                    Control selectctrl = (Control)sender;
                    // For a UserControl the child under the pointer is shown instead of the
                    // container; a null child, an unregistered control or a control with no text
                    // (null Tag) makes this block throw, and the catch means nothing is shown.
                    if (sender is UserControl)
                    {
                        selectctrl = ((UserControl)sender).GetChildAtPoint(new Point(e.X, e.Y));
                    }
                    string tag = GetTag(selectctrl).ToString();
                    MessageBox.Show(ErrorMessageManager.GetErrorMessageManager().OwnerWindow,tag, selectctrl.Name, MessageBoxButtons.OK);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// FlexGridの移譲用メソッド
        /// </summary>
        private void grid_MouseUpEvent(object sender, DMSFlexGridEvents_MouseUpEvent e)
        {
            try
            {
                // Other buttons leave without doing anything.
                if (e.button != 4/*Middle*/)
                {
                    return;
                }
                AxMSFlexGrid grid = sender as AxMSFlexGrid;
                if (grid == null)
                {
                    return;
                }
                IDictionary<string, string> tags = GetTag(grid) as IDictionary<string, string>;
                // Reverse of GridViewOnMouseUp: the grid's own dictionary comes first, and when it
                // holds no cell texts the nearest IGridView ancestor's is used.
                if (tags.Count == 0)
                {
                    var parent = SearchParentControlType(typeof(IGridView), grid);
                    tags = GetTag(parent) as IDictionary<string, string>;
                }
                ShowGridDialog(grid, tags, CreateKey);
            }
            catch
            {
            }
        }

        /// <summary>
        /// 指定した型の親コントロールを検索する(見つからなければnull)
        /// </summary>
        private Control SearchParentControlType(Type t, Control c)
        {
            Control tmp = null;
            // Walks up the Parent chain from c; tmp is reset to null after each step that finds no
            // match, so reaching the top returns null.
            while (c.Parent != null)
            {
                tmp = c.Parent;
                bool isfind = false;
                if (t.IsClass)
                {
                    isfind = t.IsSubclassOf(c.GetType()) || t == tmp.GetType();
                }
                else if (t.IsInterface)
                {
                    // An interface is matched by looking it up by full name on the ancestor's
                    // type.
                    if (tmp.GetType().GetInterface(t.FullName) != null)
                    {
                        isfind = true;
                    }
                }

                if (isfind)
                {
                    break;
                }
                c = tmp;
                tmp = null;
            }
            return tmp;
        }

        /// <summary>
        /// デバッグ用Gridの情報を表示
        /// </summary>
        private void ShowGridDialog(AxMSFlexGrid grid, IDictionary<string, string> tag, Func<int, int, string> createKeyMethod)
        {
            try
            {
                // The dialog is modal, so this returns only after it closes; any failure building
                // or showing it is dropped.
                GridTestDialog2 frm = new GridTestDialog2(grid, tag, createKeyMethod);
                frm.ShowDialog(ErrorMessageManager.GetErrorMessageManager().OwnerWindow);
            }
            catch
            {
            }
        }

        /// <summary> 対象のコントロールにTestInfoを持たせるクラス </summary>
        private class ControlTagItem
        {
            /// <summary>
            /// Stays null until SetTagString runs, which is why an untagged control's Tag is null.
            /// </summary>
            private string tag = null;
            public Control Ctrl { get; set; }
            public bool IsRegistered { get; set; }

            /// <summary>
            /// 以下の特性を持たせる
            /// IsRegisted Tag プロパティ
            /// </summary>
            public ControlTagItem()
            {
                IsRegistered = false;
            }

            public virtual object Tag
            {
                get
                {
                    return this.tag;
                }
            }

            public void SetTagString(string str)
            {
                tag = str;
                IsRegistered = true;
            }
        }

        /// <summary> Gridが対象なら持たせるクラス </summary>
        private class GridTagItem : ControlTagItem
        {
            /// <summary>
            /// Cell texts keyed by CreateKey strings such as "R0C1"; the dialog reads these keys
            /// relative to the first non-fixed cell, and a repeated key replaces the earlier text.
            /// </summary>
            Dictionary<string, string> tagTable = new Dictionary<string, string>();

            public void SetTagString(string rowcolKey, string str)
            {
                if (tagTable.ContainsKey(rowcolKey))
                {
                    tagTable[rowcolKey] = str;
                }
                else
                {
                    tagTable.Add(rowcolKey, str);
                }
            }

            /// <summary>
            /// Returns the dictionary rather than the base string, so callers cast Tag to
            /// IDictionary&lt;string,string&gt;; a string set through the base SetTagString is not
            /// visible through this property.
            /// </summary>
            public override object Tag
            {
                get
                {
                    return this.tagTable;
                }
            }
        }

        /// <summary> FlexGridのTestInfo表示用フォーム(連番のみ対応) </summary>
        class GridTestDialog2 : Form
        {
            private DataGridView copyGrid;
            /// <summary>
            /// Snapshot of one FlexGrid cell taken when the dialog opens.
            /// </summary>
            private struct TestCellInfo
            {
                public string Text;
                public Color BackColor;
            }
            /// <summary>
            /// Recorded cell texts, keyed relative to the first non-fixed row and column.
            /// </summary>
            private IDictionary<string, string> tag = null;
            /// <summary>
            /// Snapshot of every cell, fixed ones included, keyed by absolute row and column.
            /// </summary>
            private IDictionary<string, TestCellInfo> gridInfo;
            /// <summary>
            /// Deferred LINQ queries set in SaveGridInfo; each ElementAt call in InitializeCopyGrid
            /// runs the query again from the start against the live FlexGrid.
            /// </summary>
            private IEnumerable<int> gridColWidth = null;
            private IEnumerable<int> gridRowHeight = null;
            private Func<int, int, string> keyCreateMethod;
            private int gridFixedRows;
            private int gridFixedCols;
            private int gridRows;
            private int gridCols;

            public GridTestDialog2(AxMSFlexGrid grid, IDictionary<string, string> tag, Func<int, int, string> keyCreateMethod)
            {
                this.Text = grid.Name;
                this.Height = 512;
                this.Width = 768;
                this.tag = tag;
                // keyCreateMethod must be set before SaveGridInfo, which builds its keys with it,
                // and SaveGridInfo must run before InitializeCopyGrid, which reads the saved
                // counts, sizes and cells.
                this.keyCreateMethod = keyCreateMethod;

                Panel panel = new Panel() { Dock = DockStyle.Fill };

                //現在のGridの情報を保持
                SaveGridInfo(grid);


                //コピーしたフレックスグリッドの作成
                InitializeCopyGrid();

                //コピーグリッドを貼り付け
                copyGrid.Dock = DockStyle.Fill;
                panel.Controls.Add(copyGrid);


                Panel instancePanel = new Panel() { Dock = DockStyle.Top };

                var radioVal = new RadioButton() { Text = "値表示", Dock = DockStyle.Left };
                var radioAdr = new RadioButton() { Text = "Address表示", Dock = DockStyle.Left};
                // Selecting the value view writes the saved cell texts back into the non-fixed
                // cells.
                radioVal.CheckedChanged += (sender, e) => {
                    if (((RadioButton)sender).Name == radioVal.Name)
                    {
                        ReflectVal();
                    }
                };
                radioAdr.CheckedChanged += (sender, e) =>
                {
                    if (((RadioButton)sender).Name == radioVal.Name)
                    {
                        ReflectTestInfo();
                    }
                };
                // Setting this raises CheckedChanged while the form is still being built, so the
                // value view is applied once before the dialog is shown.
                radioVal.Checked = true;

                instancePanel.Controls.Add(radioAdr);
                instancePanel.Controls.Add(radioVal);

                Panel detailPanel = new Panel() { Dock = DockStyle.Bottom };
                var instanceTextBox = new TextBox() { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true };
                detailPanel.Controls.Add(instanceTextBox);
                // Copy-grid indices are absolute, so the fixed counts are subtracted before
                // building the key: with one fixed row and one fixed column, cell (3, 2) looks up
                // "R2C1". A missing key, which includes every fixed cell, shows "Not Registered"
                // on dark gray.
                copyGrid.SelectionChanged += (sender, e) =>
                {
                    int rowindex = copyGrid.SelectedCells[0].RowIndex;
                    int colindex = copyGrid.SelectedCells[0].ColumnIndex;
                    string text = "";
                    if (!tag.TryGetValue(keyCreateMethod(rowindex - gridFixedRows, colindex - gridFixedCols), out text))
                    {
                        text = "Not Registered";
                        instanceTextBox.BackColor = Color.DarkGray;
                    }
                    else
                    {
                        instanceTextBox.BackColor = SystemColors.Control;
                    }

                    instanceTextBox.Text = text;
                };

                // The Fill panel is added before the Top and Bottom panels; WinForms docks
                // controls in reverse order of addition, so the Fill panel gets the space they
                // leave.
                this.Controls.Add(panel);
                this.Controls.Add(instancePanel);
                this.Controls.Add(detailPanel);
            }

            /// <summary>
            /// グリッドの情報を保持する
            /// 固定行 固定列 行数 列数 高さ　幅　テキスト　背景色
            /// </summary>
            private void SaveGridInfo(AxMSFlexGrid grid)
            {
                //フレックス・グリッドの固定列数を取得
                this.gridFixedCols = grid.FixedCols;

                //フレックス・グリッドの固定行数を取得
                this.gridFixedRows = grid.FixedRows;

                //フレックス・グリッドの列数を取得
                this.gridCols = grid.Cols;

                //フレックス・グリッドの行数を取得
                this.gridRows = grid.Rows;

                //グリッド情報初期化
                this.gridInfo = new Dictionary<string, TestCellInfo>();

                //グリッド情報の保持
                for (int row = 0; row < gridRows; row++)
                {
                    for (int col = 0; col < gridCols; col++)
                    {
                        // Every cell is saved under its absolute key; GetCellColor moves the
                        // FlexGrid's current cell as a side effect.
                        var key = keyCreateMethod(row,col);
                        //セル情報の保持
                        TestCellInfo cellInfo = new TestCellInfo()
                        { 
                        Text = grid.get_TextMatrix(row, col),
                        BackColor = GetCellColor(grid, row, col)//セルの背景色を取得
                        };
                        gridInfo.Add(key, cellInfo);
                    }
                }

                this.gridRowHeight = new List<int>();
                this.gridColWidth = new List<int>();

                //行の高さレンジを取得
                this.gridRowHeight = Enumerable.Range(0, gridRows).Select((row) => grid.get_RowHeight(row));

                //列の幅レンジを取得
                this.gridColWidth = Enumerable.Range(0, gridCols).Select((col) => grid.get_ColWidth(col));
            }

            private void ReflectVal()
            {
                this.SuspendLayout();
                // Only non-fixed cells are rewritten, and ReflectTestInfo writes the same range,
                // so fixed cells keep their copied text in both views.
                for (int row = gridFixedRows; row < gridRows; row++)
                {
                    for (int col = gridFixedCols; col < gridCols; col++)
                    {
                        //テキスト
                        copyGrid[col, row].Value = gridInfo[keyCreateMethod(row, col)].Text;
                    }
                }
                this.ResumeLayout();
            }

            private void ReflectTestInfo()
            {
                //一時的にレイアウトを無効にする
                this.SuspendLayout();
                // Writes each non-fixed cell's recorded text, with keys relative to the first
                // non-fixed cell as in the selection handler; cells with no text show "Not
                // Registered".
                for (int row = gridFixedRows; row < gridRows; row++)
                {
                    for (int col = gridFixedCols; col < gridCols; col++)
                    {
                        string text;
                        //テキスト
                        if (!tag.TryGetValue(keyCreateMethod(row - gridFixedRows, col - gridFixedCols), out text))
                        {
                            text = "Not Registered";
                        }

                        copyGrid[col, row].Value = text;
                    }
                }
                //レイアウトを再開する
                this.ResumeLayout();
            }

            /// <summary>
            /// セルに塗られた色を取る
            /// </summary>
            private Color GetCellColor(AxMSFlexGrid grid, int row, int col)
            {
                //固定セルの場合は、固定セルの背景色
                if (row < gridFixedRows || col < gridFixedCols)
                {
                    // Fixed cells return the fixed-area color. Other cells are read by making them
                    // the grid's current cell, which changes Row and Col on the live grid, and a
                    // pure black CellBackColor (R, G and B all 0) is taken as unset and replaced
                    // by the grid's BackColor.
                    return grid.BackColorFixed;//背景色
                }

                //フォーカスされるセルを、指定した行に設定
                grid.Row = row;

                //フォーカスされるセルを、指定した列に設定
                grid.Col = col;
                //セルのテキスト背景色を取得
                Color backColor = grid.CellBackColor;

                //セル背景色が指定されていない場合
                if (backColor.R == 0 && backColor.G == 0 && backColor.B == 0)
                {
                    //グリッドの背景色
                    return grid.BackColor;
                }
                //セルのテキスト背景色
                return backColor;
            }


            /// <summary>
            /// Copy元のFlexGridから貼り付けるためのしくみ。
            /// </summary>
            private void InitializeCopyGrid()
            {
                // DataGridView を作る
                copyGrid = new DataGridView();

                // 行 及び 列ヘッダーは表示しない
                copyGrid.RowHeadersVisible = false;
                // The FlexGrid's fixed rows and columns are copied as ordinary cells, so the
                // DataGridView's own headers are hidden.
                copyGrid.ColumnHeadersVisible = false;

                // 列ヘッダーの折り返しはしない
                copyGrid.ColumnHeadersDefaultCellStyle.WrapMode = DataGridViewTriState.False;

                // 列数を指定する
                copyGrid.ColumnCount = gridCols;

                // 行数を指定する
                copyGrid.RowCount = gridRows;

                // 各行の高さを設定する
                for (int i = 0; i < gridRows; ++i)
                {
                    // FlexGrid sizes are in twips and are converted with the form's DPI; each
                    // ElementAt re-runs the deferred query, reading the source grid again.
                    copyGrid.Rows[i].Height = HeightTwipsToPixels(gridRowHeight.ElementAt(i));
                }

                // 各列の幅を設定する
                for (int i = 0; i < gridCols; ++i)
                {
                    copyGrid.Columns[i].Width = WidthTwipsToPixels(gridColWidth.ElementAt(i));
                }

                // セルの値を設定する
                for (int rowIndex = 0; rowIndex < gridRows; ++rowIndex)
                {
                    for (int colIndex = 0; colIndex < gridCols; ++colIndex)
                    {
                        // Text and back color come from the SaveGridInfo snapshot, looked up by
                        // absolute key.
                        var key = keyCreateMethod(rowIndex, colIndex);
                        //テキストの取得
                        var text = gridInfo[key].Text;

                        // セルの値を設定する
                        copyGrid[colIndex, rowIndex].Value = text;

                        // セルのスタイルを設定する
                        copyGrid[colIndex, rowIndex].Style.BackColor = gridInfo[key].BackColor;
                    }
                }

                // 列はソート不可にする
                foreach (DataGridViewColumn col in copyGrid.Columns)
                {
                    // Sorting is off so rows stay at the indices that the selection handler's key
                    // arithmetic depends on.
                    col.SortMode = DataGridViewColumnSortMode.NotSortable;
                }
            }

            /// <summary>
            /// FlexGridCopyのレイアウトを合わせるためにTwip単位から画面サイズ幅に変換する
            /// </summary>
            private int WidthTwipsToPixels(int twips)
            {
                Graphics g = this.CreateGraphics();
                double dpi = g.DpiX;
                return (int)CalcTwipsToPixels(twips, dpi);

            }

            /// <summary>
            /// FlexGridCopyのレイアウトを合わせるためにTwip単位から画面サイズ高さに変換する
            /// </summary>
            private int HeightTwipsToPixels(int twips)
            {
                Graphics g = this.CreateGraphics();
                double dpi = g.DpiY;
                return (int)CalcTwipsToPixels(twips, dpi);

            }

            /// <summary>
            /// FlexGridCopyのレイアウトを合わせるためにTwip単位から画面サイズに変換する
            /// </summary>
            private double CalcTwipsToPixels(int twips, double dpi)
            {
                // 1440 twips make one inch, so at 96 dpi a 300-twip row gives 300 × 96 / 1440 = 20
                // pixels; callers truncate the result to int.
                return twips * dpi / 1440d;
            }

        }
    }

   
}
