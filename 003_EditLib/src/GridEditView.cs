using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using MEXE02CommonLib;
using AxMSFlexGridLib;
using System.Runtime.InteropServices;
using System.Drawing.Drawing2D;

namespace EditLib
{
    public partial class GridEditView : UserControl, IEditMenuView, IUserControlEx, IUserControlEx2, IGetToolTip, ISetToolTip, IUpdatableGrid, ICellContainer, ILastError, IColContainer, IRowContainer
    {
        /// <summary>
        /// Win32 message and scroll-bar codes; WndProc compares each incoming message against
        /// WM_MOUSEWHELL.
        /// </summary>
        protected const int WM_VSCROLL = 0x115;
        protected const int SB_LINEUP = 0;
        protected const int SB_LINEDOWN = 1;
        protected const int WM_MOUSEWHELL = 0x20A;

        //key:LogicManagerName value:CellObject
        protected Hashtable logicTable = new Hashtable();

        /// <summary>
        /// 停止済みかどうか。
        /// </summary>
        protected bool stopflg = true;    // a grid no communication view has started counts as stopped
        /// <summary>
        /// 停止中かどうか。
        /// </summary>
        protected bool stopDo;
        /// <summary>
        /// エラー時の停止を実行中かどうか。
        /// </summary>
        protected bool errorStopDo;

        protected GridEditViewManagerImpl viewMan;
        protected GridEditViewResourceManager viewResMan;
        protected GridEditViewDataManager viewDataMan;
        protected IEditDataManager dataMan;
        protected ErrorMessageManager errorMessageManager = ErrorMessageManager.GetErrorMessageManager();

        //MEXEの最新エラーコード格納
        protected int lastError;

        //エディット中は、更新したときにfalseにしちゃいます。
        protected bool isEditMode;
        /// <summary>
        /// Set by UpdateViewCore when a refresh arrives while a cell is being edited; EndEdit
        /// checks it and calls UpdateView, so the held refresh is applied once editing is over.
        /// </summary>
        protected bool isUpdate;

        /// <summary>
        /// The cell whose BeginEdit was called; EndEdit sets it back to null. The key handler
        /// checks it together with isEditMode to choose between starting an edit and forwarding
        /// keys to the editor.
        /// </summary>
        protected CellInfo activeCellLogic;
        /// <summary>
        /// Wraps OnEndEditCell and is passed to every BeginEdit call, so the edited cell can report
        /// back when its editing ends.
        /// </summary>
        protected EndEditCell endEditCell;
        /// <summary>
        /// Set by AddErrorTitleCode; when it is nonzero, EndEdit passes it, run through
        /// GetLastError, as the title of the error message.
        /// </summary>
        protected int errorTitleCode;

        /// <summary>
        /// Set by SetClientWindowManager and read by StartEdit and the grid's GotFocus handler,
        /// neither of which checks it for null.
        /// </summary>
        protected ClientWindowManager clientWinMan;

        protected int activeCol;
        protected int activeRow;

		//初期化完了後に、ToopTipを表示する
		protected bool chkInit;

        /// <summary>
        /// Wraps the grid; callers suspend layout through it before walking many cells and resume
        /// it afterwards.
        /// </summary>
        protected GridEditViewController viewController;
        /// <summary>
        /// Guards StartEdit against re-entry while a cell's BeginEdit is running.
        /// </summary>
        protected bool editstart;
        /// <summary>
        /// Converts cell colours to their monochrome forms when a caller asks for ColorMode.Mono.
        /// </summary>
        protected ColorManager colorManager;

        /// <summary>
        /// Filled by CalViewLines. viewSize is the usable height in pixels, rowHeight is the height
        /// of row 0 in pixels, and viewLines is how many data rows fit. Enter-key movement and
        /// SetTopRowNo use these values.
        /// </summary>
        protected int viewSize;
        protected int viewLines;
        protected int rowHeight;

        /// <summary>
        /// Computed at the end of InitializeView, assigned as the control's initial Size and
        /// returned by ControlSizeMax.
        /// </summary>
        protected Size controlSizeMax;

        //ツールチップが出力されているセルの位置を保存
        protected Point tipsPosition;
        //ツールチップが表示されているかどうか
        protected bool tipsShow = false;

        /// <summary>
        /// Installed on every controller passed to SetToolTip(ToolTipController), so each popup
        /// goes through OnToolTip1Popup.
        /// </summary>
        protected PopupEventHandler popupEventHandler;

		/// <summary>
		/// Null until SetToolTip(ToolTipController) is called.
		/// </summary>
		protected ToolTipController toolTipController;

        /// <summary>
        /// Lets UpdateView marshal UpdateViewCore onto the control's thread through Invoke and get
        /// its bool result back.
        /// </summary>
        protected delegate bool UpdateViewDelegate();

        /// <summary>
        /// The order of these steps matters. InitializeComponent creates the grid, and the grid
        /// must exist before the controller wraps it. The controller must exist before
        /// InitializeView, because UpdateData uses it. endEditCell, colorManager and
        /// popupEventHandler are assigned only after InitializeView, so code reached from
        /// InitializeView cannot rely on them.
        /// </summary>
        public GridEditView(GridEditViewManagerImpl viewMan, GridEditViewResourceManager viewResMan, GridEditViewDataManager viewDataMan, IEditDataManager dataMan)
        {
            this.InitializeComponent();
            this.viewMan = viewMan;
            this.viewResMan = viewResMan;
            this.viewDataMan = viewDataMan;
            this.dataMan = dataMan;
            this.viewController = new GridEditViewController(this.axMSFlexGrid1);
            this.InitializeView();

            this.endEditCell = new EndEditCell(OnEndEditCell);
            this.colorManager = ColorManager.GetInstance();

            this.axMSFlexGrid1.GotFocus += new EventHandler(this.OnAxMSFlexGrid1GotFocus);

            this.popupEventHandler = new PopupEventHandler(OnToolTip1Popup);

            // Makes the grid scroll its contents while the scroll box is being dragged, instead of
            // only when it is released.
            this.axMSFlexGrid1.ScrollTrack = true;
        }


        /// <summary>
        /// Copy, InitializeParts, Paste and SelectAll follow the same pattern. Each hands the grid
        /// to viewDataMan and, on failure, copies that manager's LastError. On success lastError is
        /// left untouched, so it can still hold an earlier code.
        /// </summary>
        public virtual bool Copy()
        {
            bool result = this.viewDataMan.Copy(this.axMSFlexGrid1);
            if (result == false)
            {
                this.lastError = this.viewDataMan.LastError;
            }
            return result;
        }

        public virtual bool InitializeParts()
        {
            bool result = this.viewDataMan.InitializeParts(this.axMSFlexGrid1);
            if (result == false)
            {
                this.lastError = this.viewDataMan.LastError;
            }
            return result;
        }

        public virtual bool Paste()
        {
            bool result = this.viewDataMan.Paste(this.axMSFlexGrid1);
            if (result == false)
            {
                this.lastError = this.viewDataMan.LastError;
            }
            return result;
        }

        public virtual bool SelectAll()
        {
            bool result = this.viewDataMan.SelectAll(this.axMSFlexGrid1);
            if (result == false)
            {
                this.lastError = this.viewDataMan.LastError;
            }
            return result;
        }

        public virtual void SetClientWindowManager(ClientWindowManager clientWinMan)
        {
            this.clientWinMan = clientWinMan;
        }

        public virtual void SetContextMenu(ContextMenu contextMenu)
        {
            this.ContextMenu = contextMenu;
        }

        /// <summary>
        /// When the call comes from another thread, Invoke runs UpdateViewCore on the control's
        /// thread, blocks until it finishes and returns its boxed bool.
        /// </summary>
        public virtual bool UpdateView()
        {
            bool result = true;
            if (this.InvokeRequired)
            {
                UpdateViewDelegate m = new UpdateViewDelegate(UpdateViewCore);
                result = (bool)this.Invoke(m);
            }
            else
            {
                result = UpdateViewCore();
            }
            return result;
        }

        public virtual int LastError
        {
            get
            {
                return this.lastError;
            }
        }

        /// <summary>
        /// コントロールの現在の寸法(座標および大きさ)を設定します。
        /// </summary>
        /// <param name="width">新しい幅</param>
        /// <param name="height">新しい高さ</param>
        public virtual void UpdateSize(int width, int height)
        {
            // Always places the control at the origin of its parent and gives it the requested
            // size.
            UpdateBounds(0, 0, width, height);
        }

        /// <summary>
        /// コントロールのTabStopをfalseに設定し、
        /// Enableを一度falseにしてからtrueに設定します。
        /// </summary>
        public virtual void DisableTabStop()
        {
            this.TabStop = false;
            //disableして回避策
            this.Enabled = false;
            // Enabled always ends up true here, whatever it was before the call.
            this.Enabled = true;
        }

        /// <summary>
        /// コントロールのTabStopをtrueに設定します。
        /// </summary>
        public virtual void EnableTabStop()
        {
            this.TabStop = true;
        }

        public virtual Size ControlSizeMax
        {
            get
            {
                return this.controlSizeMax;
            }
        }

        protected virtual void InitializeView()
        {
            // viewResMan.FixedCols counts the column headings, which sit in one fixed top row, and
            // viewResMan.FixedRows counts the row headings, which sit in one fixed left column.
            // The names therefore cross over. For example, 3 column headings and 5 row headings
            // give FixedRows=1, FixedCols=1, Cols=4 and Rows=6. When a count is zero, no fixed
            // line is set for it here, and one data column or row is used.
            if(this.viewResMan.FixedCols != 0)
            {
                this.axMSFlexGrid1.FixedRows = 1;
            }
            if(this.viewResMan.FixedRows != 0)
            {
                this.axMSFlexGrid1.FixedCols = 1;
            }
            if(this.viewResMan.FixedCols == 0)
            {
                this.axMSFlexGrid1.Cols = this.axMSFlexGrid1.FixedCols + 1;
            }
            else
            {
                this.axMSFlexGrid1.Cols = this.axMSFlexGrid1.FixedCols + this.viewResMan.FixedCols;
            }
            if(this.viewResMan.FixedRows == 0)
            {
                this.axMSFlexGrid1.Rows = this.axMSFlexGrid1.FixedRows + 1;
            }
            else
            {
                this.axMSFlexGrid1.Rows = this.axMSFlexGrid1.FixedRows + this.viewResMan.FixedRows;
            }

            // The font is set before any text is measured, so the widths worked out below match
            // what the grid draws.
            this.axMSFlexGrid1.Font = new Font(FontFamily.GenericSansSerif, 8.25f);

            //見出しの登録
            if(this.axMSFlexGrid1.FixedRows != 0)
            {
                for(int i = 0; i < this.axMSFlexGrid1.Cols - this.axMSFlexGrid1.FixedCols; i++)
                {
                    this.axMSFlexGrid1.set_TextMatrix(0, i + this.axMSFlexGrid1.FixedCols, this.viewResMan.GetFixedCol(i));
                }
            }
            if(this.axMSFlexGrid1.FixedCols != 0)
            {
                for(int i = 0; i < this.axMSFlexGrid1.Rows - this.axMSFlexGrid1.FixedRows; i++)
                {
                    this.axMSFlexGrid1.set_TextMatrix(i + this.axMSFlexGrid1.FixedRows, 0, this.viewResMan.GetFixedRow(i));
                }
            }

            SizeF measure = new SizeF();
            Graphics g = this.CreateGraphics();
            Font font = this.axMSFlexGrid1.Font;

            // Column 0 is made as wide as the widest row heading in pixels, plus one vertical
            // scroll-bar width and two 3D borders, then converted to twips for set_ColWidth.
            if(this.axMSFlexGrid1.FixedCols != 0)
            {
                int colsMaxLength = 0;
                foreach(string str in this.viewResMan.GetFixedRows())
                {
                    measure = g.MeasureString(str, font);
                    int maxLength = Convert.ToInt32(measure.Width);
                    if(colsMaxLength < maxLength)
                    {
                        colsMaxLength = maxLength;
                    }
                }
                colsMaxLength += SystemInformation.VerticalScrollBarWidth;
                colsMaxLength += SystemInformation.Border3DSize.Width * 2;
                this.axMSFlexGrid1.set_ColWidth(0, MSFlexGridUtil.ConvertToTwip(this, colsMaxLength));
            }

            // Sets the data column widths and the common row height; this must happen before the
            // cells are filled and the sizes below are totalled.
            this.InitializeCellSize();
            g.Dispose();

            // Cell properties such as CellBackColor act on the grid's current cell, so every data
            // cell is visited by moving Row and Col to it.
            for(int i = this.axMSFlexGrid1.FixedRows; i < this.axMSFlexGrid1.Rows; i++)
            {
                this.axMSFlexGrid1.Row = i;
                for(int j = this.axMSFlexGrid1.FixedCols; j < this.axMSFlexGrid1.Cols; j++)
                {
                    this.axMSFlexGrid1.Col = j;
                    this.axMSFlexGrid1.CellBackColor = Color.White;
                }
            }

            //表示反映
            this.UpdateData();

            // Applies alignment 4 to every column, the same value the picture code below marks as
            // centre-centre.
            for(int i = 0; i < this.axMSFlexGrid1.Cols; i++)
            {
                this.axMSFlexGrid1.set_ColAlignment(i, 4);
            }

            //表示位置戻して
            this.axMSFlexGrid1.Row = this.axMSFlexGrid1.TopRow;
            // The loops above moved the current cell, so it is put back at the top-left visible
            // cell.
            this.axMSFlexGrid1.Col = this.axMSFlexGrid1.LeftCol;

            // maxWidth ends up as the widest data column plus all fixed columns, and viewWidth as
            // the sum of all columns, both in twips. For example, data widths of 1200 and 1500
            // with one fixed column of 900 give maxWidth 2400 and viewWidth 3600.
            int viewWidth = 0;
            int maxWidth = 0;
            for(int i = this.axMSFlexGrid1.FixedCols; i < this.axMSFlexGrid1.Cols; i++)
            {
                if(maxWidth < this.axMSFlexGrid1.get_ColWidth(i))
                {
                    maxWidth = this.axMSFlexGrid1.get_ColWidth(i);
                }
                viewWidth += this.axMSFlexGrid1.get_ColWidth(i);
            }
            if(this.axMSFlexGrid1.FixedCols != 0)
            {
                for(int i = 0; i < this.axMSFlexGrid1.FixedCols; i++)
                {
                    maxWidth += this.axMSFlexGrid1.get_ColWidth(i);
                    viewWidth += this.axMSFlexGrid1.get_ColWidth(i);
                }
            }
            // The minimum scroll height is row 0's height times the row count, so it assumes every
            // row has that height. Three 3D border widths are added to each minimum.
            int autoScrollMinWidth = MSFlexGridUtil.ConvertToPixel(this, maxWidth);
            autoScrollMinWidth += (SystemInformation.Border3DSize.Width * 3);
            int autoScrollMinHeight = MSFlexGridUtil.ConvertToPixel(this, this.axMSFlexGrid1.get_RowHeight(0) * this.axMSFlexGrid1.Rows);
            autoScrollMinHeight += (SystemInformation.Border3DSize.Width * 3);
            // A minimum scroll size is set only when there are fewer than two data columns, and
            // only its width, so this case can scroll only horizontally.
            if((this.axMSFlexGrid1.Cols - this.axMSFlexGrid1.FixedCols) < 2)
            {
                this.AutoScrollMinSize = new Size(autoScrollMinWidth, 0);
            }

            this.controlSizeMax = new Size(MSFlexGridUtil.ConvertToPixel(this, viewWidth), autoScrollMinHeight);

            // A resource update failure is shown to the user, but initialization carries on.
            if(!this.viewResMan.UpdateGridResource(this))
            {
                this.errorMessageManager.SetError(this.viewResMan.LastError, MessageBoxButtons.OK);
            }

            // From here on, RowColChange events update the tooltip; they were ignored while the
            // loops above moved the current cell.
            this.chkInit = true;

            // Setting Size can resize the docked grid, and its Resize handler then works out the
            // line counts again.
            this.CalViewLines();
            this.Size = this.controlSizeMax;
        }

        protected virtual void InitializeCellSize()
        {
            SizeF measure = new SizeF();
            Graphics g = this.CreateGraphics();
            Font font = this.axMSFlexGrid1.Font;

            // The data manager needs to know this view and be initialized before the width and
            // cell lookups below are made.
            this.viewDataMan.SetView(this);
            this.viewDataMan.InitializeView();

            RegistryManager registry = RegistryManager.GetRegistryManager();
            int viewHeight = 0;
            // The loop goes over data columns, and the indexes differ by call. GetDefColWidth
            // takes the absolute grid column, while GetCellObject, GetControllHight and
            // GetMaxLengthString take data-relative (column, row) pairs with the column first.
            for(int j = 0; j < this.axMSFlexGrid1.Cols - this.axMSFlexGrid1.FixedCols; j++)
            {
                int viewWidth = this.viewDataMan.GetDefColWidth(j + this.axMSFlexGrid1.FixedCols);
                int maxWidth = 0;
                if(this.axMSFlexGrid1.FixedRows != 0)
                {
                    measure = g.MeasureString(this.axMSFlexGrid1.get_TextMatrix(0, j + this.axMSFlexGrid1.FixedCols), font);
                    maxWidth = Convert.ToInt32(measure.Width);
                }
                // -1 means no stored width. Otherwise the stored value is used as is, in twips,
                // because OnMouseMoved stores values read with get_ColWidth.
                if(viewWidth != -1)
                {
                    //固定幅のとき
                    for(int i = 0; i < this.axMSFlexGrid1.Rows - this.axMSFlexGrid1.FixedRows; i++)
                    {
                        //空のセルのときもあるよー
                        ICellInfo cellInfoTemp = (ICellInfo)this.viewDataMan.GetCellObject(j, i);
                        if(cellInfoTemp != null)
                        {
                            cellInfoTemp.ControlFont = font;
                            int rowHeightTemp = this.viewDataMan.GetControllHight(j, i);
                            if(viewHeight < rowHeightTemp)
                            {
                                viewHeight = rowHeightTemp;
                            }
                        }
                    }
                    // A column with a stored width ignores its heading and content widths; only
                    // the row height is gathered from its cells.
                    this.axMSFlexGrid1.set_ColWidth(j + this.axMSFlexGrid1.FixedCols, viewWidth);
                }
                else
                {
                    //固定幅ではないとき
                    //行の中で一番大きい文字列を測る
                    for(int i = 0; i < this.axMSFlexGrid1.Rows - this.axMSFlexGrid1.FixedRows; i++)
                    {
                        // A column without a stored width grows to the widest of its heading and
                        // each cell's longest string.
                        string strMax = this.viewDataMan.GetMaxLengthString(j, i);
                        measure = g.MeasureString(strMax, font);

                        int max = Convert.ToInt32(measure.Width);
                        if(maxWidth < max)
                        {
                            maxWidth = max;
                        }
                        //空のセルのときもあるよー
                        ICellInfo cellInfoTemp = (ICellInfo)this.viewDataMan.GetCellObject(j, i);
                        if(cellInfoTemp != null)
                        {
                            cellInfoTemp.ControlFont = font;
                            int rowHeightTemp = this.viewDataMan.GetControllHight(j, i);
                            if(viewHeight < rowHeightTemp)
                            {
                                viewHeight = rowHeightTemp;
                            }
                        }
                    }
                    // Two scroll-bar widths and two 3D borders are added as padding before the
                    // width is converted to twips.
                    maxWidth += SystemInformation.VerticalScrollBarWidth * 2;
                    maxWidth += SystemInformation.Border3DSize.Width * 2;
                    this.axMSFlexGrid1.set_ColWidth(j + this.axMSFlexGrid1.FixedCols, MSFlexGridUtil.ConvertToTwip(this, maxWidth));
                }
            }
            // Index -1 applies one height to every row. That height is the tallest control height
            // reported by any cell, measured after each cell received the grid font, plus one
            // border height. With no cells, only the border height is left.
            viewHeight += SystemInformation.BorderSize.Height;
            this.axMSFlexGrid1.set_RowHeight(-1, MSFlexGridUtil.ConvertToTwip(this, viewHeight));
            g.Dispose();
        }

        /// <summary>
        /// Clears lastError first. A null key or object sets code 418 and a duplicate key sets code
        /// 361, both through SetLastError. The first object stored under a key is kept.
        /// </summary>
        public virtual bool AddLogic(string key, object o)
        {
            this.lastError = 0;

            if(o == null || key == null)
            {
                this.SetLastError(418);
                return false;
            }
            if(logicTable.ContainsKey(key))
            {
                this.SetLastError(361);
                return false;
            }
            this.logicTable.Add(key, o);
            return true;
        }

        public virtual bool Start()
        {
            this.lastError = 0;

            // stopflg is cleared before StartFunction runs, so the view counts as started even if
            // that function fails, and a later Stop or ErrorStop will go ahead.
            this.stopflg = false;
            return this.LoadDoFunction("StartFunction", true);
        }

        /// <summary>
        /// Clears lastError and runs the shutdown variant of the pre-stop function when shutdown is
        /// true.
        /// </summary>
        public virtual bool PreStop(bool shutdown)
        {
            this.lastError = 0;

            string functionKey = "PreStopFunction";
            if(shutdown)
            {
                functionKey = "ShutDownPreStopFunction";
            }

            return this.LoadDoPreStopFunction(functionKey);
        }

        public virtual void Stop()
        {
			// Nothing happens if the view is already stopped or if a Stop is already running
			// further up the call stack.
			if(this.stopflg)
            {
                return;
            }
            if(this.stopDo)
            {
                return;
            }
            this.stopDo = true;

			// The view is marked stopped only when StopFunction succeeds or is not registered;
			// after a failure Stop can be called again.
			if(this.LoadDoFunction("StopFunction", true))
            {
                this.stopflg = true;
            }

            this.stopDo = false;
        }
        public virtual void ErrorStop()
        {
			if(this.stopflg)
            {
                return;
            }
            // Uses its own flag instead of stopDo, so an error stop can still run while a normal
            // Stop is in progress.
            if(this.errorStopDo)
            {
                return;
            }
            this.errorStopDo = true;

			//戻り値を渡さなくてはいけないのだが。
			//処理の流れをいじるのがあれだったので戻り値チェックしない。
            this.LoadDoFunction("ErrorStopFunction", false);

            // An error stop always marks the view stopped, whatever the function returned.
            this.stopflg = true;
            this.errorStopDo = false;
        }

        /// <summary>
        /// Looks up a function registered under the given key in the data manager and runs it.
        /// </summary>
        protected virtual bool LoadDoFunction(string key, bool errorNotifyCheck)
        {
            IFunction function = ((DataManagerBaseImpl)this.dataMan).GetFunction(key);
            // A key with no registered function counts as success.
            if(function == null)
            {
                return true;
            }

            bool result = function.DoFunction();
            if(result == false)
            {
                // Only the first failure is recorded. Start and PreStop clear lastError before
                // calling this, but Stop and ErrorStop do not, so an earlier code can survive
                // them.
                if(this.lastError == 0)
                {
                    this.lastError = function.LastError;
                }
                // ErrorStop passes false, so failures while stopping after an error are never sent
                // to the view manager.
                if(errorNotifyCheck)
                {
                    if(((DataManagerBaseImpl)this.dataMan).CheckPortError(function.LastError))
                    {
                        this.viewMan.ErrorNotify(function.LastError);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Unlike LoadDoFunction, failure here is judged by the function's LastError and not only
        /// by its return value.
        /// </summary>
        protected virtual bool LoadDoPreStopFunction(string key)
        {
            IFunction function = ((DataManagerBaseImpl)this.dataMan).GetFunction(key);
            if(function == null)
            {
                return true;
            }

            bool result = function.DoFunction();
            // A nonzero LastError turns even a true result into false. A false result with
            // LastError 0 stays false and records nothing. Port errors are always sent to the view
            // manager.
            if(function.LastError != 0)
            {
                if(this.lastError == 0)
                {
                    this.lastError = function.LastError;
                }
                if(((DataManagerBaseImpl)this.dataMan).CheckPortError(function.LastError))
                {
                    this.viewMan.ErrorNotify(function.LastError);
                }
                result = false;
            }

            return result;
        }

        protected virtual bool UpdateViewCore()
        {
            bool result = true;

            // A refresh during editing is only noted, because redrawing cells could disturb the
            // editor; EndEdit applies it later.
            if(this.isEditMode)
            {
                this.isUpdate = true;
            }
            else
            {
                result = this.UpdateData();
                this.isUpdate = false;
                //ToolTipを消しておきます
                if(this.toolTipController != null)
                {
                    // The tooltip is switched off after a refresh so text from before the refresh
                    // is not shown.
                    this.toolTipController.Deactivate();
                }
            }
            return result;
        }

        protected virtual bool UpdateData()
        {
            //レイアウト停止
            this.viewController.SuspendLayout(true, true);

            // All cells are rewritten between the controller's SuspendLayout and ResumeLayout
            // calls, which must stay paired.
            bool result = this.viewDataMan.UpdateAllCell(this.axMSFlexGrid1, this.viewController);
            if(result == false)
            {
                this.lastError = this.viewDataMan.LastError;
            }

            //レイアウト再開
            this.viewController.ResumeLayout();

            return result;
        }

        /// <summary>
        /// 画面が閉じられる前に呼び出されます。
        /// </summary>
        public virtual void CloseView()
        {
            // Commits or cancels any edit still in progress before the view goes away.
            this.EndEdit();
        }

        /// <summary>
        /// Only plain or Shift-modified keys are handled. Digits, letters, OEM punctuation and the
        /// numeric keypad either start an edit or go to the editor. Enter moves down a row, and
        /// Space or F2 starts an edit with no key.
        /// </summary>
        protected virtual void OnAxMSFlexGrid1KeyDownEvent(object sender, DMSFlexGridEvents_KeyDownEvent e)
        {
            // 修飾キーが押されていない
            // or Shiftキーのみ押されている
            if (Control.ModifierKeys == Keys.None ||
                Control.ModifierKeys == Keys.Shift)
            {
                //0～9
                if ((e.keyCode >= 0x30 && e.keyCode <= 0x39) ||
                    (e.keyCode >= Convert.ToInt32(Keys.A) && e.keyCode <= Convert.ToInt32(Keys.Z)) ||
                    (e.keyCode >= Convert.ToInt32(Keys.OemSemicolon) && e.keyCode <= Convert.ToInt32(Keys.OemBackslash)) ||
                    (e.keyCode >= Convert.ToInt32(Keys.NumPad0) && e.keyCode <= Convert.ToInt32(Keys.Divide)))
                {
                    // Both are clear only when no edit is running. The key then starts an edit and
                    // is handed to BeginEdit; while an edit is open it goes to the editor instead.
                    if (this.activeCellLogic == null && !this.isEditMode)
                    {
                        this.StartEdit((Keys)e.keyCode);
                    }
                    else
                    {
                        this.SendKeyMessage((Keys)e.keyCode);
                    }
                    return;
                }

                switch (e.keyCode)
                {
                    // Enter goes to the editor first. If that leaves no edit open and the current
                    // row is not the last, the current cell moves down a row. The view scrolls
                    // only when the new absolute row number passes viewLines.
                    case  0x0d:   //enter
                        this.SendKeyMessage((Keys)e.keyCode);

                        if (!this.isEditMode && (this.axMSFlexGrid1.Row < this.axMSFlexGrid1.Rows - 1))
                        {
                            this.axMSFlexGrid1.Row = this.axMSFlexGrid1.Row + 1;
                            if (this.axMSFlexGrid1.Row > this.viewLines)
                            {
                                this.SetTopRowNo();
                            }
                        }
                        return;

                    // Space and F2 start an edit with Keys.None, so no key is passed on to the
                    // cell.
                    case  0x20:   //space
                    case 0x71:    //F2
                        this.StartEdit(Keys.None);
                        return;
                }
            }
        }

        protected virtual void SendKeyMessage(Keys key)
        {
            // Only ValueCellInfo editors receive forwarded keys; for any other cell type the key
            // is dropped.
            if ((this.activeCellLogic != null || this.isEditMode) && this.activeCellLogic is ValueCellInfo)
            {
                ((ValueCellInfo)this.activeCellLogic).SendKeyMessage(key);
            }
        }

        //this（自身）
        protected virtual void OnAxMSFlexGrid1DblClick(object sender, EventArgs e)
        {
            // An edit starts only when the double-clicked cell is the current cell; a double-click
            // anywhere else does nothing.
            int col = this.axMSFlexGrid1.Col;
            int row = this.axMSFlexGrid1.Row;
            int curCol = this.axMSFlexGrid1.MouseCol;
            int curRow = this.axMSFlexGrid1.MouseRow;

            //今のとこ複数選択できないので決め打ち
            if (col == curCol && row == curRow)
            {
                this.StartEdit(Keys.None);
            }
        }

        protected virtual void StartEdit(Keys key)
        {
            this.lastError = 0;

            // clientWinMan is used without a null check, so SetClientWindowManager must be called
            // before any edit can start. While a communication view is online only the grid it
            // started (the live grid, whose edits go to the driver) takes edits.
            if (this.clientWinMan.IsCommuCheck && this.stopflg)
            {
                this.SetLastError(4272); //クライアント側で通信をチェックしている
                this.errorMessageManager.SetError(this.lastError, MessageBoxButtons.OK);
                return;
            }

            // isEditMode blocks a second edit, and editstart blocks re-entry while BeginEdit is
            // still running.
            if (!this.isEditMode && !this.editstart)
            {
                this.editstart = true;
                // Grid positions are turned into data-relative indexes, which GetCellObject takes
                // column first.
                int row = this.axMSFlexGrid1.Row - this.axMSFlexGrid1.FixedRows;
                int col = this.axMSFlexGrid1.Col - this.axMSFlexGrid1.FixedCols;
                //セルロジック取得して実行
                CellInfo cellObj = (CellInfo)this.viewDataMan.GetCellObject(col, row);
                // A position with no cell object, or a disabled one, does not start an edit and
                // records no error.
                if (cellObj != null)
                {
                    //編集不可の場合
                    if (!cellObj.Enable)
                    {
                        this.editstart = false;
                        return;
                    }
                    this.activeCellLogic = cellObj;
                    // On failure the error is shown and the cell is let go. On success isEditMode
                    // is set only after BeginEdit returns, so anything BeginEdit calls back into
                    // sees isEditMode still false.
                    if (!this.activeCellLogic.BeginEdit(this.axMSFlexGrid1, key, this.endEditCell))
                    {
                        this.lastError = this.activeCellLogic.LastError;
                        this.errorMessageManager.SetError(this.lastError, MessageBoxButtons.OK);
                        this.activeCellLogic = null;
                    }
                    else
                    {
                        this.isEditMode = true;
                    }
                }
                this.editstart = false;
            }
        }

        protected virtual void EndEdit()
        {
            if (this.isEditMode)
            {
                // isEditMode is cleared before the cell's EndEdit runs, so a nested EndEdit call,
                // for example through OnEndEditCell, skips straight to the pending-refresh check.
                this.isEditMode = false;
                if (this.activeCellLogic != null)
                {
                    if (!this.activeCellLogic.EndEdit())
                    {
                        // A false result with LastError 0 is not reported. Otherwise the error is
                        // shown, with the registered title if there is one, and port errors also
                        // go to the view manager.
                        if (this.activeCellLogic.LastError != 0)
                        {
                            this.lastError = this.activeCellLogic.LastError;
                            if (this.errorTitleCode != 0)
                            {
                                this.errorMessageManager.SetError(this.GetLastError(this.errorTitleCode), this.lastError, MessageBoxButtons.OK);
                            }
                            else
                            {
                                this.errorMessageManager.SetError(this.lastError, MessageBoxButtons.OK);
                            }
                            if (((DataManagerBaseImpl)this.dataMan).CheckPortError(this.lastError))
                            {
                                this.viewMan.ErrorNotify(this.lastError);
                            }
                        }
                    }
                }
                this.activeCellLogic = null;
                this.isEditMode = false;
            }
            // Applies a refresh held back by UpdateViewCore while the edit was open;
            // UpdateViewCore then clears isUpdate.
            if (this.isUpdate)
            {
                this.UpdateView();
            }
        }

        /// <summary>
        /// Public entry point that commits any open edit.
        /// </summary>
        public virtual void FinishEditing()
        {
            this.EndEdit();
        }

        public virtual void OnEndEditCell(CellInfoResult cellInfoResult)
        {
            // Called by the cell through endEditCell. EndEdit clears activeCellLogic whenever it
            // ends an edit, so the ValueCellInfo branch below runs only when this callback arrives
            // with isEditMode still false, for example during BeginEdit.
            this.EndEdit();

            //enter
            if (cellInfoResult == CellInfoResult.Enter)
            {
                if (null != this.activeCellLogic)
                {
                    if (this.activeCellLogic is ValueCellInfo)
                    {
                        ((ValueCellInfo)this.activeCellLogic).SetForcusToNumericUpDown();
                    }
                }
                else
                {
                    // Same downward move as the Enter key: stop at the last row and scroll once
                    // the row passes the visible line count.
                    if (this.axMSFlexGrid1.Row < this.axMSFlexGrid1.Rows - 1)
                    {
                        this.axMSFlexGrid1.Row = this.axMSFlexGrid1.Row + 1;
                        if (this.axMSFlexGrid1.Row > this.viewLines)
                        {
                            this.SetTopRowNo();
                        }
                    }
                }
            }
        }

        //this RowColChange
        protected virtual void OnAxMSFlexGrid1RowColChange(object sender, EventArgs e)
        {
			// Ignored until InitializeView has finished.
			if(!this.chkInit)
            {
                return;
            }
            // Ignored while the grid's Redraw is off, so cursor moves made with drawing suspended
            // do not rebuild the tooltip.
            if(!this.axMSFlexGrid1.Redraw)
            {
                return;
            }
            this.SetToolTip();
        }

        /// <summary>
        /// Handles a right-button press so a right-click inside the current selection keeps it,
        /// while a right-click outside moves the selection to the clicked cell.
        /// </summary>
        protected virtual void OnMouseClicked(object sender, DMSFlexGridEvents_MouseDownEvent e)
        {
            // Only button 2, the right mouse button, is handled.
            if(e.button != 2)
            {
                return;
            }

            //レイアウト停止
            this.viewController.SuspendLayout(false, false);

            bool isChangeCol = false;  // 選択範囲の変更の有無
            int curCol = this.axMSFlexGrid1.MouseCol;   // マウスカーソルのある列
            int curRow = this.axMSFlexGrid1.MouseRow;   // マウスカーソルのある行
            int col = this.axMSFlexGrid1.Col;   // 現在選択範囲の先頭列
            int row = this.axMSFlexGrid1.Row;  // 現在選択範囲の先頭行
            int colSel = this.axMSFlexGrid1.ColSel; //現在選択範囲の終端列
            int rowSel = this.axMSFlexGrid1.RowSel;    //現在選択範囲の終端行
            // Row/Col is the anchor and RowSel/ColSel the other end, either of which can be
            // smaller, so each pair is put in order before the rectangle is built.
            if(col > colSel)
            {
                int temp = col;
                col = colSel;
                colSel = temp;
            }
            if(row > rowSel)
            {
                int temp = row;
                row = rowSel;
                rowSel = temp;
            }
            // Rectangle.Contains uses X for columns and Y for rows. When every data row is
            // selected, the rectangle is widened to cover rows 0 through Rows-1, so a click on a
            // heading counts as inside. For example, with Rows=6, FixedRows=1 and rows 1 to 5
            // selected, the height 5 equals 6-1 and the rectangle becomes Y=0, Height=6. Columns
            // are treated the same way.
            Rectangle rect = new Rectangle(col, row, colSel - col+1, rowSel - row+1);
            //行全てが選択されているか判定
            if (rect.Height == (this.axMSFlexGrid1.Rows- this.axMSFlexGrid1.FixedRows))
            {
                rect.Y = 0;
                rect.Height = this.axMSFlexGrid1.Rows;
            }
            //列全てが選択されているか判定
            if (rect.Width == (this.axMSFlexGrid1.Cols- this.axMSFlexGrid1.FixedCols))
            {
                rect.X = 0;
                rect.Width = this.axMSFlexGrid1.Cols;
            }
            if (!rect.Contains(curCol, curRow))
            {
                isChangeCol = true;
            }

            // マウスカーソル下のセルが選択範囲内の場合にはなにもしない
            if (isChangeCol)
            {
                // マウスカーソルのセルを選択範囲とする
                this.axMSFlexGrid1.Col = curCol;
                this.axMSFlexGrid1.Row = curRow;

                // マウスカーソルのセルが固定セルの場合には（ありえないけど）固定セル自身を選択させる
                if (curCol < this.axMSFlexGrid1.FixedCols)
                {
                    // Cols - FixedCols equals the last column index when there is one fixed
                    // column, so a click on a row heading selects that whole row. The block below
                    // does the same for a column heading.
                    this.axMSFlexGrid1.Col = this.axMSFlexGrid1.FixedCols;
                    this.axMSFlexGrid1.ColSel = this.axMSFlexGrid1.Cols - this.axMSFlexGrid1.FixedCols;
                }
                if (curRow < this.axMSFlexGrid1.FixedRows)
                {
                    this.axMSFlexGrid1.Row = this.axMSFlexGrid1.FixedRows;
                    this.axMSFlexGrid1.RowSel = this.axMSFlexGrid1.Rows - this.axMSFlexGrid1.FixedRows;
                }

            }

            //レイアウト再開
            this.viewController.ResumeLayout();
        }

        /// <summary>
        /// Takes data-relative indexes. When the cell is not visible, the grid scrolls so that cell
        /// becomes the leftmost column or top row.
        /// </summary>
        public virtual void SetActiveCell(int col, int row)
        {
            this.axMSFlexGrid1.Col = col + this.axMSFlexGrid1.FixedCols;
            this.axMSFlexGrid1.Row = row + this.axMSFlexGrid1.FixedRows;
            //スクロールバーに部分隠れしちゃうなー
            if (!this.axMSFlexGrid1.get_ColIsVisible(this.axMSFlexGrid1.Col))
            {
                this.axMSFlexGrid1.LeftCol = col + this.axMSFlexGrid1.FixedCols;
            }
            if (!this.axMSFlexGrid1.get_RowIsVisible(this.axMSFlexGrid1.Row))
            {
                this.axMSFlexGrid1.TopRow = row + this.axMSFlexGrid1.FixedRows;
            }
        }

        /// <summary>
        /// Returns one tab-separated string per grid row, headings included. For example, a row
        /// holding "A", "1" and "2" gives "A\t1\t2".
        /// </summary>
        public virtual ArrayList GetRowsData()
        {
            ArrayList result = new ArrayList();

            int rowLen = this.axMSFlexGrid1.Rows;

            for (int row = 0; row < rowLen; row++)
            {
                int colLen = this.axMSFlexGrid1.Cols;
                string str = "";
                for (int col = 0; col < colLen; col++)
                {
                    str += this.axMSFlexGrid1.get_TextMatrix(row, col);
                    if (col + 1 < colLen)
                    {
                        str += "\t";
                    }
                }
                result.Add(str);
            }
            return result;
        }

        /// <summary>
        /// Returns text and colours for either the whole grid or the selection. In selection mode
        /// the fixed rows and columns come first, so headings stay with the selected cells.
        /// </summary>
        public virtual EditViewItemList[,] GetAllData(MEXE02CommonLib.ColorMode mode, bool Selected)
        {
            //レイアウト停止
            this.viewController.SuspendLayout(true, true);

            int col;
            int row;
            int colSel;
            int rowSel;

            col = this.axMSFlexGrid1.Col;     // 現在選択範囲の先頭列
            row = this.axMSFlexGrid1.Row;       // 現在選択範囲の先頭行
            colSel = this.axMSFlexGrid1.ColSel; //現在選択範囲の終端列
            rowSel = this.axMSFlexGrid1.RowSel; //現在選択範囲の終端行
            int fromCol;
            int toCol;
            int fromRow;
            int toRow;

            List<int> addRowList = new List<int>(this.axMSFlexGrid1.Rows);
            List<int> addColList = new List<int>(this.axMSFlexGrid1.Cols);
            // The selection ends are put in order. For example, with one fixed row and column,
            // Row=2, RowSel=3, Col=3 and ColSel=2 give rows [0,2,3], columns [0,2,3] and a 3x3
            // result.
            if (Selected)
            {
                fromCol = col < colSel ? col : colSel;
                toCol = col < colSel ? colSel : col;
                fromRow = row < rowSel ? row : rowSel;
                toRow = row < rowSel ? rowSel : row;
                for (int i = 0; i < this.axMSFlexGrid1.FixedCols; i++)
                {
                    addColList.Add(i);
                }
                for (int i = 0; i < this.axMSFlexGrid1.FixedRows; i++)
                {
                    addRowList.Add(i);
                }
            }
            else
            {
                // Whole-grid mode starts at index 0, so the first FixedRows and FixedCols entries
                // in the lists are still the fixed ones, and the position checks below hold in
                // both modes.
                fromCol = 0;
                toCol = this.axMSFlexGrid1.Cols-1;
                fromRow = 0;
                toRow = this.axMSFlexGrid1.Rows-1;
            }

            for (int i = fromRow; i <= toRow; i++)// 行数分だけループさせる
            {
                addRowList.Add(i);
            }
            for (int i = fromCol; i <= toCol; i++)// 列数分だけループさせる
            {
                addColList.Add(i);
            }
            EditViewItemList[,] result = new EditViewItemList[addRowList.Count, addColList.Count];
            for (int i = 0; i < addRowList.Count; ++i)
            {
                this.axMSFlexGrid1.Row = addRowList[i];
                // Whether a row or column is fixed is judged by its position in the list, not by
                // its grid index.
                bool fixedRow = i < this.axMSFlexGrid1.FixedRows;
                for (int j = 0; j < addColList.Count; ++j )
                {
                    this.axMSFlexGrid1.Col = addColList[j];
                    bool fixedCol = j < this.axMSFlexGrid1.FixedCols;
                    Color backColor;
                    // Heading cells always report a white background; their foreground is read as
                    // stored. Mono mode passes the colours through colorManager.
                    if (fixedRow || fixedCol)
                    {
                        backColor = Color.White;
                    }
                    else
                    {
                        backColor = mode == MEXE02CommonLib.ColorMode.Mono ? this.colorManager.GetMonoBackColor(this.axMSFlexGrid1.CellBackColor) : this.axMSFlexGrid1.CellBackColor; 
                    }
                    result[i, j] = new EditViewItemList(
                        this.axMSFlexGrid1.get_TextMatrix(addRowList[i], addColList[j]),
                        backColor,
                        mode == MEXE02CommonLib.ColorMode.Mono ? this.colorManager.GetMonoForeColor(this.axMSFlexGrid1.CellForeColor) : this.axMSFlexGrid1.CellForeColor);
                }
             }

            //レイアウト再開
            this.viewController.ResumeLayout();

            return result;
        }

        public virtual ArrayList GetRowsForeColor(MEXE02CommonLib.ColorMode mode)
        {
            return this.GetRowsColor("ForeColor", mode);
        }

        public virtual ArrayList GetRowsBackColor(MEXE02CommonLib.ColorMode mode)
        {
            return this.GetRowsColor("BackColor", mode);
        }

        /// <summary>
        /// Returns one ArrayList of Color per grid row, covering every column. typeName "ForeColor"
        /// selects foreground colours; any other value gives background colours.
        /// </summary>
        protected virtual ArrayList GetRowsColor(string typeName, MEXE02CommonLib.ColorMode mode)
        {
            //レイアウト停止
            this.viewController.SuspendLayout(true, true);

            ArrayList result = new ArrayList();
            
            for (int ii = 0; ii < this.axMSFlexGrid1.Rows; ii++)
            {
                ArrayList arr = new ArrayList();
                for (int i = 0; i < this.axMSFlexGrid1.Cols; i++)
                {
                    this.axMSFlexGrid1.Col = i;
                    this.axMSFlexGrid1.Row = ii;
                    Color col;
                    if (typeName == "ForeColor")
                    {
                        col = mode == MEXE02CommonLib.ColorMode.Mono ? this.colorManager.GetMonoForeColor(this.axMSFlexGrid1.CellForeColor) : this.axMSFlexGrid1.CellForeColor;
                    }
                    else
                    {
                        // Fixed cells, and data cells with no cell object, report white as their
                        // background, whatever the grid holds.
                        if (i < this.axMSFlexGrid1.FixedCols || ii < this.axMSFlexGrid1.FixedRows || (CellInfo)this.viewDataMan.GetCellObject(i - this.axMSFlexGrid1.FixedCols, ii - this.axMSFlexGrid1.FixedRows) == null)
                        {
                            col = Color.White;
                        }
                        else
                        {
                            col = mode == MEXE02CommonLib.ColorMode.Mono ? this.colorManager.GetMonoBackColor(this.axMSFlexGrid1.CellBackColor) : this.axMSFlexGrid1.CellBackColor;
                        }
                    }
                    arr.Add(col);
                }
                result.Add(arr);
            }

            //レイアウト再開
            this.viewController.ResumeLayout();

            return result;
        }

        /// <summary>
        /// Returns data-relative bounds taken straight from Row/Col and RowSel/ColSel; unlike
        /// GetAllData and OnMouseClicked, these are not put in order, so left can be greater than
        /// right.
        /// </summary>
        public virtual void GetSelectRange(ref int leftCol, ref int rightCol, ref int topRow, ref int bottomRow)
        {
            leftCol = this.axMSFlexGrid1.Col - this.axMSFlexGrid1.FixedCols;     // 現在選択範囲の先頭列
            rightCol = this.axMSFlexGrid1.ColSel - this.axMSFlexGrid1.FixedCols; //現在選択範囲の終端列
            topRow = this.axMSFlexGrid1.Row - this.axMSFlexGrid1.FixedRows;       // 現在選択範囲の先頭行
            bottomRow = this.axMSFlexGrid1.RowSel - this.axMSFlexGrid1.FixedRows; //現在選択範囲の終端行
        }

        protected virtual void OnMouseMoved(object sender, DMSFlexGridEvents_MouseMoveEvent e)
        {
            RegistryManager registry = RegistryManager.GetRegistryManager();
            // A column width that no longer matches the stored value, such as after the user drags
            // a border, is stored and written to the registry. InitializeCellSize then uses it as
            // a fixed width the next time the view is built.
            for (int col = this.axMSFlexGrid1.FixedCols; col < this.axMSFlexGrid1.Cols; col++)
            {
                int width = this.axMSFlexGrid1.get_ColWidth(col);
                int defWidth = this.viewDataMan.GetDefColWidth(col);
                if (width != defWidth)
                {
                    //レジストリに登録
                    this.viewDataMan.AddDefColWidth(col, width);
                    this.viewDataMan.WriteRegistry();
                }
            }

            // toolTipController must already be set here. An active tip that belongs to a
            // different cell than the one under the mouse is reset; an inactive one is loaded for
            // the current cell.
            if (this.toolTipController.IsActive)
            {
                Point gridMousePosition = GetGridMousePosition();
                if (this.tipsShow && this.tipsPosition != gridMousePosition)
                {
                    this.toolTipController.Reactivate();
                    this.tipsShow = false;
                }
            }
            else
            {
                this.SetToolTip();
            }
        }
        /// <summary>
        /// エラー発生時の表示タイトルの登録
        /// </summary>
        /// <param name="titleCode"></param>
        public virtual bool AddErrorTitleCode(int titleCode)
        {
            // Always returns true; zero turns the title off again.
            this.errorTitleCode = titleCode;
            return true;
        }
        //this ParentChanged
        protected virtual void OnParentChanged(object sender, EventArgs e)
        {
            // Reloads the text for the current cell, then leaves the tooltip off until the grid is
            // entered again.
            this.SetToolTip();
            if (this.toolTipController != null)
            {
                this.toolTipController.Deactivate();
            }
        }

        //この中のグリッド GotFocus
        protected virtual void OnAxMSFlexGrid1GotFocus(object sender, EventArgs e)
        {
            //グリッドマネージャにしっかりメッセージを送っておかないと…
            this.clientWinMan.ActiveViewManagerName = ((DataManagerBaseImpl)this.dataMan).ViewManager.ViewManagerName;
            // The client window manager is told the data manager's view manager name, while a
            // MonitorDialogView parent is told this view's own manager name.
            if (this.ParentForm is MonitorDialogView)
            {
                ((MonitorDialogView)this.ParentForm).ActiveViewManName = this.viewMan.ViewManagerName;
            }
            if (this.toolTipController.IsActive)
            {
                this.toolTipController.Reactivate();
            }
        }

        protected virtual void OnAxMSFlexGrid1Enter(object sender, EventArgs e)
        {
            // Enter and Leave switch the tooltip on and off as focus moves into and out of the
            // grid; both need toolTipController to be set.
            this.toolTipController.Activate();
        }

        protected virtual void OnAxMSFlexGrid1Leave(object sender, EventArgs e)
        {
            this.toolTipController.Deactivate();
        }

        protected virtual void OnAxMSFlexGrid1Resize(object sender, EventArgs e)
        {
            this.CalViewLines();
        }

        /// <summary>
        /// Example: a height of 300 pixels with a 17-pixel horizontal scroll bar gives viewSize
        /// 283. Rows of 20 pixels then give 283/20 = 14 with integer division, minus 1 fixed row,
        /// so viewLines is 13.
        /// </summary>
        protected virtual void CalViewLines()
        {
            //KK版には、ここには横バーの高さ加減すればおｋ
            this.viewSize = this.Size.Height - SystemInformation.HorizontalScrollBarHeight;
            this.rowHeight = MSFlexGridUtil.ConvertToPixel(this, this.axMSFlexGrid1.get_RowHeight(0));
            this.viewLines = this.viewSize / this.rowHeight - this.axMSFlexGrid1.FixedRows;
        }

        protected virtual void SetTopRowNo()
        {
            // RowPos gives the current row's top in twips. Converted to pixels and with one row
            // height added, it gives the row's bottom edge.
            int position = MSFlexGridUtil.ConvertToPixel(this, this.axMSFlexGrid1.get_RowPos(this.axMSFlexGrid1.Row)) + this.rowHeight;
            if (this.viewSize < position)
            {
                // Scrolls just enough to make the current row the last fully visible one. For
                // example, Row=15, viewLines=13 and FixedRows=1 give TopRow=3.
                this.axMSFlexGrid1.TopRow = this.axMSFlexGrid1.Row - this.viewLines + this.axMSFlexGrid1.FixedRows;
            }
        }

        /// <summary>
        /// Repaints the hosted grid when the control's own scroll bars move it.
        /// </summary>
        protected virtual void OnScroll(object sender, ScrollEventArgs e)
        {
            this.axMSFlexGrid1.Refresh();
        }

        protected virtual void OnAxMSFlexGrid1Scroll(object sender, EventArgs e)
        {
            // Any grid scroll ends the edit in progress.
            this.EndEdit();
        }

        //ツールチップ表示設定前
        protected virtual void OnToolTip1Popup(object sender, PopupEventArgs e)
        {
            // Compares the cell under the mouse with the cell the tooltip text was loaded for.
            Point gridMousePosition = GetGridMousePosition();

            if (this.tipsPosition != gridMousePosition)
            {
                //ToolTipPosition（セルの位置）がMousePosition（マウス座標）と違う場合
                //ToolTip表示前にツールチップを変更して形見を別のものに変える
                SetToolTip(gridMousePosition);
                // When they differ, the text is reloaded for the cell under the mouse and this
                // popup is cancelled, so the next popup shows the right text. When they match,
                // tipsShow records that the tip is showing, which OnMouseMoved relies on.
                e.Cancel = true;
            }
            else if (this.tipsPosition == gridMousePosition)
            {
                //もとあるツールチップを表示する？
                this.tipsShow = true;
            }
        }

        /// <summary>
        /// Returns the data-relative cell under the mouse. Over a heading, where a coordinate would
        /// be negative, the first visible data column or row is used instead. For example, MouseRow
        /// 0 with one fixed row gives -1, which is replaced by TopRow-1.
        /// </summary>
        protected virtual Point GetGridMousePosition()
        {
            Point result = new Point();
            result.X = this.axMSFlexGrid1.MouseCol - this.axMSFlexGrid1.FixedCols;
            result.Y = this.axMSFlexGrid1.MouseRow - this.axMSFlexGrid1.FixedRows;

            if (result.X < 0)
            {
                result.X = this.axMSFlexGrid1.LeftCol - this.axMSFlexGrid1.FixedCols;
            }
            if (result.Y < 0)
            {
                result.Y = this.axMSFlexGrid1.TopRow - this.axMSFlexGrid1.FixedRows;
            }
            return result;
        }

        /// <summary>
        /// Uses the current cell, not the mouse position, and does nothing until a controller is
        /// set.
        /// </summary>
        protected virtual void SetToolTip()
        {
            Point gridMousePosition = new Point();

            gridMousePosition.X = this.axMSFlexGrid1.Col - this.axMSFlexGrid1.FixedCols;
            gridMousePosition.Y = this.axMSFlexGrid1.Row - this.axMSFlexGrid1.FixedRows;

            if (this.toolTipController != null)
            {
                this.SetToolTip(gridMousePosition);
            }
        }

        protected virtual void SetToolTip(Point position)
        {
            this.toolTipController.Deactivate();

            string tips = this.viewResMan.GetCellTips(position.X, position.Y);
            // An optional global conversion is applied to the tip text when one is set.
            Func<string, string> convertFunc = ResourceUtil.TextConversionFunc;
            if (convertFunc != null) tips = convertFunc(tips);
            this.toolTipController.SetToolTip(this.axMSFlexGrid1, tips);
            // Records which cell the text belongs to and resets tipsShow, so OnToolTip1Popup and
            // OnMouseMoved can tell when the mouse has left that cell.
            this.tipsPosition = position;
            this.tipsShow = false;
            this.toolTipController.Activate();
        }

        protected override void WndProc(ref System.Windows.Forms.Message m)
        {
            switch (m.Msg)
            {
                case WM_MOUSEWHELL:
                    // A negative wParam means the wheel turned toward the user, so the grid
                    // scrolls one line down; otherwise it scrolls one line up. Each wheel message
                    // moves exactly one line, whatever the size of the wheel delta. (TopRow, not
                    // user32 SendMessage WM_VSCROLL, which Mono does not have.)
                    if((m.WParam.ToInt32() < 0))
                    {
                        this.axMSFlexGrid1.TopRow = this.axMSFlexGrid1.TopRow + 1;
                    }
                    else
                    {
                        this.axMSFlexGrid1.TopRow = this.axMSFlexGrid1.TopRow - 1;
                    }
                    break;
            }
        
            // The base handler still runs for every message, the wheel included, after TopRow has
            // been adjusted.
            base.WndProc(ref m);
        }

        [DllImport("user32.dll", EntryPoint = "SendMessageA")]
        protected static extern int SendMessage(int hwnd, int msg, int wParam, int lParam);

        #region IUserControlEx2 メンバ

        /// <summary>
        /// Reading this property reloads and activates the tooltip for the current cell before
        /// returning the controller.
        /// </summary>
        public virtual ToolTipController ToolTip
        {
            get
            {
                this.SetToolTip();
                return this.toolTipController;
            }
        }

        public void SetToolTip(ToolTipController controller)
        {
            // The old controller's active state is carried over to the new one, which starts
            // inactive when there was no old controller; the new controller must not be null.
            bool isTooltipActivated = ( this.toolTipController != null ? this.toolTipController.IsActive : false );
            this.toolTipController = controller;
            if ( isTooltipActivated )
            {
                this.toolTipController.Activate();
            }
            else
            {
                this.toolTipController.Deactivate();
            }
            // Installs the popup check on the new controller and loads the current cell's text
            // into it.
            this.toolTipController.ChangePopupAction(this.popupEventHandler);
            this.SetToolTip();
        }

        #endregion

        // IUpdatableGrid
        public virtual bool UpdateCellText(Coordinate coordinate, string text)
        {
            // check bounds
            Row fixedRow = new Row(this.axMSFlexGrid1.FixedRows);
            // The absolute position is built from the fixed row and column counts and the given
            // coordinate, then checked against the whole grid, fixed cells included. Out-of-range
            // positions set code 417 and return false.
            Col fixedCol = new Col(this.axMSFlexGrid1.FixedCols);
            Coordinate absCoordinate = new Coordinate(fixedRow, fixedCol).GenerateMovedCoordinate(coordinate);
            int actualRow = absCoordinate.Row.Value();
            int actualCol = absCoordinate.Col.Value();
            bool isRowInRange = actualRow >= 0 && actualRow < this.axMSFlexGrid1.Rows;
            bool isColInRange = actualCol >= 0 && actualCol < this.axMSFlexGrid1.Cols;
            if (!isRowInRange || !isColInRange)
            {
                this.SetLastError(417);
                return false;
            }

            this.axMSFlexGrid1.set_TextMatrix(actualRow, actualCol, text);
            return true;
        }

        public virtual bool UpdateCellBackColor(Coordinate coordinate, Color color)
        {
            // check bounds
            Row fixedRow = new Row(this.axMSFlexGrid1.FixedRows);
            Col fixedCol = new Col(this.axMSFlexGrid1.FixedCols);
            Coordinate absCoordinate = new Coordinate(fixedRow, fixedCol).GenerateMovedCoordinate(coordinate);
            int actualRow = absCoordinate.Row.Value();
            int actualCol = absCoordinate.Col.Value();
            bool isRowInRange = actualRow >= 0 && actualRow < this.axMSFlexGrid1.Rows;
            bool isColInRange = actualCol >= 0 && actualCol < this.axMSFlexGrid1.Cols;
            if (!isRowInRange || !isColInRange)
            {
                this.SetLastError(417);
                return false;
            }

            // Cell colours apply only to the current cell, so the current cell is moved to the
            // target first; the same holds for UpdateCellForeColor.
            this.axMSFlexGrid1.Row = actualRow;
            this.axMSFlexGrid1.Col = actualCol;
            this.axMSFlexGrid1.CellBackColor = color;
            return true;
        }

        public virtual bool UpdateCellForeColor(Coordinate coordinate, Color color)
        {
            // check bounds
            Row fixedRow = new Row(this.axMSFlexGrid1.FixedRows);
            Col fixedCol = new Col(this.axMSFlexGrid1.FixedCols);
            Coordinate absCoordinate = new Coordinate(fixedRow, fixedCol).GenerateMovedCoordinate(coordinate);
            int actualRow = absCoordinate.Row.Value();
            int actualCol = absCoordinate.Col.Value();
            bool isRowInRange = actualRow >= 0 && actualRow < this.axMSFlexGrid1.Rows;
            bool isColInRange = actualCol >= 0 && actualCol < this.axMSFlexGrid1.Cols;
            if (!isRowInRange || !isColInRange)
            {
                this.SetLastError(417);
                return false;
            }

            this.axMSFlexGrid1.Row = actualRow;
            this.axMSFlexGrid1.Col = actualCol;
            this.axMSFlexGrid1.CellForeColor = color;
            return true;
        }

        public virtual bool UpdateRowHeight(MEXE02CommonLib.Row row, MEXE02CommonLib.Scale height)
        {
            // check bounds
            Row fixedRow = new Row(this.axMSFlexGrid1.FixedRows);
            // Only the row is checked; the Scale value is converted to twips because set_RowHeight
            // takes twips.
            Row absRow = fixedRow.GenerateOffsetedRow(row);
            int actualRow = absRow.Value();
            bool isRowInRange = actualRow >= 0 && actualRow < this.axMSFlexGrid1.Rows;
            if (!isRowInRange)
            {
                this.SetLastError(417);
                return false;
            }

            // Changes this row's height only, unlike the all-rows height set by
            // InitializeCellSize.
            int twips = height.ToTwips();
            this.axMSFlexGrid1.set_RowHeight(actualRow, twips);
            return true;
        }
        
        public virtual bool UpdateColWidth(MEXE02CommonLib.Col col, MEXE02CommonLib.Scale width)
        {
            // check bounds
            Col fixedCol = new Col(this.axMSFlexGrid1.FixedCols);
            // Column counterpart of UpdateRowHeight, with the same 417 error for an out-of-range
            // column.
            Col absCol = fixedCol.GenerateOffsetedCol(col);
            int actualCol = absCol.Value();
            bool isColInRange = actualCol >= 0 && actualCol < this.axMSFlexGrid1.Cols;
            if (!isColInRange)
            {
                this.SetLastError(417);
                return false;
            }

            int twips = width.ToTwips();
            this.axMSFlexGrid1.set_ColWidth(actualCol, twips);
            return true;
        }

        /// <summary>
        /// Builds a full error code by adding the LOW error level and the DATA_MANAGER subsystem ID
        /// to the local code; EndEdit also uses it to turn errorTitleCode into a title code.
        /// </summary>
        private int GetLastError(int errorCode)
        {
            return errorCode + (int)ErrorLevel.LOW + (int)ErrorSubSystemID.DATA_MANAGER;
        }

        /// <summary>
        /// Every local error code in this view is stored through this offset.
        /// </summary>
        private void SetLastError(int errorCode)
        {
            this.lastError = this.GetLastError(errorCode);
        }

        public virtual bool UpdateCellBackgroundImage(Coordinate coordinate, MEXE02CommonLib.Picture picture)
        {
            // check bounds
            Row row = new Row(this.axMSFlexGrid1.FixedRows);
            Col col = new Col(this.axMSFlexGrid1.FixedCols);
            Coordinate absCoordinate = new Coordinate(row, col).GenerateMovedCoordinate(coordinate);
            int actualRow = absCoordinate.Row.Value();
            int actualCol = absCoordinate.Col.Value();
            bool isRowInRange = actualRow >= 0 && actualRow < this.axMSFlexGrid1.Rows;
            bool isColInRange = actualCol >= 0 && actualCol < this.axMSFlexGrid1.Cols;
            if (!isRowInRange || !isColInRange)
            {
                this.SetLastError(417);
                return false;
            }

            // ピクチャ反映処理開始
            this.axMSFlexGrid1.Row = actualRow;
            this.axMSFlexGrid1.Col = actualCol;

            // rowto and colto come from the Row and Col built from the fixed counts, so a cell in
            // a fixed row or column is treated as a heading and takes the fixed background colour.
            const int rowfrom = 0;
            const int colfrom = 0;
            int rowto = row.Value();
            int colto = col.Value();
            bool isBackGroundRow = (rowfrom <= actualRow) && (actualRow < rowto);
            bool isBackGroundCol = (colfrom <= actualCol) && (actualCol < colto);
            bool isBackGround = (isBackGroundRow || isBackGroundCol);

            // The cell's height and width in twips decide the image size.
            int rowHeight = this.axMSFlexGrid1.get_RowHeight(actualRow);
            int colWidth = this.axMSFlexGrid1.get_ColWidth(actualCol);

            // The screen DPI values are used to compare the cell's height and width in pixels.
            int twipsX = (int)this.CreateGraphics().DpiX;
            int twipsY = (int)this.CreateGraphics().DpiY;

            // 実際のセルサイズ(Twips)
            MEXE02CommonLib.Scale tmpHeight = MEXE02CommonLib.Scale.FromTwips(rowHeight, 72);
            // The smaller of the two sides is kept, so the image is drawn as a square that fits
            // the cell.
            MEXE02CommonLib.Scale tmpWidth = MEXE02CommonLib.Scale.FromTwips(colWidth, 72);

            // 一番小さい値
            MEXE02CommonLib.Scale miniSize = tmpHeight.ToPixel(twipsX) < tmpWidth.ToPixel(twipsY) ? tmpHeight : tmpWidth;

            // Both sides of the target rectangle are set from that one size, so the picture is
            // scaled to a square whatever its original shape.
            Image image = picture.GenerateImage();

            // 画像破損対策
            Rectangle rect = new Rectangle();
            rect.Width = miniSize.ToPoint();
            rect.Height = miniSize.ToPoint();

            // リサイズ目的でピクチャーボックスとマージ
            Bitmap bmp1 = new Bitmap(rect.Width, rect.Height);
            // The picture is resampled into the square bitmap with high-quality interpolation.
            Graphics g = Graphics.FromImage(bmp1);
            g.InterpolationMode = InterpolationMode.High;
            g.DrawImage(image, rect);

            // Drawing through a PictureBox with the cell's or heading's background colour produces
            // a final bitmap with that colour behind the image.
            PictureBox tmpPictureBox = new PictureBox();
            tmpPictureBox.BackColor = isBackGround ? this.axMSFlexGrid1.BackColorFixed : this.axMSFlexGrid1.CellBackColor;
            tmpPictureBox.Image = bmp1;
            Bitmap bmp = new Bitmap(rect.Width, rect.Height);
            tmpPictureBox.DrawToBitmap(bmp, rect);

            // The picture is centred in the cell.
            this.axMSFlexGrid1.CellPictureAlignment = 4;                // Center Center固定
            this.axMSFlexGrid1.CellPicture = bmp;

            return true;
        }
    }
}
