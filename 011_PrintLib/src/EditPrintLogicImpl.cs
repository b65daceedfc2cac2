/*
 * Prepares and draws a grid-style print of an edit view that is looked up in the document.
 * MakePrintDataEx fetches the view manager named by the print item's ViewManagerName and copies
 * its cell data and fixed row and column flags into the PrintItem. It then measures the text to
 * set the title size, one shared row height and a width for each column. DrawPrintData later draws
 * one page's cell range at grid coordinates the caller supplies, and can repeat row 0 and column 0
 * as headings. Failures are reported through LastError, not through exceptions.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using MEXE02CommonLib;

namespace PrintLib
{
	public class EditPrintLogicImpl : IPrintLogic
	{
		/// <summary>
		/// 行の高さマージン
		/// </summary>
		const int TextHeightMargin = 2;
		/// <summary>
		/// 列の幅マージン
		/// </summary>
		const int TextWidthMargin = 6;

		/// <summary>
		/// Document in which view managers are looked up by name; set once in the constructor.
		/// </summary>
		private IDocument doc;

		public EditPrintLogicImpl( IDocument doc )
		{
			this.doc = doc;
		}

		#region IPrintLogic メンバ

		public bool MakePrintDataEx( PrintItem printItem, ColorMode colorMode, Graphics g, DrawingManager drawingManager, bool selected )
		{
			// Cleared on entry, so a successful call leaves LastError at 0 even after an earlier
			// failure.
			this.LastError = 0;

			object editManager = this.doc.GetProperty( printItem.ViewManagerName );
			// The `is` test already rejects null, and any other object type also fails with local
			// code 393, leaving printItem unchanged.
			if( editManager == null || !( editManager is IEditViewManager ) )
			{
				this.SetLastError( 393 );
				return false;
			}

			IEditViewManager viewManager = ( IEditViewManager )editManager;
			// A fixed column or row count above zero marks column 0 or row 0 as a heading that
			// DrawPrintData can repeat.
			printItem.IsFixedCols = ( viewManager.GetFixedCols() > 0 );
			printItem.IsFixedRows = ( viewManager.GetFixedRows() > 0 );
			printItem.ViewData = viewManager.GetAllCellDatas( colorMode, selected );

			// Must run after ViewData is set, because the measurement reads every cell of it.
			this.CalculatePrintRange( printItem, g, drawingManager );

			return true;
		}

		/// <summary>
		/// Measures every cell of the MaxRows by MaxColumns area of ViewData, which is indexed
		/// [row, column], with the data font. Each column width is its widest text plus
		/// TextWidthMargin, rounded up; for example, widths 40.3 and 55.1 give ceil(55.1 + 6) = 62.
		/// At least one row and one column are needed, because Max throws on an empty list.
		/// </summary>
		private bool CalculatePrintRange( PrintItem printItem, Graphics g, DrawingManager drawingManager )
		{
			Font font = drawingManager.GetFont( "PrintDataFont" );
			// 印刷されるデータのタイトルに使用するフォントを又は表示されてるデータ（列番号、行番号）とか..
			Font titleFont = drawingManager.GetFont( "PrintTitleFont" );

			// 印刷されるデータのタイトルの幅と高さのサイズを計算する
			// 表示メソッドを使用（WinForms、資料）
			SizeF titleMeasure = g.MeasureString(printItem.Name, titleFont);
			// The title size comes from the print item's name measured in the title font, rounded
			// up to whole units.
			printItem.TitleRowHeight = ( int )Math.Ceiling( ( double )titleMeasure.Height );
			printItem.TitleColumnWidth = ( int )Math.Ceiling( ( double )titleMeasure.Width );

			int maxRows = printItem.MaxRows;
			int maxColumns = printItem.MaxColumns;
			List<int> maxList = new List<int>( maxColumns );
			List<Single> heightList = new List<Single>( printItem.ViewData.Length );
			// カラム幅分繰り返し
			for( int i = 0; i < maxColumns; i++ )
			{
				List<Single> widthList = new List<Single>( maxRows );
				// 1カラムの巡回
				for( int j = 0; j < maxRows; j++ )
				{
					// データを含むサイズを計算します
					// 表示メソッドを使用（WinForms、資料）
					SizeF dataMesure = g.MeasureString( printItem.ViewData[j, i].Value, font );
					widthList.Add( dataMesure.Width );
					heightList.Add( dataMesure.Height );
				}
				maxList.Add( ( int )Math.Ceiling( ( double )( widthList.Max() + TextWidthMargin ) ) );
			}
			// 行高さを計算します
			printItem.RowHeight = ( int )Math.Ceiling( ( double )( heightList.Max() + TextHeightMargin ) );
			// 各列の幅を設定します
			printItem.columnWidth = maxList;

			return true;
		}

		/// <summary>
		/// Draws the cells in printPageItem.range, inclusive at both ends, each centred and
		/// unwrapped, filled with its back color and outlined in black. pointXList needs cols + 1
		/// entries and pointYList needs rows + 1, because each cell's size is the gap between
		/// neighbouring entries.
		/// </summary>
		public bool DrawPrintData( PrintPageItem printPageItem, Graphics g, bool isRowColTitle, DrawingManager drawingManager, List<int> pointXList, List<int> pointYList )
		{
			this.LastError = 0;

			int startCol = printPageItem.range.LeftColumns;
			// The range is inclusive: LeftColumns 2 and RightColumns 5 give 4 columns.
			int cols = printPageItem.range.RightColumns - startCol + 1;
			int startRow = printPageItem.range.TopRows;
			int rows = printPageItem.range.BottomRows - startRow + 1;
			PrintItem printItem = printPageItem.printItem;

			StringFormat sf = new StringFormat();
			sf.FormatFlags = StringFormatFlags.NoWrap;
			sf.LineAlignment = StringAlignment.Center;
			sf.Alignment = StringAlignment.Center;

			#region 印刷データのタイトル行を描く
			// The heading row repeats ViewData row 0 one RowHeight above the page, and only when
			// the page does not itself start at row 0.
			if( isRowColTitle && printItem.IsFixedRows && startRow != 0 )
			{
				for( int i = 0; i < cols; i++ )
				{
					// 高さ：印刷データのタイトルに設定されている高さを使用
					// 幅：印刷データのタイトルの座標の差分を使用
					Rectangle readRect = new Rectangle( pointXList[i], pointYList[0] - printItem.RowHeight,
						( pointXList[i + 1] - pointXList[i] ), printItem.RowHeight );
					g.FillRectangle( new SolidBrush( printItem.ViewData[0, i + startCol].BackColor ), readRect );
					g.DrawString( printItem.ViewData[0, i + startCol].Value,
						drawingManager.GetFont( "PrintDataFont" ),
						new SolidBrush( printItem.ViewData[0, i + startCol].ForeColor ),
						readRect, sf );
					// ページヘッダーのそれの行のギャップも印刷します
					g.DrawRectangle( new Pen( Color.Black, 1.0f ), readRect );
				}
			}
			#endregion
			#region 印刷データのタイトル列を描く
			if (isRowColTitle && printItem.IsFixedCols && startCol != 0)
			{
				#region 印刷物
				// When DeterranceDrawFixColum is set, the heading column and the corner block
				// below are both skipped.
				if( !printPageItem.range.DeterranceDrawFixColum )
				{ // 固定行と印刷テーブルと同時に描かれているとき

					for (int j = 0; j < rows; j++)
					{
						// 幅:印刷タイトルで設定されている幅を利用
						// 高さ：印刷座標の差分
						Rectangle readRect = new Rectangle(
							pointXList[0] - printItem.columnWidth[0],
							pointYList[j],
							printItem.columnWidth[0],
							(pointYList[j + 1] - pointYList[j]));
						// The heading column repeats ViewData column 0 for each page row,
						// columnWidth[0] wide, to the left of pointXList[0].
						g.FillRectangle(new SolidBrush(printItem.ViewData[j + startRow, 0].BackColor), readRect);
						g.DrawString(printItem.ViewData[j + startRow, 0].Value,
							drawingManager.GetFont("PrintDataFont"),
							new SolidBrush(printItem.ViewData[j + startRow, 0].ForeColor),
							readRect, sf);
						// ページヘッダーのそれの行のギャップも印刷します
						g.DrawRectangle(new Pen(Color.Black, 1.0f), readRect);
					}
				}
				#endregion
			}
			#endregion
			#region 印刷データのタイトル行列を描く
			if (isRowColTitle && printItem.IsFixedCols && startCol != 0 && printItem.IsFixedRows && startRow != 0)
			{
				if( !printPageItem.range.DeterranceDrawFixColum )
				{ // 固定行と印刷テーブルと同時に描かれているとき

					Rectangle readRect = new Rectangle(
						pointXList[0] - printItem.columnWidth[0],
						pointYList[0] - printItem.RowHeight,
						printItem.columnWidth[0],
						printItem.RowHeight);
					// The corner where the heading row and heading column meet gets only an
					// outline, with no fill or text.
					g.DrawRectangle(new Pen(Color.Black, 1.0f), readRect);
				}
			}
			#endregion

			#region 印刷データを描く
			for (int j = 0; j < rows; j++)
			{
				for (int i = 0; i < cols; i++)
				{
					// 幅：印刷データに設定されている幅を使用
					// 高さ：印刷座標の差分
					Rectangle readRect = new Rectangle(
						pointXList[i],
						pointYList[j],
						( pointXList[i + 1] - pointXList[i ] ),
						( pointYList[j + 1] - pointYList[j] ) );
					// ViewData indices are offset by the page start, so page cell (0,0) is grid
					// cell (startRow, startCol).
					g.FillRectangle( new SolidBrush(printItem.ViewData[j + startRow, i + startCol].BackColor), readRect );
					g.DrawString(printItem.ViewData[j + startRow, i + startCol].Value,
						drawingManager.GetFont("PrintDataFont"),
						new SolidBrush(printItem.ViewData[j + startRow, i + startCol].ForeColor),
						readRect, sf);
					// ページヘッダーのそれの行のギャップも印刷します
					g.DrawRectangle(new Pen(Color.Black, 1.0f), readRect);
				}
			}
			#endregion

			return true;
		}

		#endregion

		#region ILastError メンバ

		public int LastError { get; private set; }

		/// <summary>
		/// Turns a local code into the LastError value by adding a fixed base; for example, 393
		/// becomes 393 + 738197504 + 262144.
		/// </summary>
		private int GetLastError( int errorCode )
		{
			return errorCode + 738197504 + 262144;
		}

		private void SetLastError( int errorCode )
		{
			this.LastError = this.GetLastError( errorCode );
		}

		#endregion
	}
}
