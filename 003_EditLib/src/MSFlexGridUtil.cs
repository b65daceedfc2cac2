/*
 * Provides static helpers for an MSFlexGrid: converting between twips and pixels, sizing columns
 * and rows, copying and selecting, and turning clipboard text into paste data.
 * CreatePasteDataFromClipboard reads the selection and then passes the clipboard text through
 * three steps. SetPasteData splits it into an array indexed by column first, CreatePasteData tiles
 * it over the selection, and CheckPasteRange checks that it fits inside the grid. A failing step
 * records a code in the static lastError, which the whole class shares and which is read through
 * LastError.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using System.Runtime.InteropServices;
using AxMSFlexGridLib;
using MEXE02CommonLib;

namespace EditLib
{
	/// <summary>
	/// MSFlexGrid 用サポートクラスです。
	/// </summary>
	public class MSFlexGridUtil : ILastError
	{
		#region MSFlexGridUtil メンバ
		/// <summary>エラーコード。</summary>
		private static int lastError = 0;
		#endregion

		#region MSFlexGridUtil インターフェース
		/// <summary>直前のメソッドでエラーが発生した場合のエラーコードの取得。</summary>
		public int LastError
		{
			// Returns the static code, so it reflects the last failing call made through any of
			// these static methods.
			get { return lastError; }
		}
		#endregion

		#region MSFlexGridUtil コンストラクタ

		/// <summary>
		/// The private constructor keeps callers on the static members.
		/// </summary>
		private MSFlexGridUtil() { }
		#endregion

		#region MSFlexGridUtil メソッド

        /// <summary>
        /// ツイップ単位のサイズをピクセル単位のサイズに変換します。
        /// </summary>
        /// <param name="control">ツイップ単位のサイズを変換したいコントロール。</param>
        /// <param name="twips">ツイップ単位のサイズ。</param>
        /// <returns>ピクセル単位のサイズ。</returns>
        public static int ConvertToPixel(Control control, int twips)
        {
            return ConvertUtil.ConvertToPixel(control, twips);
        }

        /// <summary>
        /// ピクセル単位をツイップ単位の座標に変換します。
        /// </summary>
        /// <param name="control">ピクセル単位のサイズを変換したいコントロール。</param>
        /// <param name="pixel">ピクセル単位のサイズ。</param>
        /// <returns>ツイップ単位の座標。</returns>
        public static int ConvertToTwip(Control control, int pixel)
        {
            return ConvertUtil.ConvertToTwip(control, pixel);
        }

        /// <summary>
        /// カラム幅を計算します。
        /// </summary>
        /// <param name="maxLengthString">最大範囲を示す文字列。</param>
        /// <param name="label">計算に使用するラベル。</param>
        /// <returns>引数の文字列を表示するのに必要な幅を持った値。</returns>
        public static int CalcColumnWidth(Label label, string maxLengthString)
        {
            // The text width comes back in twips, so the pixel margin is converted to twips before
            // it is added.
            int retVal = ConvertUtil.CalcColumnWidth(label, maxLengthString);
            //	横スクロールバー矢印と枠の幅を足して、
            //	Twip 単位へ変換してから、計算値と足して返します。
            int nAddMargin = SystemInformation.HorizontalScrollBarArrowWidth 
                + (SystemInformation.Border3DSize.Width * 2);
            nAddMargin = ConvertUtil.ConvertToTwip(label, nAddMargin);

            return retVal + nAddMargin;
        }

        /// <summary>
        /// 行行幅を計算します。
        /// </summary>
        /// <returns>行行幅。</returns>
        public static int CalcRowHeight()
        {
            // A temporary TextBox supplies the default single-line height. It is disposed after
            // measuring.
            TextBox label = new TextBox();

            int returnVal = label.Height;
            // Two border heights are added for the top and bottom frame.
            returnVal += SystemInformation.BorderSize.Height * 2;

            returnVal = ConvertToTwip(label, returnVal);

            label.Dispose();
            return returnVal;
        }

        /// <summary>
        /// 行見出し部に表示できる内容の最大幅を求めます。
        /// </summary>
        /// <param name="axMSFlexGrid">MSFlexGrid コントロール。</param>
        /// <param name="label">計算に使用するラベル。</param>
        /// <returns>行見出し部に表示できる内容の最大幅。</returns>
        public static int CalcRowHeadersMaxWidth(AxMSFlexGrid axMSFlexGrid, Label label)
        {
            int maxWidth = 0;
            // Every row, fixed rows included, is measured by its text in column 0, and the widest
            // result wins. A grid with no rows gives 0.
            for (int i = 0; i < axMSFlexGrid.Rows; i++)
            {
                string rowHead = axMSFlexGrid.get_TextMatrix(i, 0);
                int width = CalcColumnWidth(label, rowHead);
                if (maxWidth < width)
                {
                    maxWidth = width;
                }
            }
            return maxWidth;
        }

        /// <summary>
        /// コントロールの表示範囲をクリップボードにコピーします。
        /// </summary>
        /// <param name="axMSFlexGrid">MSFlexGrid コントロール。</param>
        public static void CopyToClipboard(AxMSFlexGrid axMSFlexGrid)
        {
            // Clip holds the text of the grid's current selection. Its line endings are converted
            // before it is placed on the clipboard.
            Clipboard.SetDataObject(ConvertUtil.ConvertLineFeedCode(axMSFlexGrid.Clip));
        }

        /// <summary>
        /// AxMSFlexGridの選択範囲を全選択状態に変更します。
        /// </summary>
        /// <param name="axMSFlexGrid">MSFlexGrid コントロール。</param>
        public static void SelectAll(AxMSFlexGrid axMSFlexGrid)
        {
            // The anchor is the first non-fixed cell and the selection end is the last row and
            // column, so all scrollable cells are selected.
            axMSFlexGrid.Col = axMSFlexGrid.FixedCols;
            axMSFlexGrid.Row = axMSFlexGrid.FixedRows;
            axMSFlexGrid.ColSel = axMSFlexGrid.Cols - 1;
            axMSFlexGrid.RowSel = axMSFlexGrid.Rows - 1;
        }

        #region クリップボード解析

        /// <summary>
        /// クリップボードに格納された貼り付けデータから解析し、
        /// 実データとして反映可能なデータを取得する。
        /// </summary>
        /// <param name="axMSFlexGrid">MSFlexGrid コントロール。</param>
        /// <param name="pasteDataList">貼り付け可能なデータ配列。</param>
        /// <returns>正常に処理が終了した場合は、 true 。そうでない場合は、 false。</returns>
        public static bool CreatePasteDataFromClipboard(AxMSFlexGrid axMSFlexGrid, ref string[][] pasteDataList)
        {
            bool ret = false;

            // Col and Row mark the anchor, and ColSel and RowSel mark the other corner. Either may
            // be smaller, so the pairs are swapped. A drag from column 5 back to column 3 gives
            // col 3, colSel 5 and a width of 3.
            int col = axMSFlexGrid.Col;
            int row = axMSFlexGrid.Row;
            int colSel = axMSFlexGrid.ColSel;
            int rowSel = axMSFlexGrid.RowSel;
            if (col > colSel)
            {
                col = axMSFlexGrid.ColSel;
                colSel = axMSFlexGrid.Col;
            }
            if (row > rowSel)
            {
                row = axMSFlexGrid.RowSel;
                rowSel = axMSFlexGrid.Row;
            }
            // The rectangle holds column and row indices, not pixels: X is the left column and Y
            // is the top row.
            Rectangle clipRect= new Rectangle(col, row, colSel - col + 1, rowSel - row + 1);

            IDataObject iData;
            try
            {
                // Each clipboard failure type maps to its own code: clipboard busy or unavailable,
                // wrong thread state, or anything else.
                iData = Clipboard.GetDataObject();
            }
            catch (System.Runtime.InteropServices.ExternalException)
            {
                SetLastError((int)(MSFException.CLP_ERROR_OPERR));
                return false;
            }
            catch (System.Threading.ThreadStateException)
            {
                SetLastError((int)(MSFException.CLP_ERROR_INTERRUPT));
                return false;
            }
            catch (System.Exception)
            {
                SetLastError((int)(MSFException.CLP_ERROR_OTHER));
                return false;
            }

            // If the clipboard holds no text, the method returns false without setting an error
            // code.
            Object obj = iData.GetData(DataFormats.Text);
            if (obj != null)
            {
                string rowData = obj.ToString();
                string[][] pasteDatas = null;
                // The three steps run in order, and each runs only if the one before it succeeded.
                ret = SetPasteData(rowData, ref pasteDatas);
                if (ret == true)
                {
                    ret = CreatePasteData(clipRect, pasteDatas, ref pasteDataList);
                    if (ret == true)
                    {
                        ret = CheckPasteRange(axMSFlexGrid, pasteDataList);
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// クリップボードの内容をクリアします。
        /// </summary>
        /// <returns>処理結果。true が成功 false が失敗。</returns>
        public static bool ClearClipboard()
        {
            bool returnValue = false;

            //クリップボードを空にする
            if (OpenClipboard(0) == true)
            {
                // The clipboard is closed right after it is emptied so that other programs can
                // open it again.
                EmptyClipboard();
                CloseClipboard();
                returnValue = true;
            }
            return returnValue;
        }

        /// <summary>
        /// クリップボードから取り出したデータから、
        /// 配列を作成します。
        /// </summary>
        /// <param name="textData">クリップボードから取り出したデータ。</param>
        /// <param name="dataList">作成した配列。</param>
        /// <returns>作成できた時は true エラーの場合は false。</returns>
        private static bool SetPasteData(string textData, ref string[][] dataList)
        {
            int maxCols;
            int maxRows;
            string[] lineDatas = null;
            string[] cellDatas = null;
            ConvertUtil.SplitLineData(textData, ref lineDatas);
            // An empty input leaves cellDatas null, so it is rejected before cellDatas.Length is read.
            if (lineDatas.Length != 0)
            {
                ConvertUtil.SplitSeparateData(lineDatas[0], ref cellDatas);
            }
            else
            {
                SetLastError((int)(ErrorType.FUNC_ERROR_NONCORRESPOND));
                return false;
            }
            // The first line sets the column count. The result is indexed by column, then row, so
            // two lines of three fields give dataList[3][2].
            maxCols = cellDatas.Length;
            maxRows = lineDatas.Length;
            dataList = new string[maxCols][];
            for (int i = 0; i < maxCols; i++)
            {
                dataList[i] = new string[maxRows];
            }
            for (int j = 0; j < maxRows; j++)
            {
                ConvertUtil.SplitSeparateData(lineDatas[j], ref cellDatas);
                // A line with a different field count rejects the whole paste, although columns
                // already filled from earlier lines remain in dataList.
                if (cellDatas.Length == maxCols)
                {
                    for (int i = 0; i < maxCols; i++)
                    {
                        dataList[i][j] = cellDatas[i];
                    }
                }
                else
                {
                    SetLastError((int)(ErrorType.FUNC_ERROR_NONCORRESPOND));
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 表示領域の状況から貼り付け可能な配列を作成します。
        /// </summary>
        /// <param name="pasteRect">貼り付ける表示領域位置</param>
        /// <param name="baseData">元になるデータ</param>
        /// <param name="pasteData">貼り付け可能なデータ</param>
        /// <returns>作成できた時は true エラーの場合は false。</returns>
        private static bool CreatePasteData(Rectangle pasteRect, string[][] baseData, ref string[][] pasteData)
        {
            bool ret = false;
            int i, j;
            int baseCol = baseData.Length;
            int baseRow = baseData[0].Length;
            int rectCol = pasteRect.Width;
            int rectRow = pasteRect.Height;
            // A single-column or single-row selection is widened to the size of the data, so the
            // paste extends from the anchor.
            if (rectCol == 1) rectCol = baseCol; //1列しかなければ単純貼り付け
            if (rectRow == 1) rectRow = baseRow; //1行しかなければ単純貼り付け
            //Gridの貼り付け枠内が、貼り付けデータよりも
            //小さい場合かGridの選択範囲が貼り付けデータのm倍でない場合は、エラー
            if (rectCol >= baseCol && rectRow >= baseRow && rectCol % baseCol == 0 && rectRow % baseRow == 0)
            {
                pasteData = new string[rectCol][];
                // The outer loop variable row steps across columns in blocks of baseCol, and the
                // inner variable col steps down rows in blocks of baseRow. baseData[i][j] is
                // copied into each tile.
                for (int row = 0; row < rectCol; row += baseCol)
                {
                    for (i = 0; i < baseCol; i++)
                    {
                        pasteData[i + row] = new string[rectRow];
                        for (int col = 0; col < rectRow; col += baseRow)
                        {
                            for (j = 0; j < baseRow; j++)
                            {
                                pasteData[i + row][j + col] = baseData[i][j];
                            }
                        }
                    }
                }
                ret = true;
            }
            if (ret == false)
            {
                SetLastError((int)(ErrorType.FUNC_ERROR_NONCORRESPOND));
            }
            return ret;
        }

        /// <summary>
        /// 表示領域を超えないかチェックします。
        /// </summary>
        /// <param name="axMSFlexGrid">MSFlexGrid コントロール。</param>
        /// <param name="pasteDataList">貼り付けるデータ。</param>
        /// <returns>
        /// 表示領域を超えてしまう場合は false
        /// 表示領域を超えず貼り付け可能な場合は true。
        /// </returns>
        public static bool CheckPasteRange(AxMSFlexGrid axMSFlexGrid, string[][] pasteDataList)
        {
            bool ret = true;
            // Recomputes the top-left cell from the grid selection, the same corner that
            // CreatePasteDataFromClipboard uses.
            int col = axMSFlexGrid.Col;
            int row = axMSFlexGrid.Row;
            if (col > axMSFlexGrid.ColSel) col = axMSFlexGrid.ColSel;
            if (row > axMSFlexGrid.RowSel) row = axMSFlexGrid.RowSel;
            // The last pasted column index is col plus the column count minus 1, and it must not
            // exceed Cols - 1. With 10 columns, starting at column 8 with 3 columns reaches index
            // 10 and fails.
            if (pasteDataList.Length + col - 1 > axMSFlexGrid.Cols - 1) ret = false;
            // The same test applies to rows, using the length of the first column array, because
            // every column array was created with the same row count.
            if (pasteDataList[0].Length + row - 1 > axMSFlexGrid.Rows - 1) ret = false;

            if (ret == false)
            {
                SetLastError((int)(ErrorType.FUNC_ERROR_NONCORRESPOND));
            }
            return ret;
        }

        #endregion

		#region クリップボードリソース開放

		/// <summary>
		/// クリップボードを空にすることを指定します。
		/// </summary>
		/// <param name="hWndNewOwner">CloseClipboardは、指定された他のウィンドウをオープンします。</param>
		/// <returns> 成功した場合は、 true。それ以外の場合は、 false。</returns>
		[DllImport("user32.dll")]
		static extern bool OpenClipboard(int hWndNewOwner);

		/// <summary>
		/// クリップボードを空にしていることを示します。
		/// </summary>
		/// <returns> 成功した場合は、 true。それ以外の場合は、 false。</returns>
		[DllImport("user32.dll")]
		static extern bool EmptyClipboard();

		/// <summary>
		/// クリップボードをクローズされていることを示しています。
		/// </summary>
		/// <returns> 成功した場合は、 true。それ以外の場合は、 false。</returns>
		[DllImport("user32.dll")]
		static extern bool CloseClipboard();
		#endregion

		#region エラー処理

		/// <summary>
		/// エラーコードを生成します。
		/// </summary>
		/// <param name="errorCode">発生したエラーのエラーコード。</param>
		/// <returns>生成したエラーコード。</returns>
		private static int GetLastError(int errorCode)
		{
			// Codes from these helpers carry the miscellaneous function position.
			int pos = (int)ModulePos.POS_EDITLIB + (int)FunctionPos.POS_MISC;
			return (errorCode + ((int)SeverityPos.Error) + pos);
		}

		/// <summary>
		/// エラーコードを設定します。
		/// </summary>
		/// <param name="errorCode">発生したエラーのエラーコード。</param>
		private static void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
		#endregion
		#endregion
	}
}
