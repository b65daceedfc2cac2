/*
 * Splits registered print items into page-sized ranges and draws them through a System.Drawing
 * PrintDocument, with header and footer text filled in from format templates. Callers register the
 * four dialogs and one IPrintLogic per item type through AddLogic, add items, read a dialog
 * property (which lazily builds the PrintDocument, its margins and PrintableArea), then call
 * CreatePrintData before preview or Print. CreatePrintData has each item's logic prepare its data,
 * and GetPrintRange cuts rows and columns into ranges stored in printItemTable, carrying leftover
 * height so a short item can continue on the previous sheet. PrintDocument_PrintPage then walks
 * printItemTable by NowPrintPage, drawing the item title, the cells through the logic, and the
 * header and footer. Failures are mostly reported as a false or null result with the code in
 * LastError.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Linq;
using System.Drawing;
using System.Drawing.Printing;
using MEXE02CommonLib;

namespace PrintLib
{
    /// <summary>
    /// 印刷マネージャ
    /// </summary>
    public class PrintManager:IMemoryRelease
    {
        /// <summary>
        /// Rebuilt by CreatePrintDataAll from the items whose logic prepared data successfully, in
        /// print order; GetPrintRange looks up the following item in it.
        /// </summary>
        List<PrintItem> printSheetItemTable = null;										//印刷アイテムリスト
        /// <summary>
        /// Keyed by PrintItem.Type; AddLogic rejects a second logic for the same key.
        /// </summary>
        Dictionary<string, IPrintLogic> printLgcTable = new Dictionary<string,IPrintLogic>();	        //印刷ロジックリスト
        /// <summary>
        /// Header and footer templates; AddFormat uses Dictionary.Add, so adding an existing type
        /// throws.
        /// </summary>
        Dictionary<string,string> formatTable = new Dictionary<string, string>();                      //マージンの書式リスト
        /// <summary>
        /// One entry per drawn range; entries flagged IsRemPrint are drawn on the same physical
        /// sheet as the entry before them.
        /// </summary>
        List<PrintPageItem> printItemTable = new List<PrintPageItem>();                                 //印刷するページレイアウト

        ArrayList finalPrintColumnWidts = new ArrayList();												//印刷する各列の列幅リスト

        DrawingManager drawingManager = null;															//描画マネージャ

        /// <summary>
        /// Physical sheet number: reset to 1 in BeginPrint and raised only when a new sheet starts,
        /// then shown through the "page" value.
        /// </summary>
        public int PageCount { get; private set; }                                                      //印刷ページ数
        /// <summary>
        /// Number of entries that start their own sheet, computed in CreatePrintData and shown
        /// through the "allpage" value.
        /// </summary>
        public int PrintMaxPage { get; private set; }                                                   //印刷する最大ページ数

        IDocument doc = null;
        MEXE02PrintDocument printDocument = null;
        MEXE02PrintDialog printDialog = null;
        MEXE02PageSetupDialog pageSetupDialog = null;
        MEXE02PrintPreviewDialog printPreviewDialog = null;
        MEXE02HeaderFooterSetupDialog headerFooterSetupDialog = null;

        /// <summary>
        /// 印刷エリアの矩形の大きさ(座標)
        /// </summary>
        public Rectangle PrintableArea { get; set; }

        public bool IsRowColTitle { get; set; }															//行と列のタイトル印刷オプション

        public Margins MarginsDisplay { get; set; }

        /// <summary>
        /// Stays null until InitializePrintDocument runs, so SetPageSetting and CreatePrintDataAll
        /// need a dialog property to have been read first.
        /// </summary>
        public MarginManager marginManager { get; private set; }

        string printTime = null;																		//現在の時刻
        string printDay = null;																			//本日の日付
        /// <summary>
        /// Index into printItemTable, not the sheet number; several entries can share one sheet.
        /// </summary>
        int NowPrintPage = 0;																			//現在の印刷ページ番号

        /// <summary>
        /// Passed to marginManager.GetStartPoint so preview and printer output can start at
        /// different origins.
        /// </summary>
        bool IsPreviewPrintMode = false;																//プレビュー印刷フラグ

        /// <summary>
        /// 印刷マネージャコンストラクタ
        /// </summary>
        /// <param name="doc">印刷文書</param>
        public PrintManager(IDocument doc)
        {
            LastError = 0;
            this.doc = doc;

            // Only the wrapper is created here; its inner PrintDocument stays null until the first
            // dialog property builds it.
            printDocument = new MEXE02PrintDocument();

            drawingManager = DrawingManager.GetInstance();
        }

        /// <summary>
        /// 印刷ロジックを登録する
        /// </summary>
        /// <param name="key">登録キー</param>
        /// <param name="o">ダイアログまたは印刷ロジック</param>
        public bool AddLogic(string key, Object o)
        {
            // Each dialog type fills a single slot and the key is ignored, so a later dialog
            // replaces an earlier one; an object matching no case is ignored and still returns
            // true.
            if (o is MEXE02PrintDialog) { printDialog = (MEXE02PrintDialog)o; }
            else if (o is MEXE02PageSetupDialog) { pageSetupDialog = (MEXE02PageSetupDialog)o; }
            else if (o is MEXE02PrintPreviewDialog) { printPreviewDialog = (MEXE02PrintPreviewDialog)o; }
            else if (o is MEXE02HeaderFooterSetupDialog) { headerFooterSetupDialog = (MEXE02HeaderFooterSetupDialog)o; }
            else if (o is IPrintLogic)
            {
                // A duplicate key keeps the existing logic, sets error 6929 and returns false.
                if (printLgcTable.ContainsKey(key))
                {
                    SetPrintManagerLastError(6929);
                    return false;
                }
                printLgcTable.Add(key, (IPrintLogic)o);
            }
            return true;
        }

        /// <summary>
        /// ロジックを正しくセットしている確認する
        /// </summary>
        public bool CheckSetLogic()
        {
            bool retResult = true;
            // Only the four dialogs are checked; whether any print logic is registered is not.
            if (printDialog == null ||
                pageSetupDialog == null ||
                printPreviewDialog == null ||
                headerFooterSetupDialog == null)
            {
                SetPrintManagerLastError(6929);
                retResult = false;
            }
            return retResult;
        }

        /// <summary>
        /// 印刷ライブラリのエラーコードをセット
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        private void SetPrintManagerLastError( int errorCode)
        {
            // Library codes are stored with a fixed offset, so code 6929 becomes 739573760 + 6929
            // = 739580689.
            LastError = 739573760 + errorCode;
        }

        /// <summary>
        /// 最後に発生したエラーコード
        /// </summary>
        public int LastError { get; private set; }

        #region 印刷関連情報

        /// <summary>
        /// 印刷ドキュメントの初期を印刷可能な矩形を得る
        /// </summary>
        private bool InitializePrintDocument()
        {
            try
            {
                // A new PrintDocument is built only when the wrapper holds none, since every
                // caller checks for null first.
                printDocument.PrintDocument = new PrintDocument();

                marginManager = new MarginManager(printDocument.PrintDocument.DefaultPageSettings);

                int hm_x = marginManager.HardMargin_X;
                int hm_y = marginManager.HardMargin_Y;
                Rectangle RPD = PageBounds(printDocument.PrintDocument.DefaultPageSettings);

                // The area starts at the left and top margins; its size is the page minus both
                // margins and twice the hard margin, e.g. width 850 with margins 100 and hard
                // margin 25 gives 850 - (50 + 200) = 600.
                PrintableArea = new Rectangle(printDocument.PrintDocument.DefaultPageSettings.Margins.Left, printDocument.PrintDocument.DefaultPageSettings.Margins.Top,
                        RPD.Width - ((hm_x * 2) + printDocument.PrintDocument.DefaultPageSettings.Margins.Left + printDocument.PrintDocument.DefaultPageSettings.Margins.Right),
                        RPD.Height - ((hm_y * 2) + printDocument.PrintDocument.DefaultPageSettings.Margins.Top + printDocument.PrintDocument.DefaultPageSettings.Margins.Bottom));

                // Header and footer sit 59 units from the edge less the hard margin, e.g. hard
                // margin 20 gives 39.
                printDocument.HeaderSettings.Space = 59 - hm_y;
                printDocument.FooterSettings.Space = 59 - hm_y;

                // Handlers are attached once per PrintDocument, because this method runs only when
                // the document is null.
                printDocument.PrintDocument.PrintPage += new PrintPageEventHandler(PrintDocument_PrintPage);
                printDocument.PrintDocument.BeginPrint += new PrintEventHandler(PrintDocument_BeginPrint);
            }
            catch
            {
                // Clearing the document makes the next dialog access try the whole setup again.
                printDocument.PrintDocument = null;
                //設定エラー
                SetPrintManagerLastError(7074);
                return false;
            }
            return true;
        }


        /// <summary>
        /// ページ設定ダイアログで設定した情報から矩形情報を再セットする
        /// </summary>
        public bool SetPageSetting()
        {
            // Same geometry as InitializePrintDocument but with marginManager.PrintMargin, which
            // carries what the page setup dialog set, instead of the default page margins.
            int hm_x = marginManager.HardMargin_X;
            int hm_y = marginManager.HardMargin_Y;
            Rectangle RPD = PageBounds(printDocument.PrintDocument.DefaultPageSettings);

            PrintableArea = new Rectangle(marginManager.PrintMargin.Left, marginManager.PrintMargin.Top,
                    RPD.Width - ((hm_x * 2) + marginManager.PrintMargin.Left + marginManager.PrintMargin.Right),
                    RPD.Height - ((hm_y * 2) + marginManager.PrintMargin.Top + marginManager.PrintMargin.Bottom));

            // The header area starts Space units from the top and the footer area at y 0; both get
            // the same width as PrintableArea.
            printDocument.HeaderSettings.SetDrawArea(new Rectangle(marginManager.PrintMargin.Left, printDocument.HeaderSettings.Space,
                    RPD.Width - ((hm_x * 2) + marginManager.PrintMargin.Left + marginManager.PrintMargin.Right),
                    RPD.Height - ((hm_y * 2) + printDocument.HeaderSettings.Space)));
            printDocument.FooterSettings.SetDrawArea(new Rectangle(marginManager.PrintMargin.Left, 0,
                    RPD.Width - ((hm_x * 2) + marginManager.PrintMargin.Left + marginManager.PrintMargin.Right),
                    RPD.Height - ((hm_y * 2) + printDocument.FooterSettings.Space)));

            return true;
        }


        /// <summary>
        /// プリントダイアログを初期化する
        /// </summary>
        private bool InitializePrintDialog()
        {
            // Short-circuit: the document is built only when missing, so an existing one and its
            // settings are reused.
            if ((printDocument.PrintDocument == null) && (!InitializePrintDocument()))
            {
                return false;
            }
            printDialog.Document = printDocument;

            return true;
        }

        /// <summary>
        /// プリントダイアログ取得
        /// </summary>
        public IPrintDialog PrintDialog
        {
            get
            {
                // Returns null when the document cannot be set up, with LastError already holding
                // 7074.
                if (!InitializePrintDialog()) { return null; }
                return printDialog;
            }
        }

        /// <summary>
        /// ページ設定ダイアログを初期化する
        /// </summary>
        private bool InitializePageSetupDialog()
        {
            if ((printDocument.PrintDocument == null) && (!InitializePrintDocument()))
            {
                return false;
            }
            pageSetupDialog.Document = printDocument;

            return true;
        }

        /// <summary>
        /// ページ設定ダイアログ取得
        /// </summary>
        public IPrintDialog PageSetupDialog
        {
            get
            {
                if (!InitializePageSetupDialog()) {
                    return null;
                }
                return pageSetupDialog;
            }
        }

        /// <summary>
        /// 印刷プレビューダイアログを初期化する
        /// </summary>
        private bool InitializePrintPreviewDialog()
        {
            if ((printDocument.PrintDocument == null) && (!InitializePrintDocument()))
            {
                return false;
            }
            printPreviewDialog.Document = printDocument;
            return true;
        }

        /// <summary>
        /// 印刷プレビューダイアログ取得
        /// </summary>
        public IPrintDialog PrintPreviewDialog
        {
            get
            {
                if (!InitializePrintPreviewDialog()) { return null; }
                return printPreviewDialog;
            }
        }

        /// <summary>
        /// ヘッダーフッター設定ダイアログ取得
        /// </summary>
        public MEXE02HeaderFooterSetupDialog HeaderFooterSetupDialog
        {
            // Unlike the other dialogs, this one is returned as registered without being given the
            // print document.
            get { return headerFooterSetupDialog; }
        }

        #endregion

        #region 印刷データの追加

        /// <summary>
        /// 印刷リストに追加
        /// </summary>
        /// <param name="pitem">印刷アイテム</param>
        public void AddPrintItem(PrintItem pitem)
        {
            // Items are held by the print document wrapper in PrintItemList; CreatePrintDataAll
            // reads them from there.
            printDocument.AddPrintItem(pitem);
        }

        /// <summary>
        /// 印刷コード管理テーブルに登録
        /// </summary>
        /// <param name="type">種別</param>
        /// <param name="format">書式</param>
        public void AddFormat(string type, string format)
        {
            formatTable.Add(type, format);
        }

        /// <summary>
        /// 書式を得る
        /// </summary>
        /// <param name="type">取得する書式キー</param>
        public string GetFormat(string type)
        {
            // Throws KeyNotFoundException for a type that was never added.
            return formatTable[type];
        }

        /// <summary>
        /// 書式リストを得る
        /// </summary>
        public Dictionary<string, string> GetFormatTable()
        {
            // Returns the live dictionary, so changes made by the caller affect later header and
            // footer drawing.
            return formatTable;
        }
        #endregion

        #region 印刷するページ構成のレイアウト

        /// <summary>
        /// 印刷用データーを作成する(プレビューと印刷実行の前に呼ぶ)
        /// </summary>
        /// <param name="mode">プレビューか？</param>
        public bool CreatePrintData(bool mode)
        {
            // Date and time are taken once here, so every page of the job shows the same values;
            // "t" is the short time pattern of the current culture.
            DateTime dtNow = DateTime.Now;
            printTime = dtNow.ToString("t");

            DateTime dt = DateTime.Today;
            printDay = dt.ToString("yyyy/MM/dd");

            string filename = doc.FileName;
            // The extension is removed for the job name, e.g. "book.xls" becomes "book".
            string ext = Path.GetExtension(filename);
            if (ext != "")
            {
                filename = filename.Replace(ext, "");
            }
            // Needs the print document to exist already, that is, a dialog property must have been
            // read.
            printDocument.PrintDocument.DocumentName = filename;

            IsPreviewPrintMode = mode;

            bool rtnResult = CreatePrintDataAll();

            // Only entries that start a new sheet count, e.g. IsRemPrint flags false, true, false
            // give 2.
            PrintMaxPage = 0;
            foreach (PrintPageItem printItem in printItemTable)
            {
                PrintMaxPage += printItem.IsRemPrint ? 0 : 1;
            }

            return rtnResult;
        }

        /// <summary>
        /// 印刷実行
        /// </summary>
        public void Print()
        {
            LastError = 0;
            // Mono's PrintPreviewControl leaves its preview controller on the document: print to the printer again.
            if (printDocument.PrintDocument.PrintController.IsPreview)
            {
                printDocument.PrintDocument.PrintController = new StandardPrintController();
            }
            printDocument.PrintDocument.Print();
        }

        /// <summary>
        /// The page as .NET's PageSettings.Bounds gives it, from the paper size and orientation
        /// (Mono's Bounds leaves the margins out).
        /// </summary>
        private static Rectangle PageBounds(PageSettings pageSettings)
        {
            // Landscape swaps the paper dimensions, e.g. 850 by 1100 becomes 1100 wide and 850
            // high.
            return pageSettings.Landscape ? new Rectangle(0, 0, pageSettings.PaperSize.Height, pageSettings.PaperSize.Width) : new Rectangle(0, 0, pageSettings.PaperSize.Width, pageSettings.PaperSize.Height);
        }

        /// <summary>
        /// 印刷するページ要素を作成する
        /// </summary>
        private bool CreatePrintDataAll()
        {
            LastError = 0;
            Graphics graphics;
            try
            {
                // The printer's measurement Graphics is passed to each logic so text is sized as
                // it will print.
                graphics = printDocument.PrintDocument.PrinterSettings.CreateMeasurementGraphics();
            }
            catch (NotImplementedException)
            {
                // Mono does not implement PrinterSettings.CreateMeasurementGraphics: measure on a 100 dpi
                // bitmap, whose pixels are the printer's 1/100 inch units.
                Bitmap measureBitmap = new Bitmap(1, 1);
                measureBitmap.SetResolution(100, 100);
                graphics = Graphics.FromImage(measureBitmap);
            }

            // A null selection means every item in list order; otherwise only the listed indexes,
            // in their given order.
            List<int> itemIndexes = printDocument.PrintItems;
            IPrintLogic iprintLogic;

            if (itemIndexes == null)
            {
                itemIndexes = new List<int>(printDocument.PrintItemList.Count);

                for (int i = 0; i < printDocument.PrintItemList.Count; i++) {
                    itemIndexes.Add(i);
                }
            }

            printSheetItemTable = new List<PrintItem>(itemIndexes.Count);

            foreach (int itemIndex in itemIndexes)
            {
                PrintItem printItem = printDocument.PrintItemList[itemIndex];

                // An item type with no logic stops with 6930; a logic that fails stops with its
                // own LastError, leaving earlier items already prepared.
                if (printLgcTable.TryGetValue(printItem.Type, out iprintLogic))
                {
                    if (!iprintLogic.MakePrintDataEx(printItem, printDocument.PrintBlackWhite, graphics, drawingManager, printDocument.IsSelectRangeCheck))
                    {
                        LastError = iprintLogic.LastError;
                        return false;
                    }
                }
                else
                {
                    SetPrintManagerLastError(6930);
                    return false;
                }

                printSheetItemTable.Add(printItem);
            }


            // The size is kept from PrintableArea but its origin is replaced by the start point
            // for the current mode, so PrintableArea changes on every call.
            Size printSize = PrintableArea.Size;
            Point startPoint = marginManager.GetStartPoint(IsPreviewPrintMode);

            PrintableArea = new Rectangle(startPoint, printSize);

            // Height left on the sheet after the previous item; null means the next item starts on
            // a fresh sheet.
            Size? RemPrintSize = null;
            printItemTable = new List<PrintPageItem>(printSheetItemTable.Count);

            foreach (PrintItem printSheetItem in printSheetItemTable)
            {
                // Offset is the height already used, e.g. page height 1000 with 400 left gives
                // 600.
                int SelectCellOfset = RemPrintSize != null ? printSize.Height - RemPrintSize.Value.Height : 0;

                // An item wider than one page always starts on a fresh sheet, whatever height was
                // left.
                if (printSheetItem.columnWidth.Sum() > printSize.Width)
                {
                    RemPrintSize = null;
                    SelectCellOfset = 0;
                }

                List<Range> printRangeList = GetPrintRange(printSheetItem, printSize, ref RemPrintSize);
                if (printRangeList == null)
                {
                    return false;
                }
                // Ranges that are not enabled get no entry; the last constructor argument is true
                // only for the first range of an item placed below a previous one.
                for (int i = 0; i < printRangeList.Count; i++)
                {
                    if (printRangeList[i].IsEnable)
                    {
                        printItemTable.Add(new PrintPageItem(printSheetItem, printRangeList[i],
                            new Point(startPoint.X, startPoint.Y + (i == 0 ? SelectCellOfset : 0)), i == 0 && SelectCellOfset != 0));
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// 印刷する範囲リスト作成
        /// </summary>
        /// <param name="printItem">印刷アイテム</param>
        /// <param name="DefaultPrintSize">1ページの印刷サイズ</param>
        /// <param name="RemPrintSize">前のアイテムの後に残った印刷サイズ</param>
        private List<Range> GetPrintRange(PrintItem printItem, Size DefaultPrintSize, ref Size? RemPrintSize)
        {
            List<Range> printRange = new List<Range>();

            // The first band uses the leftover space when there is some; later bands always use
            // the full page.
            Size Size = RemPrintSize != null ? RemPrintSize.Value : DefaultPrintSize;
            // The item title and the blank row take room only in the first band.
            int height = printItem.TitleRowHeight + printItem.BlankRowHeight;

            List<int> resultRows = new List<int>(printItem.MaxRows);
            resultRows.Add(0);

            // Rows are added until the height overflows, e.g. height 1000, title plus blank 100
            // and rows of 200: rows 0 to 3 reach 900, row 4 gives 1100 and starts a new band at
            // row 4.
            for (int row = 0; row < printItem.MaxRows; row++)
            {
                height += printItem.RowHeight;
                if (height > Size.Height)
                {
                    // A first row that cannot fit a fresh page is an error unless the item has an
                    // image; on leftover space, a break at row 0 simply moves the item to the next
                    // sheet.
                    if (row == 0 && RemPrintSize == null && printItem.image == null) { 
                        //１行の高さで印刷対象の高さを超えています。
                        SetPrintManagerLastError(7083);
                        return null;
                    }
                    resultRows.Add(row);
                    // The new band holds the breaking row, plus the title rows when the break came
                    // at row 0, plus a repeated fixed row when titles repeat.
                    height = printItem.RowHeight + ((row == 0) ? (printItem.TitleRowHeight + printItem.BlankRowHeight) : 0);
                    if (IsRowColTitle && printItem.IsFixedRows) {
                        height += printItem.RowHeight;
                    }
                    Size = DefaultPrintSize;
                }
            }
            resultRows.Add(printItem.MaxRows);

            int width = 0;
            List<int> resultcols = new List<int>(printItem.MaxColumns);
            resultcols.Add(0);
            List<bool> fagTableResultcols = new List<bool>();
            fagTableResultcols.Add(false);

            // Columns are split the same way against the page width, without a title offset.
            for (int cols = 0; cols < printItem.MaxColumns; cols++)
            {
                width += printItem.columnWidth[cols];
                if (width > Size.Width)
                {
                    if (cols == 0 && printItem.image == null) {
                        //１列の幅で印刷対象の幅を超えています。
                        SetPrintManagerLastError(7083);
                        return null;
                    }
                    resultcols.Add(cols);
                    width = printItem.columnWidth[cols];
                    // When titles repeat, the first column is printed again at the left of every
                    // later column band.
                    if (IsRowColTitle && printItem.IsFixedCols) {
                        width += printItem.columnWidth[0];
                    }
                    // Records per column band whether one column plus the repeated fixed column is
                    // already too wide; it becomes the last Range argument.
                    fagTableResultcols.Add(width > Size.Width);
                }
            }
            resultcols.Add(printItem.MaxColumns);

            // Ranges go column band by column band, each with all its row bands, e.g. 2 column
            // bands and 3 row bands give 6 ranges.
            for (int cols = 0; cols < resultcols.Count - 1; cols++)
            {
                for (int row = 0; row < resultRows.Count-1; row++)
                {
                    printRange.Add(new Range(resultcols[cols], resultRows[row], resultcols[cols+1]-1, resultRows[row+1]-1, fagTableResultcols[cols]));
                }
            }

            // Height now holds what the last band used plus a trailing blank row, which decides
            // the leftover for the next item.
            height += printItem.BlankRowHeight;
            int index = printSheetItemTable.IndexOf(printItem);
            // Index of the next item, or the item itself when it is the last one.
            index += (printSheetItemTable.Count - 1) > index ? 1 : 0;
            PrintItem nextPrint = printSheetItemTable[index];

            int footerRowHeight = 0;
            if (nextPrint.IsFixedRows)
            {
                footerRowHeight = nextPrint.RowHeight * 2;
            }

            // Nothing is carried over when the item spans several column bands or the rest cannot
            // hold the next item's title, blank row and, for fixed rows, two rows.
            if (resultcols.Count > 2 || Size.Height - height < (nextPrint.TitleRowHeight + nextPrint.BlankRowHeight + footerRowHeight)) {
                RemPrintSize = null;
            } else {
                RemPrintSize = new Size(Size.Width, (Size.Height - height));
            }

            return printRange;
        }

        #endregion


        #region 印刷ページ

        /// <summary>
        /// 印刷開始時にページ番号を初期化する
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PrintDocument_BeginPrint(object sender, PrintEventArgs e)
        {
            // Runs at the start of each preview or print run, so each run counts sheets and
            // entries from the start.
            PageCount = 1;
            NowPrintPage = 0;
        }

        /// <summary>
        /// プレビュー、印刷物を作成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PrintDocument_PrintPage(object sender, PrintPageEventArgs e)
        {
            // Mono's printer graphics places text in points but draws the rest in 1/100 inch: draw in
            // points scaled to 1/100 inch (once per page; shared pages recurse with the same Graphics).
            if (Type.GetType("Mono.Runtime") != null && !((PrintDocument)sender).PrintController.IsPreview && e.Graphics.PageUnit == GraphicsUnit.Display)
            {
                // Draw in points, scaled by 0.72 so that one unit matches 1/100 inch.
                e.Graphics.PageUnit = GraphicsUnit.Point;
                e.Graphics.ScaleTransform(0.72f, 0.72f);
            }
            //プレビュー・印刷する情報を得る
            PrintPageItem printPageItem = printItemTable[NowPrintPage];
            //印刷するアイテムを得る
            PrintItem printItem = printPageItem.printItem;
            //印刷する列の部分
            int columStart = printItemTable[NowPrintPage].range.LeftColumns;    //開始位置の列
            int columEnd = printItemTable[NowPrintPage].range.RightColumns;     //終了位置の列
            int columCount = columEnd - columStart + 1;							//印刷する列数

            //印刷する行の部分
            int rowStart = printItemTable[NowPrintPage].range.TopRows;		//開始位置の行
            int rowEnd = printItemTable[NowPrintPage].range.BottomRows;	    //終了位置の行
            int rowCount = rowEnd - rowStart + 1;						    //印刷する行数

            //印刷開始・終了位置
            Point startPosition = printPageItem.startPosition;

            //印刷を行う列の矩形情報リスト作成
            List<int> columPosition = new List<int>(columCount);
            // The first column starts after the width of column 0 when titles repeat on a later
            // column band, unless the range says the fixed column is not drawn.
            columPosition.Add(startPosition.X + ((IsRowColTitle && printItem.IsFixedCols && (columStart != 0) && !printPageItem.range.DeterranceDrawFixColum) ? printItem.columnWidth[0] : 0));
            for (int i = columStart; i <= columEnd; i++)
            {
                columPosition.Add(columPosition[columPosition.Count - 1] + printItem.columnWidth[i]);
            }

            //印刷を行う行の矩形情報リスト作成
            List<int> rowPosition = new List<int>(rowCount);
            // The first row band starts below the title and blank row; later bands leave one row
            // free for the repeated fixed row.
            int startRow = rowStart == 0 ? printItem.TitleRowHeight + printItem.BlankRowHeight : 0;
            int startFixedRow = (IsRowColTitle && printItem.IsFixedRows && rowStart != 0) ? printItem.RowHeight : 0;
            rowPosition.Add(startPosition.Y + startRow + startFixedRow);
            for (int i = rowStart; i <= rowEnd; i++)
            {
                rowPosition.Add(rowPosition[rowPosition.Count - 1] + printItem.RowHeight);
            }

            //アイテムのタイトル
            if (rowStart == 0)
            {
                // The title box is at least TitleColumnWidth wide even when the printed columns
                // end sooner.
                Rectangle titleRect = new Rectangle(startPosition.X, startPosition.Y,
                    columPosition[columPosition.Count - 1] > printItem.TitleColumnWidth ? columPosition[columPosition.Count - 1] : printItem.TitleColumnWidth,
                    printItem.TitleRowHeight);

                // The item name is written only on the first column band, while the underline
                // below is drawn on every band that starts at row 0.
                if (columStart == 0)
                {
                    StringFormat stringFormat = new StringFormat();
                    stringFormat.FormatFlags = StringFormatFlags.NoWrap;
                    stringFormat.LineAlignment = StringAlignment.Near;
                    stringFormat.Alignment = StringAlignment.Near;

                    e.Graphics.DrawString(printItem.Name, drawingManager.GetFont("PrintTitleFont"),
                        new SolidBrush(Color.Black), titleRect, stringFormat);
                }
                e.Graphics.DrawLine(new Pen(Color.Black, 3),
                    startPosition.X, startPosition.Y + printItem.TitleRowHeight,
                    columPosition[columPosition.Count - 1] > printItem.TitleColumnWidth + startPosition.X ? columPosition[columPosition.Count - 1]
                                                                            : printItem.TitleColumnWidth + startPosition.X, startPosition.Y + printItem.TitleRowHeight);
            }

            IPrintLogic printLogic;
            // Without a logic for the type the cells are not drawn, but the title, header and
            // footer still are.
            if (printLgcTable.TryGetValue(printItem.Type, out printLogic))
            {
                printLogic.DrawPrintData(printPageItem, e.Graphics, IsRowColTitle, drawingManager, columPosition, rowPosition);
            }

            //ヘッダーフッターの共通部分
            Dictionary<string, string> formatTableData = GetFormatData(true);
            // Header and footer are drawn on every entry with the current values from
            // GetFormatData.
            printDocument.HeaderSettings.DrawMarginString(e.Graphics, formatTable, formatTableData);
            printDocument.FooterSettings.DrawMarginString(e.Graphics, formatTable, formatTableData);

            // The next entry is drawn at once onto the same Graphics when it continues this sheet;
            // otherwise the sheet count rises and another page is requested.
            if (printItemTable.Count - 1 > NowPrintPage)
            {
                NowPrintPage++;
                if (printItemTable[NowPrintPage].IsRemPrint)
                {
                    PrintDocument_PrintPage(sender, e);
                }
                else
                {
                    PageCount++;
                    e.HasMorePages = true;
                }
            }
            else
            {
                // The last entry ends the job.
                e.HasMorePages = false;
            }
        }

        /// <summary>
        /// 書式情報を得る
        /// </summary>
        /// <param name="type">印刷中の値を使うか</param>
        public Dictionary<string,string> GetFormatData(bool type)
        {
            // With false, fixed sample values are used: page 1 of 1 and the current date and time.
            Dictionary<string, string> formatTableData = new Dictionary<string, string>(formatTable.Count);

            if (type)
            {
                formatTableData.Add("page", PageCount.ToString());
                formatTableData.Add("allpage", PrintMaxPage.ToString());
                formatTableData.Add("date", printDay);
                formatTableData.Add("time", printTime);
                formatTableData.Add("path", doc.FilePath);
                formatTableData.Add("filename", doc.FileName);
            }
            else
            {
                formatTableData.Add("page", "1");
                formatTableData.Add("allpage", "1");
                formatTableData.Add("date", DateTime.Today.ToString("yyyy/MM/dd"));
                formatTableData.Add("time", DateTime.Now.ToString("t"));
                formatTableData.Add("path", doc.FilePath);
                formatTableData.Add("filename", doc.FileName);
            }
            return formatTableData;
        }
        #endregion

		public virtual void MemoryRelease() {
            // Releasing is handed to MemoryRelease, which receives this manager.
            new MemoryRelease().MemRelease(this);
        }
    }
}
