/*
 * Shows a grid view in which only a leading number of data columns, set by a columns-show manager,
 * stay in the flex grid. Before each refresh, ColumnsIndicationHidden saves every column's width
 * and alignment. It then resizes the grid to the fixed columns plus the shown count and puts saved
 * widths and alignments back. UpdateData fills the fixed rows and columns from the resource
 * manager and the data cells from the view data manager, and UpdateResource reapplies grid
 * resources. Cell updates reject coordinates outside the resource's columns or the grid's rows
 * with an error, and report success without change for columns past the shown count.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;

namespace EditLib
{
    /// <summary>
    /// 作表属性ビュークラス
    /// </summary>
    public class GridEditColumnsShowView
        : GridEditView3
    {
        /// <summary>
        /// 表示列マネージャ
        /// </summary>
        protected MEXE02CommonLib.ColumnsShowManagerImpl colShowMan;

        /// <summary>
        /// カラム幅テーブル
        /// </summary>
        protected Dictionary<int, int> colWidthTable = new Dictionary<int, int>();

        /// <summary>
        /// Fixed列の文字揃えテーブル
        /// </summary>
        protected Dictionary<int, short> gridAlignment = new Dictionary<int, short>();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="viewMan">作表ビューマネージャクラス</param>
        /// <param name="viewResMan">作表ビュー資源マネージャクラス</param>
        /// <param name="viewDataMan">作表ビューデータマネージャクラス</param>
        /// <param name="dataMan">編集データマネージャクラス</param>
        public GridEditColumnsShowView(GridEditViewManager3Impl viewMan,
            GridEditViewResourceManager viewResMan,
            GridEditViewDataManager viewDataMan,
            MEXE02CommonLib.IEditDataManager dataMan)
            : base(viewMan, viewResMan, viewDataMan, dataMan)
        {
        }

        /// <summary>
        /// 表示列マネージャのセット
        /// </summary>
        /// <param name="colShowMan">表示列マネージャ</param>
        public virtual void SetColumnsShowManager(MEXE02CommonLib.ColumnsShowManagerImpl colShowMan)
        {
            // ColumnsIndicationHidden and GetRowsData read ColShow from this manager directly, as
            // does GetAllData when Selected is false, so the manager has to be set before any of
            // them is called. UpdateData and CheckColVisible fall back to other paths when it is
            // null.
            this.colShowMan = colShowMan;
        }

        /// <summary>
        /// ビュー更新の中核部分
        /// </summary>
        /// <returns>成否</returns>
        protected override bool UpdateViewCore()
        {
            // Stays true when the refresh is deferred, so an edit in progress is not reported as a
            // failure.
            bool ret = true;

            // While a cell is being edited, the grid is not touched; isUpdate stays true so the
            // refresh can run later.
            if (isEditMode)
            {
                //編集モード中ならデータ編集更新を先送り
                isUpdate = true;
            }
            else
            {
                //列表示を隠す
                ColumnsIndicationHidden();

                //データを更新する
                ret = UpdateData();
                // Columns are trimmed or grown before UpdateData, so the grid already has
                // FixedCols + ColShow columns when it is filled. On this failure, or the resource
                // failure below, isUpdate is left as it was.
                if (!ret)
                {
                    return false;
                }

                //資源を更新する
                ret = UpdateResource();
                // Resources are applied after the data, to the same resized grid.
                if (!ret)
                {
                    return false;
                }

                // Cleared only after both data and resources succeeded.
                isUpdate = false;

                //ツールチップ制御を不活性にする
                if (toolTipController != null)
                {
                    // The tooltip controller is optional and is skipped when absent.
                    toolTipController.Deactivate();
                }
            }

            return ret;
        }

        /// <summary>
        /// 資源を更新する
        /// </summary>
        /// <returns>更新結果</returns>
        protected virtual bool UpdateResource()
        {
            //描画を抑制する
            axMSFlexGrid1.Redraw = false;

            // The current cell is saved and restored around the resource update, so the caller
            // keeps the same current cell whatever cell the update selected.
            int row = axMSFlexGrid1.Row;
            int col = axMSFlexGrid1.Col;

            bool ret = viewResMan.UpdateGridResource(this);
            
            axMSFlexGrid1.Row = row;
            axMSFlexGrid1.Col = col;

            //描画許可を出す
            axMSFlexGrid1.Redraw = true;
            
            // Redraw has already been turned back on, so a failed update still leaves the grid
            // drawing.
            if (!ret)
            {
                // The resource manager's error is passed through unchanged.
                lastError = viewResMan.LastError;
                return false;
            }

            return true;
        }

        /// <summary>
        /// 行高を更新する
        /// </summary>
        /// <param name="row">行座標</param>
        /// <param name="height">行高</param>
        /// <returns>成否</returns>
        public override bool UpdateRowHeight(MEXE02CommonLib.Row row, MEXE02CommonLib.Scale height)
        {
            // Row heights are not limited to shown columns, so the base behaviour is used as is.
            return base.UpdateRowHeight(row, height);
        }

        /// <summary>
        /// 論理列の存在チェックを行う
        /// </summary>
        /// <param name="col">列座標</param>
        /// <returns>true:存在する false:存在しない</returns>
        private bool CheckColExist(MEXE02CommonLib.Col col)
        {
            // Uses the resource manager's column count, not the grid's current Cols. Columns cut
            // off by ColumnsIndicationHidden therefore still count as existing. With FixedCols 1
            // and 10 resource columns, grid indices 0 to 10 pass.
            int visibleCols = axMSFlexGrid1.FixedCols + ((GridEditViewResourceManager3)viewResMan).Cols;
            if (0 <= col.Value() && col.Value() < visibleCols)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 論理行の存在チェックを行う
        /// </summary>
        /// <param name="row">行座標</param>
        /// <returns>true:存在する、false:存在しない</returns>
        private bool CheckRowExist(MEXE02CommonLib.Row row)
        {
            // Counts every grid row, fixed rows included.
            int logicRows = axMSFlexGrid1.Rows;
            if (0 <= row.Value() && row.Value() < logicRows)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 論理座標の存在チェックを行う
        /// </summary>
        /// <param name="coordinate">座標</param>
        /// <returns>true:存在する、false:存在しない</returns>
        private bool CheckCoordinateExist(MEXE02CommonLib.Coordinate coordinate)
        {
            // Both checks run; the coordinate exists only if the row and the column each do.
            bool exist_row = CheckRowExist(coordinate.Row);
            bool exist_col = CheckColExist(coordinate.Col);

            return exist_row && exist_col;
        }

        /// <summary>
        /// 表示列の可視チェックを行う
        /// </summary>
        /// <param name="col">列座標</param>
        /// <returns>true:可視、false:不可視</returns>
        private bool CheckColVisible(MEXE02CommonLib.Col col)
        {
            // With FixedCols 1 and ColShow 3, indices 0 to 3 are visible. Index 5 can exist by
            // CheckColExist while failing here. Without a manager, every resource column counts as
            // shown.
            int showCols = (colShowMan != null) ? colShowMan.ColShow : ((GridEditViewResourceManager3)viewResMan).Cols;
            int visibleCols = axMSFlexGrid1.FixedCols + showCols;
            if (0 <= col.Value() && col.Value() < visibleCols)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 列幅を更新する
        /// </summary>
        /// <param name="col">列座標</param>
        /// <param name="width">列幅</param>
        /// <returns>成否</returns>
        public override bool UpdateColWidth(MEXE02CommonLib.Col col, MEXE02CommonLib.Scale width)
        {
            int px = (int)this.CreateGraphics().DpiX;
            // The scale is converted to twips, which is the unit passed to set_ColWidth.
            int twips = width.ToTwips();
            // The grid index used for both checks and for set_ColWidth is built from the
            // fixed-column count and the given column.
            MEXE02CommonLib.Col fixedCol = new MEXE02CommonLib.Col(axMSFlexGrid1.FixedCols).GenerateOffsetedCol(col);
            int flexCol = fixedCol.Value();

            // A column outside the resource's columns is an error, reported with local code 417.
            if (!CheckColExist(fixedCol))
            {
                SetLastError(417);
                return false;
            }

            // After ColumnsIndicationHidden, the grid holds only FixedCols + ColShow columns. A
            // column past that has no grid cell to change, so the call succeeds without doing
            // anything.
            if (!CheckColVisible(fixedCol))
            {
                return true;
            }

            axMSFlexGrid1.set_ColWidth(flexCol, twips);

            return true;
        }

        /// <summary>
        /// セルのテキストを更新する
        /// </summary>
        /// <param name="coordinate">座標</param>
        /// <param name="text">文字列</param>
        /// <returns>成否</returns>
        public override bool UpdateCellText(MEXE02CommonLib.Coordinate coordinate, string text)
        {
            // The logical coordinate is moved by the fixed row and column counts into a grid
            // coordinate. That grid coordinate is then checked the same way as in UpdateColWidth:
            // an error when it is outside the grid, silent success past the shown columns.
            MEXE02CommonLib.Row offsetRow = new MEXE02CommonLib.Row(axMSFlexGrid1.FixedRows);
            MEXE02CommonLib.Col offsetCol = new MEXE02CommonLib.Col(axMSFlexGrid1.FixedCols);
            MEXE02CommonLib.Coordinate offsetCoordinate = new MEXE02CommonLib.Coordinate(offsetRow, offsetCol);
            MEXE02CommonLib.Coordinate fixedCoordinate = offsetCoordinate.GenerateMovedCoordinate(coordinate);

            if (!CheckCoordinateExist(fixedCoordinate))
            {
                SetLastError(417);
                return false;
            }

            if (!CheckColVisible(fixedCoordinate.Col))
            {
                return true;
            }

            int flexRow = fixedCoordinate.Row.Value();
            int flexCol = fixedCoordinate.Col.Value();

            // TextMatrix writes by index and does not move the current cell.
            axMSFlexGrid1.set_TextMatrix(flexRow, flexCol, text);

            return true;
        }

        /// <summary>
        /// セルの背景色を更新する
        /// </summary>
        /// <param name="coordinate">座標</param>
        /// <param name="color">色</param>
        /// <returns>成否</returns>
        public override bool UpdateCellBackColor(MEXE02CommonLib.Coordinate coordinate, Color color)
        {
            // Same translation and checks as UpdateCellText.
            MEXE02CommonLib.Row offsetRow = new MEXE02CommonLib.Row(axMSFlexGrid1.FixedRows);
            MEXE02CommonLib.Col offsetCol = new MEXE02CommonLib.Col(axMSFlexGrid1.FixedCols);
            MEXE02CommonLib.Coordinate offsetCoordinate = new MEXE02CommonLib.Coordinate(offsetRow, offsetCol);
            MEXE02CommonLib.Coordinate fixedCoordinate = offsetCoordinate.GenerateMovedCoordinate(coordinate);

            if (!CheckCoordinateExist(fixedCoordinate))
            {
                SetLastError(417);
                return false;
            }

            if (!CheckColVisible(fixedCoordinate.Col))
            {
                return true;
            }

            int flexRow = fixedCoordinate.Row.Value();
            int flexCol = fixedCoordinate.Col.Value();

            // CellBackColor applies to the current cell, so the cell is selected first. The grid's
            // current cell stays moved afterwards.
            axMSFlexGrid1.Row = flexRow;
            axMSFlexGrid1.Col = flexCol;
            axMSFlexGrid1.CellBackColor = color;

            return true;
        }

        /// <summary>
        /// セルの文字色を更新する
        /// </summary>
        /// <param name="coordinate">座標</param>
        /// <param name="color">色</param>
        /// <returns>成否</returns>
        public override bool UpdateCellForeColor(MEXE02CommonLib.Coordinate coordinate, Color color)
        {
            // Same translation and checks as UpdateCellText.
            MEXE02CommonLib.Row offsetRow = new MEXE02CommonLib.Row(axMSFlexGrid1.FixedRows);
            MEXE02CommonLib.Col offsetCol = new MEXE02CommonLib.Col(axMSFlexGrid1.FixedCols);
            MEXE02CommonLib.Coordinate offsetCoordinate = new MEXE02CommonLib.Coordinate(offsetRow, offsetCol);
            MEXE02CommonLib.Coordinate fixedCoordinate = offsetCoordinate.GenerateMovedCoordinate(coordinate);

            if (!CheckCoordinateExist(fixedCoordinate))
            {
                SetLastError(417);
                return false;
            }

            if (!CheckColVisible(fixedCoordinate.Col))
            {
                return true;
            }

            int flexRow = fixedCoordinate.Row.Value();
            int flexCol = fixedCoordinate.Col.Value();

            // CellForeColor also acts on the current cell, which is therefore moved to the target.
            axMSFlexGrid1.Row = flexRow;
            axMSFlexGrid1.Col = flexCol;
            axMSFlexGrid1.CellForeColor = color;

            return true;
        }


        /// <summary>
        /// セルの背景に画像を更新する
        /// </summary>
        /// <param name="coordinate">座標</param>
        /// <param name="picture">画像</param>
        /// <returns>成否</returns>
        public override bool UpdateCellBackgroundImage(MEXE02CommonLib.Coordinate coordinate, MEXE02CommonLib.Picture picture)
        {
            // Same translation and checks as UpdateCellText; the target cell is made current
            // below, because the picture properties act on it.
            MEXE02CommonLib.Row offsetRow = new MEXE02CommonLib.Row(axMSFlexGrid1.FixedRows);
            MEXE02CommonLib.Col offsetCol = new MEXE02CommonLib.Col(axMSFlexGrid1.FixedCols);
            MEXE02CommonLib.Coordinate offsetCoordinate = new MEXE02CommonLib.Coordinate(offsetRow, offsetCol);
            MEXE02CommonLib.Coordinate fixedCoordinate = offsetCoordinate.GenerateMovedCoordinate(coordinate);

            if (!CheckCoordinateExist(fixedCoordinate))
            {
                SetLastError(417);
                return false;
            }

            if (!CheckColVisible(fixedCoordinate.Col))
            {
                return true;
            }

            int flexRow = fixedCoordinate.Row.Value();
            int flexCol = fixedCoordinate.Col.Value();

            axMSFlexGrid1.Row = flexRow;
            axMSFlexGrid1.Col = flexCol;

            // A cell in a fixed row or fixed column takes the grid's fixed background colour; any
            // other cell takes its own background, read from the current cell just selected.
            bool flex_is_row_fixed = (0 <= flexRow && flexRow < offsetRow.Value()) ? true : false;
            bool flex_is_col_fixed = (0 <= flexCol && flexCol < offsetCol.Value()) ? true : false;

            Color backcolor;
            if (flex_is_row_fixed || flex_is_col_fixed)
            {
                backcolor = axMSFlexGrid1.BackColorFixed;
            }
            else
            {
                backcolor = axMSFlexGrid1.CellBackColor;
            }

            // もともとの高さと幅を取得する
            int heightTwips = axMSFlexGrid1.get_RowHeight(flexRow);
            // The cell's current height and width are read, in twips, from the grid.
            int widthTwips = axMSFlexGrid1.get_ColWidth(flexCol);
            int widthPx = (int)this.CreateGraphics().DpiX;
            int heightPx = (int)this.CreateGraphics().DpiY;

            // もともとの高さ幅のうち小さい方の辺を1辺とする正方形にリサイズする
            MEXE02CommonLib.Scale rowHeight = MEXE02CommonLib.Scale.FromTwips(heightTwips, 72);
            MEXE02CommonLib.Scale colWidth = MEXE02CommonLib.Scale.FromTwips(widthTwips, 72);
            // Whichever of row height and column width gives fewer pixels becomes the side of the
            // square image.
            MEXE02CommonLib.Scale minLengthOfSquare = (rowHeight.ToPixel(widthPx) < colWidth.ToPixel(heightPx)) ? rowHeight : colWidth;

            Image image = picture.GenerateImage();

            //リサイズ用のRectangle
            Rectangle resizeRange = new Rectangle();
            // Width and height are set to the same value, so the resized bitmap is square; the
            // rectangle stays at the origin.
            resizeRange.Width = minLengthOfSquare.ToPoint();
            resizeRange.Height = minLengthOfSquare.ToPoint();

            //イメージのリサイズ
            Bitmap resizeImage = new Bitmap(resizeRange.Width, resizeRange.Height);
            Graphics resizeGraphics = Graphics.FromImage(resizeImage);
            // High interpolation is used when the source image is scaled into the square.
            resizeGraphics.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.High;

            //リサイズ実施
            resizeGraphics.DrawImage(image, resizeRange);

            //背景色付きのPictureBoxに貼りこんでビットマップに描画する
            PictureBox pictureBox = new PictureBox();
            // The PictureBox paints the cell's background colour behind the image. Transparent
            // parts of the picture then show that colour in the final bitmap.
            pictureBox.BackColor = backcolor;
            pictureBox.Image = resizeImage;
            Bitmap drawable = new Bitmap(resizeRange.Width, resizeRange.Height);
            pictureBox.DrawToBitmap(drawable, resizeRange);

            // セルに画像を貼る
            axMSFlexGrid1.CellPictureAlignment = 4;
            // The bitmap is set on the current cell, which was made the target cell above.
            axMSFlexGrid1.CellPicture = drawable;

            return true;
        }

        /// <summary>
        /// 行データを取得する
        /// </summary>
        /// <returns>全行データ</returns>
        public override ArrayList GetRowsData()
        {
            // Each grid row, fixed rows included, becomes one string of the first FixedCols +
            // ColShow cells joined by tabs, with no trailing tab. For example, cells "A", "B" and
            // "C" give "A\tB\tC".
            System.Collections.ArrayList list = new System.Collections.ArrayList();
            int rows = axMSFlexGrid1.Rows;

            for (int i = 0; i < rows; i++)
            {
                int targetCols = axMSFlexGrid1.FixedCols + colShowMan.ColShow;
                string str = string.Empty;
                for (int j = 0; j < targetCols; j++)
                {
                    str += axMSFlexGrid1.get_TextMatrix(i, j);

                    if (j + 1 < targetCols)
                    {
                        str += "\t";
                    }
                }

                list.Add(str);
            }

            return list;
        }

        /// <summary>
        /// グリッド内の全データを取得する
        /// </summary>
        /// <param name="mode">カラーモード</param>
        /// <param name="Selected">選択中のセルの有無</param>
        /// <returns>全データ</returns>
        public override MEXE02CommonLib.EditViewItemList[,] GetAllData(MEXE02CommonLib.ColorMode mode, bool Selected)
        {
            // Layout is suspended while the current cell is moved cell by cell to read colours,
            // and is resumed at the end.
            viewController.SuspendLayout(true, true);

            // 退避用
            int tCol = axMSFlexGrid1.Col;
            int tRow = axMSFlexGrid1.Row;
            int tColSel = axMSFlexGrid1.ColSel;
            int tRowSel = axMSFlexGrid1.RowSel;

            int startcol, endcol, startrow, endrow;

            // The constructor argument is only a capacity; both lists start empty.
            List<int> rowList = new List<int>(axMSFlexGrid1.Rows);
            List<int> colList = new List<int>(axMSFlexGrid1.Cols);

            // 全部もしくは選択部分のそれぞれの配列列挙を取得する
            if (Selected)
            {
                // The selection is normalised so start is not greater than end, whichever way it
                // was dragged. For example, Col 5 with ColSel 2 gives columns 2 to 5.
                startcol = (tCol < tColSel) ? tCol : tColSel;
                endcol = (tCol < tColSel) ? tColSel : tCol;
                startrow = (tRow < tRowSel) ? tRow : tRowSel;
                endrow = (tRow < tRowSel) ? tRowSel : tRow;

                // Fixedcolは両方格納
                for (int k = 0; k < axMSFlexGrid1.FixedCols; k++)
                {
                    // Fixed column indices go first, so the selected block is returned with its
                    // header columns.
                    colList.Add(k);
                }
                // FixedRowは両方格納
                for (int k = 0; k < axMSFlexGrid1.FixedRows; k++)
                {
                    rowList.Add(k);
                }
            }
            else
            {
                // Without a selection, every row and the fixed plus shown columns are read,
                // starting at index 0.
                startcol = 0;
                endcol = axMSFlexGrid1.FixedCols + colShowMan.ColShow - 1;
                startrow = 0;
                endrow = axMSFlexGrid1.Rows - 1;
            }

            // Rowの下のほうを格納
            for (int i = startrow; i <= endrow; i++)
            {
                rowList.Add(i);
            }

            // Colの右のほうを格納
            for (int j = startcol; j <= endcol; j++)
            {
                colList.Add(j);
            }

            // One item per listed row and column. The first FixedRows rows and FixedCols columns
            // of the array are the header cells in both modes.
            MEXE02CommonLib.EditViewItemList[,] viewArray = new MEXE02CommonLib.EditViewItemList[rowList.Count, colList.Count];

            for (int i = 0; i < rowList.Count; i++)
            {
                // CellBackColor and CellForeColor read the current cell, so Row and Col are set
                // for every cell. The grid ends with the last listed cell current.
                axMSFlexGrid1.Row = rowList[i];
                // Judged by position in the list, not by grid index. In both modes the fixed
                // indices are the first entries.
                bool rowFixed = (i < axMSFlexGrid1.FixedRows);

                for (int j = 0; j < colList.Count; j++)
                {
                    axMSFlexGrid1.Col = colList[j];

                    Color backcolor;
                    bool colFixed = (j < axMSFlexGrid1.FixedCols);

                    // Header cells are always reported with a white background; other cells use
                    // their own colour, mapped by the colour manager when the mode is MONO.
                    if (rowFixed | colFixed)
                    {
                        // 固定部分は白固定
                        backcolor = Color.White;
                    }
                    else
                    {
                        // モードに応じてセルの背景色を取得
                        backcolor = (mode == MEXE02CommonLib.ColorMode.MONO) ? colorManager.GetMonoBackColor(axMSFlexGrid1.CellBackColor) : axMSFlexGrid1.CellBackColor;
                    }

                    viewArray[i, j] = new MEXE02CommonLib.EditViewItemList(
                        axMSFlexGrid1.get_TextMatrix(rowList[i], colList[j]),
                        backcolor,
                        // モードに応じてセルの文字色を取得
                        (mode == MEXE02CommonLib.ColorMode.MONO) ? colorManager.GetMonoForeColor(axMSFlexGrid1.CellForeColor) : axMSFlexGrid1.CellForeColor);
                }
            }

            // 退避した情報を戻す
            viewController.ResumeLayout();

            return viewArray;
        }

        /// <summary>
        /// データを更新する
        /// </summary>
        /// <returns>更新結果</returns>
        protected override bool UpdateData()
        {
            //再描画を抑制する
            viewController.SuspendLayout(true, true);
            
            // Fixed行を作表する
            for (int i = 0; i < axMSFlexGrid1.FixedRows; i++)
            {
                // Every column of each fixed row is filled from the resource manager.
                for (int j = 0; j < axMSFlexGrid1.Cols; j++)
                {
                    string body = ((GridEditViewResourceManager3)viewResMan).GetFixedRow(i, j);
                    axMSFlexGrid1.set_TextMatrix(i, j, body);
                }
            }

            // Fixed列を作表する
            for (int i = 0; i < axMSFlexGrid1.FixedCols; i++)
            {
                // Every row of each fixed column is filled as well. Corner cells are written
                // twice, and the value from GetFixedCol is the one kept.
                for (int j = 0; j < axMSFlexGrid1.Rows; j++)
                {
                    string body = ((GridEditViewResourceManager3)viewResMan).GetFixedCol(j, i);
                    axMSFlexGrid1.set_TextMatrix(j, i, body);
                }
            }

            bool ret = true;

            // Without a columns-show manager, the whole table is filled in one call.
            if (colShowMan == null)
            {
                //ビューデータマネージャにデータ作表を依頼する
                ret = viewDataMan.UpdateAllCell(axMSFlexGrid1, viewController);
            }
            else
            {
                // Otherwise, each of the Rows − FixedRows data rows is filled with parts indices 0
                // to ColShow − 1; ColShow 3 gives {0, 1, 2}. The loop stops at the first failure.
                for (int i = 0; i < (axMSFlexGrid1.Rows - axMSFlexGrid1.FixedRows); i++)
                {
                    uint[] partsIndex = Enumerable.Range(0, colShowMan.ColShow).Select(item => ((uint)item)).ToArray();

                    ret = viewDataMan.UpdatePartsCell(axMSFlexGrid1, viewController, i, partsIndex);
                    if (!ret)
                    {
                        break;
                    }
                }
            }

            if (!ret)
            {
                // The data manager's error is passed through; layout is resumed on both paths.
                lastError = viewDataMan.LastError;
            }

            //退避した情報を戻す
            viewController.ResumeLayout();

            return ret;
        }

        /// <summary>
        /// 非表示の列を設定する
        /// </summary>
        public virtual void ColumnsIndicationHidden()
        {
            //カラム幅の保存
            for (int i = 0; i < axMSFlexGrid1.Cols; i++)
            {
                //列幅を取得
                int width = axMSFlexGrid1.get_ColWidth(i);

                // Widths of all current columns are saved, overwriting older entries. Entries for
                // columns no longer in the grid keep their last values, so a column shown again
                // gets its earlier width back.
                if (!colWidthTable.ContainsKey(i))
                {
                    colWidthTable.Add(i, width);
                }
                else
                {
                    colWidthTable[i] = width;
                }
            }

            //Fixed文字揃えの保存
            for (int i = 0; i < axMSFlexGrid1.Cols; i++)
            {
                // Fixed and data columns share one table, keyed by grid column index. Fixed
                // columns use the fixed alignment and data columns use the column alignment.
                if (i < axMSFlexGrid1.FixedCols)
                {
                    //Fixed列の文字揃えを取得
                    short fixedAlign = axMSFlexGrid1.get_FixedAlignment(i);

                    if (!gridAlignment.ContainsKey(i))
                    {
                        gridAlignment.Add(i, fixedAlign);
                    }
                    else
                    {
                        gridAlignment[i] = fixedAlign;
                    }
                }
                else
                {
                    int offsetCol = i;
                    
                    //デフォルト列の文字揃えを取得
                    short colAlign = axMSFlexGrid1.get_ColAlignment(offsetCol);

                    if (!gridAlignment.ContainsKey(offsetCol))
                    {
                        gridAlignment.Add(offsetCol, colAlign);
                    }
                    else
                    {
                        gridAlignment[offsetCol] = colAlign;
                    }
                }
            }

            //描画を抑制する
            axMSFlexGrid1.Redraw = false;
            
            //列を隠す
            int showCols = colShowMan.ColShow;
            // Number of data columns before resizing, used below to find newly added columns.
            int prevCols = axMSFlexGrid1.Cols - axMSFlexGrid1.FixedCols;
            // Setting Cols drops or adds columns at the right. With FixedCols 1 and ColShow 4, a
            // grid that had 6 data columns ends up with 5 columns in all.
            axMSFlexGrid1.Cols = showCols + axMSFlexGrid1.FixedCols;

            //カラム幅の采配
            for (int i = 0; i < axMSFlexGrid1.Cols; i++)
            {
                // Only keys saved in this call or an earlier one are read. If the grid grows past
                // every column ever saved, the new column keeps its default width.
                int width;
                if (colWidthTable.TryGetValue(i, out width))
                {
                    axMSFlexGrid1.set_ColWidth(i, width);
                }
            }

            //文字揃えの采配
            for (int i = 0; i < axMSFlexGrid1.Cols; i++)
            {
                // Alignments of fixed columns were saved earlier in this same call, so the indexer
                // always finds them.
                if (i < axMSFlexGrid1.FixedCols)
                {
                    //Fixed列の文字揃えを采配
                    short fixedAlign = gridAlignment[i];
                    axMSFlexGrid1.set_FixedAlignment(i, fixedAlign);
                }
                else
                {
                    //通常列の文字揃えを采配
                    short colAlign;
                    // Data columns added for the first time have no saved alignment and keep the
                    // grid's default.
                    if (gridAlignment.TryGetValue(i, out colAlign))
                    {
                        axMSFlexGrid1.set_ColAlignment(i, colAlign);
                    }
                }
            }

            //肥大した列の部分を白紙にする
            if (showCols > prevCols)
            {
                for (int j = axMSFlexGrid1.FixedCols + prevCols; j < axMSFlexGrid1.FixedCols + showCols; j++)
                {
                    axMSFlexGrid1.Col = j;

                    for (int i = axMSFlexGrid1.FixedRows; i < axMSFlexGrid1.Rows; i++)
                    {
                        axMSFlexGrid1.Row = i;
                        axMSFlexGrid1.CellBackColor = Color.White;
                    }
                }
            }

            //描画許可を出す
            axMSFlexGrid1.Redraw = true;
        }

        /// <summary>
        /// 内部エラーコードを取得する
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        /// <returns>内部エラーコード</returns>
        private int GetLastError(int errorCode)
        {
            // Maps a local code to the value kept in lastError by adding two fixed constants;
            // SetLastError stores the result.
            return errorCode + 134217728 + 5177344;
        }

        /// <summary>
        /// エラー情報をセットする
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
