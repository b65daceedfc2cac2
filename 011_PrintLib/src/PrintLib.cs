/*
 * Defines the shared vocabulary of the print library: the error-code enums, the dialog and
 * print-logic interfaces, and the Range and PrintPageItem value holders. Classes across the
 * library build each error code by adding a small per-class number to LibraryCode.PRINTLIB_DLL and
 * to their own ClassCode entry. A print logic first fills a PrintItem in MakePrintDataEx.
 * DrawPrintData then receives PrintPageItem objects, each pairing that PrintItem with a cell Range
 * and a start position. In WavePrintLogicImpl, DrawPrintData depends on the values MakePrintDataEx
 * stored on the PrintItem. Range and PrintPageItem expose only getters, so their values are fixed
 * when they are constructed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using MEXE02CommonLib;
using BitmapResourceLib;

namespace PrintLib
{
	/// <summary>
	/// 各クラス独自のError of Codeのenum
	/// </summary>
	enum ClassCode
	{
		/// <summary>
		/// Each entry steps by 0x10000 and so fills only the third byte, leaving the low 16 bits
		/// for a class's own number; for example PRINTMANAGERPARSERIMPL with 290 (0x122) gives
		/// 0x2C000000 + 0x160000 + 0x122 = 0x2C160122.
		/// </summary>
		BASICPRINTDIALOGPARSERIMPL = 0x00000000,
		BASICPRINTFUNCTIONIMPL = 0x00010000,
		BASICPRINTFUNCTIONPARSERIMPL = 0x00020000,
		BASICPRINTLOGICPARSERIMPL = 0x00030000,
		EDITPRINTLOGICIMPL = 0x00040000,
		EDITPRINTLOGICPARSERIMPL = 0x00050000,
		MEXE02PAGESETUPDIALOG = 0x00060000,
		MEXE02PAGESETUPDIALOGPARSERIMPL = 0x00070000,
		MEXE02PRINTCONTROLLER = 0x00080000,
		MEXE02PRINTCONTROLLERPARSERIMPL = 0x00090000,
		MEXE02PRINTDIALOG = 0x000A0000,
		MEXE02PRINTDIALOGPARSERIMPL = 0x000B0000,
		MEXE02PRINTDOCUMENT = 0x000C0000,
		MEXE02PRINTPREVIEWDIALOG = 0x000D0000,
		MEXE02PRINTPREVIEWDIALOGPARSERIMPL = 0x000E0000,
		MEXE02PRINTSTATUSDIALOG = 0x000F0000,
		MEXE02PRINTSTATUSDIALOGPARSERIMPL = 0x00100000,
		PAGESETUPFUNCTIONIMPL = 0x00110000,
		PAGESETUPFUNCTIONPARSERIMPL = 0x00120000,
		PRINTFUNCTIONIMPL = 0x00130000,
		PRINTFUNCTIONPARSERIMPL = 0x00140000,
		PRINTMANAGER = 0x00150000,
		PRINTMANAGERPARSERIMPL = 0x00160000,
		PRINTPREVIEWFUNCTIONIMPL = 0x00170000,
		PRINTPREVIEWFUNCTIONPARSERIMPL = 0x00180000,
		SHEETUTIL = 0x00190000,
		WAVEPRINTLOGICIMPL = 0x001A0000,
		WAVEPRINTLOGICPARSERIMPL = 0x001B0000,
		CONVERTPRINTERRORCODELOGIC = 0x001C0000,
		MARGINSTRINGSETTINGS = 0x001D0000,
		MEXE02PAGESETTINGS = 0x001E0000,
		PRINTITEM = 0x001F0000,
		PRINTSHEETITEM = 0x00200000,
        /// <summary>
        /// New entries must keep the 0x10000 step and stay unique, or two classes would produce the
        /// same composed codes.
        /// </summary>
        MEXE02HEADERFOOTERSETUPDIALOG = 0x00210000,
        MEXE02HEADERFOOTERSETUPDIALOGPARSERIMPL = 0x00220000,
        HEADERFOOTERMANAGER = 0x00230000
    }

	/// <summary>
	/// PrintDLLのError of Codeのenum
	/// </summary>
	enum LibraryCode
	{
		/// <summary>
		/// This common high part is added to every composed code; it sits above every ClassCode
		/// value, which all stay below 0x01000000.
		/// </summary>
		PRINTLIB_DLL = 0x2C000000
	}

	/// <summary>
	/// ライブラリのエラーコード
	/// </summary>
	public enum PRINT_ERROR
	{
		/// <summary>
		/// 印刷管理へのダイアログの登録に失敗した
		/// </summary>
		PRINTCON_ADDDIALOGFAIL = 6928,
		/// <summary>
		/// 印刷管理への印刷ロジックの登録に失敗
		/// </summary>
		PRINTMAN_ADDLOGICFAIL,
		/// <summary>
		/// 印刷ロジックが見つからなかった
		/// </summary>
		PRINTMAN_PRINTLOGICNOTFOUND,
		/// <summary>
		/// 印刷用紙よりも印刷部分に割り当てられた領域が大きい
		/// </summary>
		PRINT_PAGEMARGINFAIL = 7024,
		/// <summary>
		/// 印刷データの作成に失敗した
		/// </summary>
		PRINT_CREATEPRINTDATAFAIL = 7072,
		/// <summary>
		/// 印刷に失敗した
		/// </summary>
		PRINT_PRINTFAIL,
		/// <summary>
		/// プリンタが見つからない
		/// </summary>
		PRINT_NOPRINTER,
		/// <summary>
		/// ダイアログ内でエラーが起きている
		/// </summary>
		PRINT_PRINTDIALOGFAIL,
		/// <summary>
		/// ページ設定ダイアログの生成に失敗した
		/// </summary>
		PRINT_PAGESETUPDIALOGFAIL,
		/// <summary>
		/// プレビューダイアログの生成に失敗した
		/// </summary>
		PRINT_PRINTPREVIEWDIALOGFAIL,
		/// <summary>
		/// 余白のセットに失敗した
		/// </summary>
		PRINT_MARGEFAIL,
		/// <summary>
		/// These members have no explicit value, so they continue from PRINT_MARGEFAIL (7078):
		/// ONSTARTPRINT is 7079 and PRINTAREA is 7083; inserting a member earlier in this run
		/// shifts every later number.
		/// </summary>
		PRINT_PRINTFAIL_ONSTARTPRINT,
		PRINT_PRINTFAIL_ONSTARTPAGE,
		PRINT_PRINTFAIL_ONENDPAGE,
		PRINT_PRINTFAIL_ONENDPRINT,
		PRINT_PRINTFAIL_PRINTAREA
	};

	/// <summary>
	/// HEADER is 0 and FOOTER follows as 1.
	/// </summary>
	public enum PaneType
	{
		HEADER = 0,
		FOOTER
	};

	/// <summary>
	/// 印刷ダイアログが実装するインターフェース
	/// </summary>
	public interface IPrintDialog : ILastError
	{
		/// <summary>
		/// 次に表示するダイアログ
		/// </summary>
		IPrintDialog NextDialog { get; }
	}

	/// <summary>
	/// 印刷ロジックが実装するインターフェース
	/// </summary>
	public interface IPrintLogic
	{
		/// <summary>
		/// 指定された編集ビュー項目の印刷データを作成する
		/// </summary>
		/// <param name="printItem">編集ビュー項目</param>
		/// <param name="colorMode">色制御</param>
		/// <param name="g">作成対象</param>
		/// <param name="drawingManager">描画アイテム管理</param>
		/// <param name="selected">選択状態</param>
		/// <returns></returns>
		bool MakePrintDataEx(PrintItem printItem, ColorMode colorMode, Graphics g, DrawingManager drawingManager, bool selected);

		/// <summary>
		/// 印刷ページ情報を元に印刷を行う
		/// </summary>
		/// <param name="printPageItem">印刷ページ情報</param>
		/// <param name="g">印刷先</param>
		/// <param name="isRowColTitle">行列タイトルの印刷フラグ</param>
		/// <param name="drawingManager">描画アイテム管理</param>
		/// <param name="pointXList">X座標リスト</param>
		/// <param name="pointYList">Y座標リスト</param>
		/// <returns></returns>
		bool DrawPrintData(PrintPageItem printPageItem, Graphics g, bool isRowColTitle, DrawingManager drawingManager, List<int> pointXList, List<int> pointYList);
		/// <summary>
		/// Holds the code of the most recent failure; WavePrintLogicImpl writes its composed code
		/// here whenever either method returns false.
		/// </summary>
		int LastError { get; }
	}

	/// <summary>
	/// 印刷ダイアログで使われるデータ群
	/// </summary>
	public struct Range
	{
		/// <summary>
		/// Bounds are inclusive column and row indexes, and the flag defaults to false; nothing is
		/// validated here, so an inverted range is accepted and shows up only through IsEnable.
		/// </summary>
		public Range(int leftColumns, int topRows, int rightColumns, int bottomRows, bool deterranceDrawFixColum = false)
		{
			this._leftColumns = leftColumns;
			this._rightColumns = rightColumns;
			this._topRows = topRows;
			this._bottomRows = bottomRows;
			this._deterranceDrawFixColum = deterranceDrawFixColum;
		}
		private int _leftColumns;
		private int _rightColumns;
		private int _topRows;
		private int _bottomRows;
        private bool _deterranceDrawFixColum;

		/// <summary>
		/// 印刷範囲の左端列
		/// </summary>
		public int LeftColumns
		{
			get { return this._leftColumns; }
		}

		/// <summary>
		/// 印刷範囲の右端列
		/// </summary>
		public int RightColumns
		{
			get { return this._rightColumns; }
		}

		/// <summary>
		/// 印刷範囲の上端行
		/// </summary>
		public int TopRows
		{
			get { return this._topRows; }
		}

		/// <summary>
		/// 印刷範囲の下端行
		/// </summary>
		public int BottomRows
		{
			get { return this._bottomRows; }
		}

		/// <summary>
		/// 印刷範囲がゼロでないか？
		/// </summary>
		public bool IsEnable
		{
			get
			{
				// Counts are right − left + 1 and bottom − top + 1, so left 3 with right 3 is one
				// column and enabled, while left 3 with right 2 gives zero and disables it; a
				// default Range with every field zero counts as 1×1 and is enabled.
				return ((this._rightColumns - this._leftColumns + 1) > 0 && (this._bottomRows - this._topRows + 1) > 0);
			}
		}

        /// <summary>
        /// 固定行、列を描画しない？
        /// </summary>
        public bool DeterranceDrawFixColum
        {
            get
            {
                return this._deterranceDrawFixColum;
            }
        }
    }

	/// <summary>
	/// Describes one printed block: which PrintItem to draw, which cell Range of it, and where on
	/// the page to start; all four values are set only by the constructor.
	/// </summary>
	public class PrintPageItem
	{
		public Range range
		{
			get;
			private set;
		}

		public PrintItem printItem
		{
			get;
			private set;
		}

		public Point startPosition
		{
			get;
			private set;
		}

	    public bool IsRemPrint { get; private set; }

	    public PrintPageItem(PrintItem PrintItem,Range Range, Point StartPosition, bool isRemPrint)
		{
			this.printItem= PrintItem;
			this.range = Range;
			this.startPosition = StartPosition;
		    this.IsRemPrint = isRemPrint;
		}
	}
}
