/*
 * Extends the grid view data manager with an optional SetValueController and with related-cell
 * propagation for paste and reset-to-default. Clipboard Paste, single-row Paste and
 * InitializeParts each build a list of DataItem entries. Every converted cell also queues any
 * related item its IRelationCell supplies through RegisterRelationCellDataItem. When setValCon has
 * been set through AddSetValCon, it inspects the affected rows while the data manager is still
 * unchanged. The list is then committed in one editDataMan.SetValue call, and a conversion error
 * returns false before anything is committed.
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
    /// GridEditViewDataManagerExクラスです
    /// </summary>
    public class GridEditViewDataManagerEx : GridEditViewDataManager, IGridEditViewDataMan {
        /// <summary>
        /// データ設定処理制御クラスのインスタンスです。
        /// </summary>
        protected SetValueController setValCon;

        /// <summary>
        /// コンストラクタです
        /// </summary>
        /// <param name="editDataMan">データ管理クラスのインスタンスを指定します。</param> 
        public GridEditViewDataManagerEx(IEditDataManager editDataMan)
            : base(editDataMan) {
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
            // The outer array is walked as columns and each inner array as the rows of that
            // column.
            string[][] pasteDatas = null;
            ArrayList dataItemList = new ArrayList();            

            // A clipboard that cannot be split into cell data yields 4257, stored as 0x08000000 +
            // 0x00140000 + 0x10A1 = 0x081410A1.
            if (!MSFlexGridUtil.CreatePasteDataFromClipboard(axMsFlexGrid, ref pasteDatas)) {
                SetLastError(4257);
                return false;
            }

            // The anchor (Col/Row) may lie after the other corner (ColSel/RowSel); the smaller
            // value is used, e.g. Row 6 with RowSel 2 starts at row 2.
            int startCol = axMsFlexGrid.Col;
            int startRow = axMsFlexGrid.Row;

            //選択範囲が後ろから選択となっている時に前からに変更する。
            if (startCol > axMsFlexGrid.ColSel) {
                startCol = axMsFlexGrid.ColSel;
            }
            if (startRow > axMsFlexGrid.RowSel) {
                startRow = axMsFlexGrid.RowSel;
            }

            // With one fixed column and one fixed row, grid cell (3, 4) becomes data cell (2, 3).
            startCol -= axMsFlexGrid.FixedCols;
            startRow -= axMsFlexGrid.FixedRows;


            // Collects each row index once, only when setValCon is set and a value in that row
            // really changes.
            ArrayList setRowList = new ArrayList();

            for (int i = 0; i < pasteDatas.Length; i++) {
                string[] pasteRowDatas = pasteDatas[i];
                for (int j = 0; j < pasteRowDatas.Length; j++) {
                    // Cells that are null or disabled are skipped, so pasting over read-only or
                    // empty positions is silently ignored.
                    object obj = GetCellObject(startCol + i, startRow + j);

                    // クリップボードのデータを登録データリストに登録する
                    if ((obj != null) && ((CellInfo)obj).Enable) {
                        DataItem item = new DataItem();
                        int id = ((CellInfo)obj).Id;
                        item.Gid = id;
                        // The cell converts the clipboard text to its stored integer and reports
                        // problems through its own LastError rather than an exception, so that is
                        // checked right after.
                        int iConverted = ((CellInfo)obj).ConvertToDocData(pasteRowDatas[j]);
                        if (((CellInfo)obj).LastError != 0) {
                            lastError = ((CellInfo)obj).LastError;
                            return false;
                        }
                        item.Val = iConverted;
                        dataItemList.Add(item);

                        //値を変更した行を記憶しておく
                        if ((setValCon != null) && !setRowList.Contains(startRow + j) && (editDataMan.GetValue(id) != iConverted)) {
                            // The comparison uses the value editDataMan holds before this paste.
                            setRowList.Add(startRow + j);
                        }
                        // The related item is queued after the cell's own item and only if its id
                        // is not already in the list.
                        this.RegisterRelationCellDataItem(dataItemList, (CellInfo)obj, iConverted);
                    }
                }
            }

            // The controller sees the changed rows together with every pending item before
            // anything is written.
            if (setValCon != null) {
                setValCon.EnableDisableControl(setRowList, dataItemList, editDataMan);
            }

            // 選択領域をクリップボードのデータ量に合わせる
            string[] datas = pasteDatas[0];
            // Example: a block of 2 columns by 4 rows with the anchor above and left of
            // ColSel/RowSel gives deltas +1 and +3 from Col/Row.
            int colDelta = pasteDatas.Length - 1;
            int rowDelta = datas.Length - 1;
            if (axMsFlexGrid.Col > axMsFlexGrid.ColSel) {
                colDelta *= -1;
            }
            if (axMsFlexGrid.Row > axMsFlexGrid.RowSel) {
                rowDelta *= -1;
            }
            // The selection is resized before the commit, so it covers the pasted block even when
            // SetValue fails.
            axMsFlexGrid.ColSel = axMsFlexGrid.Col + colDelta;
            axMsFlexGrid.RowSel = axMsFlexGrid.Row + rowDelta;

            // 設定値の登録
            bool bret = editDataMan.SetValue(dataItemList);
            // The error is read through a cast to DataManagerBaseImpl, which editDataMan must be
            // for this to succeed.
            if (!bret) {
                lastError = ((DataManagerBaseImpl)editDataMan).LastError;
            }
            return bret;
        }

        /// <summary>
        /// グリッドのコピーされたデータを取得してデータ管理クラスに登録するメソッドです
        /// </summary>
        /// <param name="setStr">指定行へ貼り付けるデータを取得する</param>
        /// <param name="row">指定行</param>
        /// <param name="col">列番号群</param>
        /// <param name="gidTbl">グループIDテーブル</param>
        /// <param name="editViewMan">エディットマネージャーのインスタンスを指定します</param>
        /// <returns>データの登録に成功した時にtrueを返します。<br/>
        /// 失敗した時にfalseを返します。</returns>
        public virtual bool Paste(string[] setStr, int row, uint[] col, uint[] gidTbl,
            IGridEditViewMan editViewMan) {
            // flg marks whether any enabled cell in the row received a value that differs from
            // the stored value.
            bool flg = false;
            // setRowList holds at most this one row.
            ArrayList dataItemList = new ArrayList();
            ArrayList setRowList = new ArrayList();

            // col and setStr are read with the same index, so setStr needs at least as many
            // entries as col; each cell is looked up in the given editViewMan rather than in this
            // manager's own table.
            for (int i = 0; i < col.Length; i++) {
                object obj = editViewMan.GetCellInfo((int)col[i], row);

                // クリップボードのデータを登録データリストに登録する
                if ((obj != null) && ((CellInfo)obj).Enable) {
                    DataItem item = new DataItem();
                    item.Gid = ((CellInfo)obj).Id;
                    // A conversion error returns false at once; items collected for earlier
                    // columns are discarded.
                    int iConverted = ((CellInfo)obj).ConvertToDocData(setStr[i]);
                    if (((CellInfo)obj).LastError != 0) {
                        lastError = ((CellInfo)obj).LastError;
                        return false;
                    }
                    if (editDataMan.GetValue(item.Gid) != iConverted) {
                        flg = true;
                    }
                    item.Val = iConverted;
                    dataItemList.Add(item);

                    this.RegisterRelationCellDataItem(dataItemList, (CellInfo)obj, iConverted);
                }
            }

            // The controller is called only when at least one value really changes, and only for
            // this row.
            if (flg && (setValCon != null)) {
                setRowList.Add(row);
                setValCon.EnableDisableControl(setRowList, dataItemList, editDataMan);
            }

            // The row's items and related items are committed together; on failure the data
            // manager's error code is copied.
            if (!editDataMan.SetValue(dataItemList)) {
                lastError = ((DataManagerBaseImpl)editDataMan).LastError;
                return false;
            }

            return true;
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
            // Stays true when nothing is queued, so a selection already at its defaults succeeds
            // without calling SetValue.
            bool bret = true;
            ArrayList dataItemList = new ArrayList();
            ArrayList clearRowList = new ArrayList();
            ArrayList ctrlRowList = new ArrayList();

            // Corners are normalized so both loops run upward; e.g. Col 2, ColSel 6 with one fixed
            // column gives data columns 1 through 5.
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
                    CellInfo obj = GetCellObject(colCount, rowCount) as CellInfo;
                    // A cell is queued only when it is enabled and not already default; its
                    // Defdata becomes the value and any related item follows.
                    if (obj != null && (!(obj.IsDefault) && (obj.Enable))) {
                        DataItem item = new DataItem();
                        item.Gid = obj.Id;
                        item.Val = obj.Defdata;
                        dataItemList.Add(item);

                        this.RegisterRelationCellDataItem(dataItemList, obj, obj.Defdata);
                    }
                }

                // For each row, every data column (Cols minus FixedCols), not only the selected
                // ones, is checked to see whether the row will be fully at its defaults after the
                // commit.
                if (setValCon != null) {
                    bool init = true;
                    int endCol = axMsFlexGrid.Cols - axMsFlexGrid.FixedCols;
                    for (int colCount = 0; colCount < endCol; colCount++) {
                        CellInfo cellInfo = (CellInfo)GetCellObject(colCount, rowCount);
                        // A column drops the row from ctrlRowList when its stored value differs
                        // from Defdata and no pending item carries its id; any pending item
                        // counts, even one queued by a related cell.
                        if (cellInfo != null && (cellInfo.Defdata != editDataMan.GetValue(cellInfo.Id))) {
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
                    // Rows passing every column are handed to EnableDisableClear as candidates.
                    if (init) {
                        ctrlRowList.Add(rowCount);
                    }
                }
            }

            if (setValCon != null) {
                //setvalcon処理
                setValCon.EnableDisableClear(ctrlRowList, clearRowList, editDataMan);
                // Entries the controller left in clearRowList are resolved through the
                // single-argument GetCellObject overload and queued with their cell's default
                // value.
                foreach (int row in clearRowList) {
                    CellInfo cellInfo = (CellInfo)this.GetCellObject(row);
                    DataItem item = new DataItem();
                    item.Gid = cellInfo.Id;
                    item.Val = cellInfo.Defdata;
                    dataItemList.Add(item);
                }
            }

            // SetValue is called only when at least one item was queued.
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
        /// 関連パーツなどで、変更された時に関連や、同期をしたりするセルがあり、
        /// setValueでパラメータ変換が必要な場合、その変更とデータ処理をdataItemListにデータとして登録するメソッドです
        /// CellInfoに変更とデータ処理の情報が入っているとこの処理は起動されます
        /// </summary>
        /// <param name="dataItemList">関連パーツで受け取ったデータを格納した、データアイテムリストのインスタンスを指定します。</param>
        /// <param name="cellInfo">簡易パーツで受け取ったセル情報のインスタンスを指定します。</param>
        /// <param name="sourceVal">簡易パーツで受け取ったデータを指定します。</param>
        protected virtual void RegisterRelationCellDataItem(ArrayList dataItemList, ICellInfo cellInfo, int sourceVal) {
            // Nothing is added when the cell supplies no related item.
            DataItem relDataItem = this.GetRelationCellDataItem(cellInfo, sourceVal);
            if (relDataItem == null) {
                return;
            }

            // The first queued item for an id wins: a related item is dropped if any item with its
            // Gid is already present, but callers append their own cell items without this check.
            if (dataItemList.Cast<DataItem>().Any(item => item.Gid == relDataItem.Gid)) { return; }

            dataItemList.Add(relDataItem);
        }


        /// <summary>
        /// 指定したセルインフォの、指定した数値に対する、関連セルのgidのデータを返すメソッドです
        /// </summary>
        /// <param name="cellInfo">関連セルを持つか判定するセル情報のインスタンスを指定します。</param>
        /// <param name="sourceVal">関連セルのデータを求める元となるデータを指定します。</param>
        /// <returns>関連セルのデータアイテムを返します。関連セルでない場合はnullを返します。</returns>
        protected virtual DataItem GetRelationCellDataItem(ICellInfo cellInfo, int sourceVal) {
            // Only cells implementing IRelationCell can have a related item; such a cell may still
            // return null, which the caller treats as none.
            DataItem relDataItem = null;
            if (cellInfo is IRelationCell) {
                relDataItem = ((IRelationCell)cellInfo).GetRelationCellDataItem(sourceVal);
            }
            else {
                return null;
            }
            return relDataItem;
        }

        /// <summary>
        /// SetValueControllerクラスのインスタンスを設定するメソッドです。
        /// </summary>
        /// <param name="setValCon">SetValueControllerクラスのインスタンスを指定します。</param>
        public virtual void AddSetValCon(SetValueController setValCon) {
            // Replaces any previous controller; null turns off every controller call in Paste and
            // InitializeParts.
            this.setValCon = setValCon;
        }

        /// <summary>
        /// SetValueControllerクラスのインスタンスを取得するメソッドです。
        /// </summary>
        /// <returns>SetValueControllerクラスのインスタンスを返します。</returns>
        public virtual SetValueController GetSetValCon() {
            return setValCon;
        }

        #region エラー処理
        /// <summary>
        /// ライブラリのエラーコードを他のライブラリのエラーコードの形式に変換します。
        /// </summary>
        /// <param name="errorCode">変換したいエラーコードを設定します。</param>
        /// <returns>他のライブラリのエラーコードの形式に変換されたコードを返します。</returns>
        private int GetLastError(int errorCode) {
            // E.g. 4257 (0x10A1) becomes 0x081410A1 after both offsets are added.
            int error = errorCode;
            error += 0x08000000;
            error += 0x00140000;
            return error;
        }

        /// <summary>
        /// ライブラリの直前に発生したエラーコードをプロパティに格納します。
        /// </summary>
        /// <param name="errorCode">プロパティに格納するエラーコードを設定します。</param>
        private void SetLastError(int errorCode) {
            lastError = GetLastError(errorCode);
        }
        #endregion
    }
}
