/*
 * Grid view for multi-level fixed rows and columns, where the resource manager looks up each
 * header cell by both row and column. The texts of a selected header strip can be copied to the
 * clipboard. InitializeView sizes the grid, writes and measures the header texts to widen the
 * fixed columns, and lets InitializeCellSize set the data column widths and the common row height.
 * It then paints the data cells white, runs UpdateData, centers every column and works out the
 * control size. Only after that does it set chkInit, which enables row/column change handling in
 * GridEditViewEx.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;

using MEXE02CommonLib;

namespace EditLib
{
	/// <summary>
	/// GridEditViewEx3WithCopyAndMultiFixedImpl 
	///
	/// GridEditViewEx3に、固定行・固定列を多項目に対応した
	/// GridEditView3を利用した場合に、固定行・列をコピーできる
	/// 機能を付加するコントロールです。拡張要素がこれ以上ないことで
	/// インスタンス生成しています。
	/// </summary>
	public class GridEditViewEx3WithCopyAndMultiFixedImpl : GridEditViewEx3, IEditMenuView3
	{
		public GridEditViewEx3WithCopyAndMultiFixedImpl(GridEditViewManagerImpl viewMan, GridEditViewResourceManager3 viewResMan, GridEditViewDataManager viewDataMan, IEditDataManager dataMan)
			: base(viewMan, viewResMan, viewDataMan, dataMan)
		{
		}


		/// <summary>
		/// IEditMenuView3
		/// 固定行のパラメータ名をコピーする
		/// </summary>
		public virtual void ParameterNameCopy(string side, string rowcol)
		{
			// The selection runs from the current cell (Col, Row) to ColSel/RowSel in either
			// direction, and the loops below always walk it from the smaller index to the larger
			// one, inclusive.
			int colPos = this.axMSFlexGrid1.Col;
			int rowPos = this.axMSFlexGrid1.Row;
			int selColPos = this.axMSFlexGrid1.ColSel;
			int selRowPos = this.axMSFlexGrid1.RowSel;
			string copyString = "";

			// 'up' copies header row rowcol across the selected columns as tab-separated text; for
			// example, Col 4 and ColSel 2 give columns 2, 3 and 4. rowcol must parse as an int, or
			// int.Parse throws.
			if (side == "up")
			{
				if (colPos > selColPos)
				{
					for (int count = selColPos; count <= colPos; count++)
					{
						copyString = copyString + ((GridEditViewResourceManager3)viewResMan).GetFixedRow(int.Parse(rowcol), count) + "\t";
					}
				}
				else
				{
					for (int count = colPos; count <= selColPos; count++)
					{
						copyString = copyString 
							+ ((GridEditViewResourceManager3)viewResMan).GetFixedRow(int.Parse(rowcol), count) + "\t";
					}
				}
				// The range always holds at least one column, so there is always a trailing tab
				// here to replace with the line break.
				copyString = copyString.Substring(0, copyString.Length - 1) + "\r\n";
			}
			else if (side == "left")
			{
				// 'left' copies header column rowcol down the selected rows, one text per line,
				// each ending in CRLF. Any other side puts an empty string on the clipboard.
				if (rowPos > selRowPos)
				{
					for (int count = selRowPos; count <= rowPos; count++)
					{
						copyString = copyString + ((GridEditViewResourceManager3)viewResMan).GetFixedCol(count, int.Parse(rowcol)) + "\r\n";
					}
				}
				else
				{
					for (int count = rowPos; count <= selRowPos; count++)
					{
						copyString = copyString + ((GridEditViewResourceManager3)viewResMan).GetFixedCol(count, int.Parse(rowcol)) + "\r\n";
					}
				}
			}
			Clipboard.SetDataObject(copyString);
		}


		/// <summary>
		/// UpdateData
		/// 固定行・固定列が複数項目ある場合にも対応させる
		/// </summary>
		protected override bool UpdateData()
		{
			viewController.SuspendLayout(true, true);

			// Fixed-row texts are written across all columns, then fixed-column texts down all
			// rows. Where the two overlap in the top-left block, the fixed-column text, written
			// last, is what remains.
			for(int rowCount = 0; rowCount < this.axMSFlexGrid1.FixedRows; rowCount++)
			{
				for(int colCount = 0; colCount < this.axMSFlexGrid1.Cols; colCount++)
				{
					string fixRow = ((GridEditViewResourceManager3)viewResMan).GetFixedRow(rowCount, colCount);
					this.axMSFlexGrid1.set_TextMatrix(rowCount, colCount, fixRow);
				}
			}

			for(int colCount = 0; colCount < this.axMSFlexGrid1.FixedCols; colCount++)
			{
				for(int rowCount = 0; rowCount < this.axMSFlexGrid1.Rows; rowCount++)
				{
					string fixCol = ((GridEditViewResourceManager3)viewResMan).GetFixedCol(rowCount, colCount);
					this.axMSFlexGrid1.set_TextMatrix(rowCount, colCount, fixCol);
				}
			}

			// Data cells are refreshed after the headers, with layout suspended for both and
			// resumed even on failure.
			bool ret = this.viewDataMan.UpdateAllCell(axMSFlexGrid1, viewController);

			if (!ret)
			{
				lastError = viewDataMan.LastError;
			}
			viewController.ResumeLayout();

			return ret;
		}


		/// <summary>
		/// InitializeView
		/// 固定行・固定列が複数項目ある場合にも対応させる
		/// </summary>
		protected override void InitializeView()
		{
			// 列を追加する際にはTopLeftCellの位置が列の追加先として影響するので
			// 先に設定する
			if (((GridEditViewResourceManager3)viewResMan).Rows == 0)
			{
				// 固定行分を表示させるために１行をデフォルト表示させる
				axMSFlexGrid1.Rows = viewResMan.FixedRows + 1;
			}
			else
			{
				// The grid gets FixedRows plus the data rows, and with 0 data rows one empty row
				// is kept instead; for example, 2 fixed rows and 5 data rows give 7 rows. Columns
				// follow the same rule.
				axMSFlexGrid1.Rows = viewResMan.FixedRows + ((GridEditViewResourceManager3)viewResMan).Rows;
			}
			if (((GridEditViewResourceManager3)viewResMan).Cols == 0)
			{
				// 固定列分を表示させるために１列をデフォルト表示させる
				axMSFlexGrid1.Cols = viewResMan.FixedCols + 1;
			}
			else
			{
				axMSFlexGrid1.Cols = viewResMan.FixedCols + ((GridEditViewResourceManager3)viewResMan).Cols;
			}

			// 行・列を追加後に固定行・列を設定する
			axMSFlexGrid1.FixedRows = viewResMan.FixedRows;
			axMSFlexGrid1.FixedCols = viewResMan.FixedCols;

			// 記述フォントでなければサイズ取れない
			((Control)axMSFlexGrid1).Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericSansSerif, 8.25F);

			// 固定行・固定列の取得
			SizeF fontsize = new SizeF();

			// The Graphics object measures text in pixels with the grid font set just above, and
			// it is disposed only after InitializeCellSize.
			Graphics gfx = this.CreateGraphics();
			Font font = ((Control)axMSFlexGrid1).Font;

			// Maps a column index to the widest header text measured in that column, in pixels.
			Hashtable maxFixedColHash = new Hashtable();

			// The fixed-row pass covers every column, so data columns get entries too.
			// InitializeCellSize later sets the width of every column from FixedCols on, so only
			// the fixed columns keep the widths worked out here.
			for(int rowCount = 0; rowCount < this.axMSFlexGrid1.FixedRows; rowCount++)
			{
				for(int colCount = 0; colCount < this.axMSFlexGrid1.Cols; colCount++)
				{
					string fixRow = ((GridEditViewResourceManager3)viewResMan).GetFixedRow(rowCount, colCount);
					this.axMSFlexGrid1.set_TextMatrix(rowCount, colCount, fixRow);

					fontsize = gfx.MeasureString(fixRow, font);
					int textWidth = System.Convert.ToInt32(fontsize.Width);
					if (maxFixedColHash.Contains(colCount))
					{
						if ((int)maxFixedColHash[colCount] < textWidth)
						{
							maxFixedColHash[colCount] = textWidth;
						}
					}
					else
					{
						maxFixedColHash.Add(colCount, textWidth);
					}
				}
			}

			// The fixed-column pass adds the texts down every row to the same per-column maximum.
			for(int colCount = 0; colCount < this.axMSFlexGrid1.FixedCols; colCount++)
			{
				for(int rowCount = 0; rowCount < this.axMSFlexGrid1.Rows; rowCount++)
				{
					string fixCol = ((GridEditViewResourceManager3)viewResMan).GetFixedCol(rowCount, colCount);
					this.axMSFlexGrid1.set_TextMatrix(rowCount, colCount, fixCol);

					fontsize = gfx.MeasureString(fixCol, font);
					int textWidth = System.Convert.ToInt32(fontsize.Width);
					if (maxFixedColHash.Contains(colCount))
					{
						if ((int)maxFixedColHash[colCount] < textWidth)
						{
							maxFixedColHash[colCount] = textWidth;
						}
					}
					else
					{
						maxFixedColHash.Add(colCount, textWidth);
					}
				}
			}


			// 固定行・固定列の最大幅を再設定
			if (axMSFlexGrid1.FixedCols != 0)
			{
				// Widths are applied only when there is a fixed column. Each column gets its
				// widest text plus one scrollbar width and two 3D border widths, converted to
				// twips; for example, 60 px of text, a 17 px scrollbar and 2 px borders give 81
				// px.
				foreach (int key in maxFixedColHash.Keys)
				{
					int width = (int)maxFixedColHash[key];
					width = width + SystemInformation.VerticalScrollBarWidth;
					width = width + SystemInformation.Border3DSize.Width * 2;
					axMSFlexGrid1.set_ColWidth(key, ConvertUtil.ConvertToTwip(this, width));
				}
			}

			// 各セルののサイズを設定
			InitializeCellSize();

			gfx.Dispose();

			// 各セルの背景色を一度設定しておく
			for(int rowCount = axMSFlexGrid1.FixedRows; rowCount < axMSFlexGrid1.Rows; rowCount++)
			{
				// Setting Row and then Col moves the grid's current cell to each data cell in
				// turn, so CellBackColor applies to that cell.
				axMSFlexGrid1.Row = rowCount;
				for(int colCount = axMSFlexGrid1.FixedCols; colCount < axMSFlexGrid1.Cols; colCount++)
				{
					axMSFlexGrid1.Col = colCount;
					axMSFlexGrid1.CellBackColor = System.Drawing.Color.White;
				}
			}
			// 列サイズ、各セルのサイズ設定後にデータ更新
			UpdateData();

			// 列配置を強制的に再設定する
			for (int count = 0; count < axMSFlexGrid1.Cols; count++)
			{
				axMSFlexGrid1.set_ColAlignment(count, (short)MSFlexGridLib.AlignmentSettings.flexAlignCenterCenter);
			}

			// 一度カーソルを移動させRepaintを行うようにしておく
			axMSFlexGrid1.Row = axMSFlexGrid1.TopRow;
			axMSFlexGrid1.Col = axMSFlexGrid1.LeftCol;

			// 表示領域内に他情報を表示できるかをチェック
			int contentOverWidth = 0;
			// maxCellWidth ends up as the widest data column plus all fixed columns, and
			// contentOverWidth as the sum of all column widths. Both stay in twips until they are
			// converted.
			int maxCellWidth = 0;
			for (int count = axMSFlexGrid1.FixedCols; count < axMSFlexGrid1.Cols; count++)
			{
				if (maxCellWidth < axMSFlexGrid1.get_ColWidth(count))
				{
					maxCellWidth = axMSFlexGrid1.get_ColWidth(count);
				}

				contentOverWidth = contentOverWidth + axMSFlexGrid1.get_ColWidth(count);
			}

			if (axMSFlexGrid1.FixedCols != 0)
			{
				for (int count = 0; count < axMSFlexGrid1.FixedCols; count++)
				{
					maxCellWidth = maxCellWidth + axMSFlexGrid1.get_ColWidth(count);
					contentOverWidth = contentOverWidth + axMSFlexGrid1.get_ColWidth(count);
				}
			}

			// horizontalAllWidth is maxCellWidth in pixels plus three 3D border widths.
			int horizontalAllWidth = ConvertUtil.ConvertToPixel(this, maxCellWidth);
			horizontalAllWidth = horizontalAllWidth + SystemInformation.Border3DSize.Width * 3;

			// 全てのセルの縦幅の合計
			int cellHeight = axMSFlexGrid1.get_RowHeight(0);
			// Row 0's height stands for every row, which holds because InitializeCellSize gives
			// all rows one height; for example, 5 rows of 300 twips are converted to pixels as
			// 1500 twips.
			int cellHeightSum = ConvertUtil.ConvertToPixel(this, cellHeight * axMSFlexGrid1.Rows);
			cellHeightSum = cellHeightSum + SystemInformation.Border3DSize.Width * 3;

			// 表示できない場合は表示できるようにここで設定を行う
			if (axMSFlexGrid1.Cols - axMSFlexGrid1.FixedCols < 2)
			{
				// With fewer than two data columns, the auto-scroll minimum width is set to
				// horizontalAllWidth.
				this.AutoScrollMinSize = new Size(horizontalAllWidth, 0);
			}

			// controlSizeMax holds the full content size in pixels and becomes the control's size
			// at the end.
			this.controlSizeMax = new Size(ConvertUtil.ConvertToPixel(this, contentOverWidth), cellHeightSum);

			if (!viewResMan.UpdateGridResource(this))
			{
				errorMessageManager.SetError(viewResMan.LastError, MessageBoxButtons.OK);
			}

			// chkInit is set even when the resource update above reported an error.
			chkInit = true;

			// 生成時に行数を求める
			CalViewLines();
			this.Size = controlSizeMax;
		}


		/// <summary>
		/// InitializeCellSize
		/// 
		/// 各セルの幅と行の高さを設定する
		/// </summary>
		protected override void InitializeCellSize()
		{
			SizeF fontsize = new SizeF();

			Graphics gfx = this.CreateGraphics();
			Font font = ((Control)axMSFlexGrid1).Font;

			// The data manager is given this view and initialized before any default width or cell
			// object is read.
			viewDataMan.SetView(this);
			viewDataMan.InitializeView();

			int maxCellHeight = 0;

			// count is a data column index, and the grid column is count + FixedCols.
			for (int count = 0; count < axMSFlexGrid1.Cols - axMSFlexGrid1.FixedCols; count ++)
			{
				// 列幅は行・列の表示順に従って設定されているので
				// SetViewと合せて設定済み
				int cellWidth = viewDataMan.GetDefColWidth(count + axMSFlexGrid1.FixedCols);
				int maxTextWidth = 0;

				if (axMSFlexGrid1.FixedRows != 0)
				{
					// 固定行のFontからサイズを調べる
					for (int row = 0; row < axMSFlexGrid1.FixedRows; row ++)
					{
						// Header text widths are measured for every data column but are only used
						// when the column has no default width.
						string text = axMSFlexGrid1.get_TextMatrix(row, count + axMSFlexGrid1.FixedCols);
						fontsize = gfx.MeasureString(text, font);
						if (maxTextWidth < fontsize.Width)
						{
							maxTextWidth = System.Convert.ToInt32(fontsize.Width);
						}
					}
				}

				// A default width other than -1 is passed to set_ColWidth without conversion. -1
				// means the width is measured from the column's longest string.
				if (cellWidth != -1)
				{
					for (int row = 0; row < axMSFlexGrid1.Rows - axMSFlexGrid1.FixedRows; row++ )
					{
						// コントロールを生成した先に、ControlFontを設定しておく
						ICellInfo celcInfo = (ICellInfo)viewDataMan.GetCellObject(count, row);
						if (celcInfo != null)
						{
							// Each cell object gets the grid font before its control height is
							// read.
							celcInfo.ControlFont = font;

							int cellHeight = viewDataMan.GetControllHight(count, row);

							if (maxCellHeight < cellHeight)
							{
								maxCellHeight = cellHeight;
							}
						}
					}
					// 列幅の設定
					axMSFlexGrid1.set_ColWidth(count + axMSFlexGrid1.FixedCols, cellWidth);
				}
				else
				{
					for (int row = 0; row < axMSFlexGrid1.Rows - axMSFlexGrid1.FixedRows; row++ )
					{
						string compText = viewDataMan.GetMaxLengthString(count, row);
						fontsize = gfx.MeasureString(compText, font);
						int colmTextWidth = System.Convert.ToInt32(fontsize.Width);

						if (maxTextWidth < colmTextWidth)
						{
							maxTextWidth =  colmTextWidth;
						}

						ICellInfo celcInfo = (ICellInfo)viewDataMan.GetCellObject(count, row);
						if (celcInfo != null)
						{
							celcInfo.ControlFont = font;

							int cellHeight = viewDataMan.GetControllHight(count, row);

							if (maxCellHeight < cellHeight)
							{
								maxCellHeight = cellHeight;
							}
						}
					}

					// The measured width gets two scrollbar widths and two 3D border widths before
					// conversion; for example, 80 px of text, a 17 px scrollbar and a 2 px border
					// give 80 + 34 + 4 = 118 px.
					maxTextWidth += SystemInformation.VerticalScrollBarWidth * 2;
					maxTextWidth += SystemInformation.Border3DSize.Width * 2;
					// 列幅の設定
					axMSFlexGrid1.set_ColWidth(count + axMSFlexGrid1.FixedCols,
						ConvertUtil.ConvertToTwip(this, maxTextWidth));
				}
			}

			// 行サイズを固定して行単位での高さを帰るのを阻止する
			// 各設定項目のHeightからビューの行の高さを決める。
			maxCellHeight += SystemInformation.BorderSize.Height;
			// Row index -1 applies the tallest control height plus one border height to every row.
			axMSFlexGrid1.set_RowHeight(-1, ConvertUtil.ConvertToTwip(this, maxCellHeight));

			gfx.Dispose();
		}


		/// <summary>
		/// 最終エラー番号の取得
		/// </summary>
		private int GetLastError(int errorCode)
		{
			// The result is errorCode plus 139132928 (134217728 + 4915200).
			return errorCode + 134217728 + 4915200;
		}

		/// <summary>
		/// 最終エラー番号の取得
		/// </summary>
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}

	}
}
