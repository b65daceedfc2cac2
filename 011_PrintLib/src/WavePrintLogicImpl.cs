/*
 * Print logic for a wave view. MakePrintDataEx looks up the view manager named by the PrintItem,
 * stores that manager's rendered image on the item and sizes the item to it. DrawPrintData later
 * draws the stored image below the title. The calls must run in that order, because DrawPrintData
 * uses the image and the title height that MakePrintDataEx set.
 */
using System;
using System.Drawing;
using MEXE02CommonLib;

namespace PrintLib
{
	public class WavePrintLogicImpl : IPrintLogic
	{
		public WavePrintLogicImpl(IDocument doc)
		{
			this.doc = doc;
		}

		public bool MakePrintDataEx(PrintItem printItem, ColorMode colorMode, Graphics g, DrawingManager drawingManager, bool selected)
		{
			this.lastError = 0; // エラーコードを初期化

			object resultObj = this.doc.GetProperty(printItem.ViewManagerName); // ビュー管理を取得
			if (resultObj == null)
			{
				this.SetLastError(393);
				return false;
			}
			// A missing entry and an entry of another type both fail with 393, before the item is
			// changed.
			if (!(resultObj is IWaveViewManager))
			{
				this.SetLastError(393);
				return false;
			}

			IWaveViewManager waveViewMan = (IWaveViewManager)resultObj;

			printItem.image = waveViewMan.GetImage(colorMode);

			// Sets up a single cell, matching the one row height and one column width that
			// CalculatePrintRange sets.
			printItem.ViewData = new EditViewItemList[1, 1];

			// 表範囲を計算する
			if (!this.CalculatePrintRange(printItem, g, drawingManager)) // 失敗したら抜ける
			{
				return false;
			}

			return true;
		}

		private bool CalculatePrintRange(PrintItem printItem, Graphics g, DrawingManager drawingManager)
		{
			Font font = drawingManager.GetFont("PrintTitleFont"); // タイトル描画フォント
			SizeF strSize = g.MeasureString(printItem.Name, font); // 文字列幅
			// Sizes are rounded up, so a measured title of 120.3 × 15.2 gives a width of 121 and a
			// height of 16.
			printItem.TitleRowHeight = (int)Math.Ceiling(strSize.Height); // 出力段のY方向サイズを計算
			printItem.TitleColumnWidth = (int)Math.Ceiling(strSize.Width); // 出力段のX方向サイズを計算
			
			// The row height and the single column width are the image's pixel size; this method
			// always returns true.
			printItem.RowHeight = printItem.image.Size.Height;

			printItem.columnWidth = new System.Collections.Generic.List<int>() { printItem.image.Size.Width };
			
			return true;
		}

		public bool DrawPrintData(PrintPageItem printPageItem, Graphics g, bool isRowColTitle, DrawingManager drawingManager, System.Collections.Generic.List<int> pointXList, System.Collections.Generic.List<int> pointYList)
		{
			Point pos = printPageItem.startPosition;
			// Point is a struct, so this shifts only a local copy; with a start of (50,100), a
			// title height of 16 and a blank height of 8, the image lands at (50,124).
			pos.Offset(0, printPageItem.printItem.TitleRowHeight + printPageItem.printItem.BlankRowHeight);

			object resultObj = this.doc.GetProperty(printPageItem.printItem.ViewManagerName); // ビュー管理を取得
			if (resultObj == null)
			{
				this.SetLastError(393);
				return false;
			}
			// Looks the view manager up again with the same checks and error code as
			// MakePrintDataEx.
			if (!(resultObj is IWaveViewManager))
			{
				this.SetLastError(393);
				return false;
			}

			IWaveViewManager waveViewMan = (IWaveViewManager)resultObj;

			//DrawImage(Image, Point) : 指定した位置に、 Image を定義済みの元のサイズで描画する。
			g.DrawImage(printPageItem.printItem.image, pos);

			return true;
		}

		private int GetLastError(int errorCode)
		{
			return (errorCode + (int)LibraryCode.PRINTLIB_DLL + (int)ClassCode.WAVEPRINTLOGICIMPL);
		}

		private void SetLastError(int errorCode)
		{
			this.lastError = this.GetLastError(errorCode);
		}

		public int LastError { get { return this.lastError; } }


		/// <summary>
		/// ロジックに必要なドキュメントの参照を保持する
		/// </summary>
		private IDocument doc;
		private int lastError;
	}
}
