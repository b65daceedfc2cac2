/*
 * Extends the grid view data manager so that cells holding several data ids at once (TextCellInfo)
 * take part in paste and reset-to-default, and adds a way to find a cell by data id. Paste and
 * InitializeParts work the same way. They turn the grid selection into zero-based data coordinates
 * and collect DataItem entries, plus any related-cell items, into one list. The optional setValCon
 * controller then inspects the affected rows, and the whole list is committed with a single
 * editDataMan.SetValue call. Errors go to the inherited lastError field, and only codes raised
 * here pass through GetLastError's offset.
 */
using System;
using System.Collections;
using System.Linq;
using System.Windows.Forms;
using EditLib;
using AxMSFlexGridLib;
using MEXE02CommonLib;

namespace EditLib {
    /// <summary>
    /// GridEditViewDataManager2クラスです
    /// </summary>
    public class GridEditViewDataManager2 : GridEditViewDataManagerEx {

        /// <summary>
        /// コンストラクタです。
        /// </summary> 
        /// <param name="editDataMan">
        /// データ管理クラスのインスタンスを指定します。
        /// </param>
        public GridEditViewDataManager2(IEditDataManager editDataMan)
            :base(editDataMan) {
        }

        /// <summary>
        /// グリッドのコピーされたデータを取得してデータ管理クラスに登録するメソッドです
        /// </summary>
        /// <param name="axMsFlexGrid">
        /// コピーするデータ一覧があるグリッドのインスタンスを指定します。
        /// </param>
        /// <returns>データの登録に成功した時にtrueを返します。<br/>
        /// 失敗した時にfalseを返します。</returns>
        public override bool Paste(AxMSFlexGrid axMsFlexGrid) {
            // CreatePasteDataFromClipboard fills this array; in the loops below the outer index is
            // used as a column offset and the inner index as a row offset.
            string[][] pasteDatas = null;
            ArrayList dataItemList = new ArrayList();            

            // If the clipboard cannot be turned into cell data, nothing is collected or committed
            // and lastError receives 4257 after GetLastError's offset.
            if (!MSFlexGridUtil.CreatePasteDataFromClipboard(axMsFlexGrid, ref pasteDatas)) {
                SetLastError(4257);
                return false;
            }

            // Col/Row is the selection anchor and ColSel/RowSel its other corner; the paste starts
            // at the smaller of each, e.g. Col 5 with ColSel 3 starts at grid column 3.
            int startCol = axMsFlexGrid.Col;
            int startRow = axMsFlexGrid.Row;

            //選択範囲が後ろから選択となっている時に前からに変更する。
            if (startCol > axMsFlexGrid.ColSel) {
                startCol = axMsFlexGrid.ColSel;
            }
            if (startRow > axMsFlexGrid.RowSel) {
                startRow = axMsFlexGrid.RowSel;
            }

            // Subtracting the fixed header columns and rows gives the zero-based coordinates
            // passed to GetCellObject, e.g. grid column 3 with one fixed column becomes data
            // column 2.
            startCol -= axMsFlexGrid.FixedCols;
            startRow -= axMsFlexGrid.FixedRows;


            // Rows whose stored value is about to change; a row index is recorded at most once,
            // and only while setValCon is set.
            ArrayList setRowList = new ArrayList();

            for (int i = 0; i < pasteDatas.Length; i++) {
                string[] pasteRowDatas = pasteDatas[i];
                for (int j = 0; j < pasteRowDatas.Length; j++) {
                    // Null or disabled cells are skipped without error, so a clipboard block
                    // larger than the editable area writes only where enabled cells exist.
                    object obj = GetCellObject(startCol + i, startRow + j);

                    // クリップボードのデータを登録データリストに登録する
                    if ((obj != null) && ((CellInfo)obj).Enable) {
                        // A TextCellInfo maps one pasted string to several ids:
                        // ConvertToDocDataMulti yields one value per entry of Ids, and both arrays
                        // are read with the same index, so each id gets its own item.
                        if (obj is TextCellInfo) {
                            int[] iConverteds = ((TextCellInfo)obj).ConvertToDocDataMulti(pasteRowDatas[j]);
                            int[] gids = ((TextCellInfo)obj).Ids;
                            for (int cnt = 0; cnt < gids.Length; cnt++) {
                                DataItem item = new DataItem();
                                item.Gid = gids[cnt];
                                item.Val = iConverteds[cnt];
                                dataItemList.Add(item);

                                // 値を変更した行を記憶しておく
                                if ((setValCon != null) && !setRowList.Contains(startRow + j) && (editDataMan.GetValue(gids[cnt]) != iConverteds[cnt])) {
                                    // GetValue still returns the value stored before this paste,
                                    // because nothing is committed until the SetValue call at the
                                    // end.
                                    setRowList.Add(startRow + j);
                                }
                                // The related-cell item is derived from this id's converted value
                                // and is queued only if no item with the same id is already in the
                                // list.
                                this.RegisterRelationCellDataItem(dataItemList, (CellInfo)obj, iConverteds[cnt]);
                            }
                        }
                        else {
                            // Single-id cells produce exactly one item, keyed by the cell's Id.
                            DataItem item = new DataItem();
                            int id = ((CellInfo)obj).Id;
                            item.Gid = id;
                            int iConverted = ((CellInfo)obj).ConvertToDocData(pasteRowDatas[j]);
                            // A conversion error aborts the whole paste: collected items are
                            // dropped, the selection is not resized and SetValue is never reached.
                            if (((CellInfo)obj).LastError != 0) {
                                lastError = ((CellInfo)obj).LastError;
                                return false;
                            }
                            item.Val = iConverted;
                            dataItemList.Add(item);

                            // 値を変更した行を記憶しておく
                            if ((setValCon != null) && !setRowList.Contains(startRow + j) && (editDataMan.GetValue(id) != iConverted)) {
                                setRowList.Add(startRow + j);
                            }
                            this.RegisterRelationCellDataItem(dataItemList, (CellInfo)obj, iConverted);
                        }
                    }
                }
            }

            // The controller receives the changed rows and the full pending list while editDataMan
            // still holds the old values.
            if (setValCon != null) {
                setValCon.EnableDisableControl(setRowList, dataItemList, editDataMan);
            }

            // 選択領域をクリップボードのデータ量に合わせる
            string[] datas = pasteDatas[0];
            // The selection is resized to the pasted block. The column span comes from the number
            // of outer arrays and the row span from the first one's length, with the sign
            // following the selection direction. E.g. 3 columns with anchor Col 5 and ColSel 3
            // give colDelta -2, so ColSel becomes 3.
            int colDelta = pasteDatas.Length - 1;
            int rowDelta = datas.Length - 1;
            if (axMsFlexGrid.Col > axMsFlexGrid.ColSel) {
                colDelta *= -1;
            }
            if (axMsFlexGrid.Row > axMsFlexGrid.RowSel) {
                rowDelta *= -1;
            }
            // The selection changes before the commit, so it covers the pasted block even if
            // SetValue then fails.
            axMsFlexGrid.ColSel = axMsFlexGrid.Col + colDelta;
            axMsFlexGrid.RowSel = axMsFlexGrid.Row + rowDelta;

            // 設定値の登録
            bool bret = editDataMan.SetValue(dataItemList);
            // All items are written in one call; on failure the data manager's LastError is
            // copied, which relies on editDataMan being a DataManagerBaseImpl.
            if (!bret) {
                lastError = ((DataManagerBaseImpl)editDataMan).LastError;
            }
            return bret;
        }

        /// <summary>
        /// 選択されているセルのデータをデータパーツの初期値に書き換えるメソッドです
        /// </summary>
        /// <param name="axMsFlexGrid">
        /// 初期化処理を行うグリッドのインスタンスを指定します。
        /// </param>
        /// <returns>
        /// データの登録に成功した時にtrueを返します。<br/>
        /// 失敗した時にfalseを返します。
        /// </returns>
        public override bool InitializeParts(AxMSFlexGrid axMsFlexGrid) {
            // bret stays true when nothing is queued, so a selection already at its defaults
            // returns success without calling SetValue.
            bool bret = true;
            ArrayList dataItemList = new ArrayList();
            // clearRowList starts empty and is read only after it has been passed to
            // setValCon.EnableDisableClear.
            ArrayList clearRowList = new ArrayList();
            ArrayList ctrlRowList = new ArrayList();

            // Both corners are normalized so the loops run upward; e.g. Row 7, RowSel 4 with one
            // fixed row gives data rows 3 through 6.
            int startColumn = axMsFlexGrid.Col - axMsFlexGrid.FixedCols;
            int endColumn = axMsFlexGrid.ColSel - axMsFlexGrid.FixedCols;
            int startRow = axMsFlexGrid.Row - axMsFlexGrid.FixedRows;
            int endRow = axMsFlexGrid.RowSel - axMsFlexGrid.FixedRows;

            //選択範囲が後ろから選択となっている時に前からに変更する。
            if (startColumn > endColumn) {
                startColumn = axMsFlexGrid.ColSel - axMsFlexGrid.FixedCols;
                endColumn = axMsFlexGrid.Col - axMsFlexGrid.FixedCols;
            }
            if (startRow > endRow) {
                startRow = axMsFlexGrid.RowSel - axMsFlexGrid.FixedRows;
                endRow = axMsFlexGrid.Row - axMsFlexGrid.FixedRows;
            }

            for (int rowCount = startRow; rowCount <= endRow; rowCount++) {
                for (int colCount = startColumn; colCount <= endColumn; colCount++) {
                    object obj = GetCellObject(colCount, rowCount);
                    // Only IsDefault is tested here, so a selected cell is reset whether or not it
                    // is enabled.
                    if ((obj != null) && (!(((CellInfo)obj).IsDefault))) {
                        // A TextCellInfo gets the same Defdata value queued for every id in Ids.
                        if (obj is TextCellInfo) {
                            int[] gids = ((TextCellInfo)obj).Ids;
                            for (int cnt = 0; cnt < gids.Length; cnt++) {
                                DataItem item = new DataItem();
                                item.Gid = gids[cnt];
                                item.Val = ((TextCellInfo)obj).Defdata;
                                dataItemList.Add(item);

                                this.RegisterRelationCellDataItem(dataItemList, (TextCellInfo)obj, item.Val);
                            }
                        }
                        else {
                            DataItem item = new DataItem();
                            item.Gid = ((CellInfo)obj).Id;
                            item.Val = ((CellInfo)obj).Defdata;
                            dataItemList.Add(item);

                            this.RegisterRelationCellDataItem(dataItemList, (CellInfo)obj, item.Val);
                        }
                    }
                }

                // After a row is queued, the controller check decides whether the whole row will
                // be at its defaults once the pending items apply; it scans every data column of
                // the row, not only the selected ones.
                if (setValCon != null) {
                    bool init = true;
                    // Number of data columns, e.g. Cols 10 with one fixed column scans columns 0
                    // to 8.
                    int endCol = axMsFlexGrid.Cols - axMsFlexGrid.FixedCols;
                    for (int colCount = 0; colCount < endCol; colCount++) {
                        CellInfo cellInfo = (CellInfo)GetCellObject(colCount, rowCount);
                        if (cellInfo != null) {
                            if (cellInfo is TextCellInfo) {
                                int[] gids = ((TextCellInfo)cellInfo).Ids;
                                int[] values = new int[gids.Length];
                                for (int i = 0; i < gids.Length; i++) {
                                    values[i] = editDataMan.GetValue(gids[i]);
                                }
                                // A text cell is judged by its displayed form: the current values
                                // of all its ids are converted to the view string, NUL characters
                                // are removed, and the result is compared with DefaultText.
                                String str = ((TextCellInfo)cellInfo).ConvertToViewDataMulti(values);
                                str = str.Replace("\x00", "");
                                if (((TextCellInfo)cellInfo).DefaultText != str) {
                                    // If the text differs, the row still counts as initialised
                                    // only when every id of the cell has a pending item; any
                                    // pending item counts, whatever its value.
                                    for (int i = 0; i < gids.Length; i++) {
                                        init = false;
                                        foreach (DataItem item in dataItemList) {
                                            if (item.Gid == gids[i]) {
                                                init = true;
                                                break;
                                            }
                                        }
                                        if (!init) {
                                            break;
                                        }
                                    }
                                }
                                // Text cells skip the Defdata comparison below; init is false here
                                // only when one of their ids had no pending item.
                                if (!init) {
                                    break;
                                }
                                else {
                                    continue;
                                }
                            }
                            // For other cells, a stored value that differs from Defdata keeps the
                            // row initialised only if an item with the cell's id is already
                            // queued.
                            if (cellInfo.Defdata != editDataMan.GetValue(cellInfo.Id)) {
                                init = false;
                                foreach (DataItem item in dataItemList) {
                                    if (item.Gid == cellInfo.Id) {
                                        init = true;
                                        break;
                                    }
                                }
                            }
                            if (!init) {
                                break;
                            }
                        }
                    }
                    // Only rows that pass for every column reach ctrlRowList, which is what
                    // EnableDisableClear receives.
                    if (init) {
                        ctrlRowList.Add(rowCount);
                    }
                }
            }

            if (setValCon != null) {
                setValCon.EnableDisableClear(ctrlRowList, clearRowList, editDataMan);
                // Each entry the controller left in clearRowList is resolved through the
                // single-argument GetCellObject below, which matches it against cell ids, and is
                // queued with that cell's default value.
                foreach (int row in clearRowList) {
                    CellInfo cellInfo = (CellInfo)this.GetCellObject(row);
                    DataItem item = new DataItem();
                    item.Gid = cellInfo.Id;
                    item.Val = cellInfo.Defdata;
                    dataItemList.Add(item);
                }
            }

            if (dataItemList.Count != 0) {
                // 設定値の登録
                bret = editDataMan.SetValue(dataItemList);
            }
            if (!bret) {
                lastError = ((DataManagerBaseImpl)editDataMan).LastError;
            }

            return bret;
        }

        /// <summary>
        /// 指定したグループIDに該当するグリッドのセル情報を返すメソッドです
        /// </summary>
        /// <param name="gid">
        /// セル情報を得るグループIDを指定します。
        /// </param>
        /// <returns>該当するグリッドのセル情報を返却します。</returns>
        public override object GetCellObject(int gid) {
            // Walks cellLogicTable in enumeration order and returns the first cell whose Id equals
            // gid or, for an ITextCellInfo, whose Ids contains it. cellInfo is reset to null after
            // every miss, so null comes back when nothing matches or the table is empty.
            object cellInfo = null;
            IDictionaryEnumerator itr = cellLogicTable.GetEnumerator();
            while (itr.MoveNext()) {
                cellInfo = itr.Value;
                if (cellInfo != null) {
                    if (((CellInfo)cellInfo).Id == gid) {
                        break;
                    }
                    // A multi-id cell matches on any id in Ids, not only on its primary Id.
                    if (cellInfo is ITextCellInfo) {
                        bool flg = false;
                        foreach (int id in ((ITextCellInfo)cellInfo).Ids) {
                            if (id == gid) {
                                flg = true;
                                break;
                            }
                        }
                        if (flg) {
                            break;
                        }
                    }
                    cellInfo = null;
                }
            }
            return cellInfo;
        }

        /// <summary>
        /// ライブラリのエラーコードを他のライブラリのエラーコードの形式に変換するメソッドです
        /// </summary>
        /// <param name="errorCode">
        /// 変換の対象となるエラーコードを指定します。
        /// </param>
        /// <returns>
        /// 他のライブラリのエラーコードの形式に合わせたエラーコードを返却します。
        /// </returns>
        private int GetLastError(int errorCode) {
            // Adds two fixed offsets to the local code; e.g. 4257 (0x10A1) becomes 0x082710A1.
            int error = errorCode;
            error += 0x08000000;
            error += 0x00270000;
            return error;
        }

        /// <summary>
        /// 直前に発生したエラーのエラーコードを設定するメソッドです
        /// </summary>
        /// <param name="errorCode">
        /// 設定するエラーコードを指定します。
        /// </param>
        private void SetLastError(int errorCode) {
            // Only codes raised in this class get the offset; codes copied from cells or from the
            // data manager are stored unchanged.
            lastError = GetLastError(errorCode);
        }
    }
}
