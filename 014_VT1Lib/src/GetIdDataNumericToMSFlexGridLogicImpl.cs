/*
 * Fills grid cells from the current numeric value of a spin control. For each configured cell, the
 * value selects an item ID through that cell's table; the ID's current data is read from the edit
 * data manager and converted to display text by the edit view manager. The tables are set up
 * beforehand through SetConvertTbl. UpdateControl resolves the two controls by name on first use
 * and rewrites every configured cell on each call.
 */
using System;
using VTCommonLib;
using MEXE02CommonLib;
using System.Collections;
using System.Windows.Forms;

namespace VT1Lib
{
    /// <summary>
    /// 数値型現在テーブルのデータを、数値変換を行ってFlexGridのみ格納する
    /// </summary>
    public class GetIdDataNumericToMSFlexGridLogicImpl : GetIdDataLogic2BaseImpl
    {
        /// <summary>
        /// Keyed by row and holding the index passed to SetConvertTbl; the latest call for a row
        /// wins.
        /// </summary>
        private System.Collections.Generic.Dictionary<int, int> colTitleText;
        /// <summary>
        /// Keyed by column. Each value is a Hashtable keyed by row, whose value in turn maps input
        /// values to item IDs.
        /// </summary>
        protected Hashtable gridIdTable = new Hashtable();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="viewMan">ビューマネージャ</param>
        public GetIdDataNumericToMSFlexGridLogicImpl(IViewManager viewMan)
            : base(viewMan)
        {
            this.colTitleText = new System.Collections.Generic.Dictionary<int, int>();
        }

        /// <summary>
        /// 変換テーブルのセット
        /// </summary>
        /// <param name="row">行</param>
        /// <param name="col">列</param>
        /// <param name="table">変換テーブル</param>
        /// <param name="index">MyTimerのNo</param>
        public virtual void SetConvertTbl(int row, int col, Hashtable table, int? index = null)
        {
            // The column and row tables are created on demand, and an existing row entry is
            // replaced, so calling again for the same cell swaps in the whole new table.
            Hashtable row_col_table = null;

            if (gridIdTable.ContainsKey(col) == true)
            {
                row_col_table = (Hashtable)gridIdTable[col];
            }
            else
            {
                row_col_table = new Hashtable();
                gridIdTable.Add(col, row_col_table);
            }

            if (row_col_table.ContainsKey(row))
            {
                row_col_table[row] = table;
            }
            else
            {
                row_col_table.Add(row, table);
            }

            if (index != null)
            {
                colTitleText[row] = (int)index;
            }
        }

        /// <summary>
        /// inctrlよりデータ取得するコール1Dにて使用
        /// </summary>
        /// <param name="inctl">Spinコントロール</param>
        /// <returns>コントロールの値</returns>
        public override int GetDataFromCtl(Control inctl)
        {
            // The NumericUpDown's decimal Value is cast to int, which drops the fraction toward
            // zero: 3.7 gives 3 and -3.7 gives -3. Any other control type makes the cast throw.
            return (int)((NumericUpDown)inctl).Value;
        }

        /// <summary>
        /// グリッドのデータを更新
        /// </summary>
        /// <param name="ctrl">コントロール</param>
        /// <returns>true= 成功, false= 失敗</returns>
        protected override bool UpdateControl(Control ctrl)
        {
            ControlOperationUtil contUtil = new ControlOperationUtil();

            // The named controls are searched only while either reference is null; once both are
            // found they are reused. If either cannot be found, the code is 5677, stored as
            // 0x1A26162D.
            if (inctl == null || outctl == null)
            {
                inctl = contUtil.SearchControlParent(ctrl, inControlName);
                outctl = contUtil.SearchControlParent(ctrl, outControlName);
                if (inctl == null || outctl == null)
                {
                    SetLastError(5677);
                    return false;
                }
            }

            // An empty input text leaves the grid untouched and still reports success.
            if (inctl.Text.Equals(""))
            {
                return true;
            }

            int getValue = GetDataFromCtl(inctl);

            // Every configured cell is refreshed from the same input value. Hashtable order is
            // unspecified, so when one cell's table lacks the value, which cells were already
            // written before the 5677 failure is not fixed.
            foreach (DictionaryEntry col_row_table in gridIdTable)
            {
                int col = (int)col_row_table.Key;

                foreach (DictionaryEntry row_irl in (Hashtable)col_row_table.Value)
                {
                    int row = (int)row_irl.Key;
                    Hashtable irlTable = (Hashtable)row_irl.Value;

                    if (irlTable.ContainsKey(getValue) == false)
                    {
                        SetLastError(5677);
                        return false;
                    }

                    // 整数部小数部の司馬処理は、数値型テキストのGetTextの段階でなされているため
                    // ここでは単純に数値型データに対して、idLirListに記載のIDを元に
                    // 現在情報＋ドットなし＋単位なし＋0MASKなしデータを返却するのみでよい

                    // 数値編集
                    int tType = (int)irlTable[getValue];
                    // The managers are fetched from viewMan on the first cell written and kept in
                    // the inherited fields for later calls.
                    if (editDataMan == null || editViewMan == null)
                    {
                        editDataMan = viewMan.GetEditDataManager();
                        editViewMan = viewMan.GetEditViewManager();
                    }
                    // Example: with a table built from topno 2, amount 3, topid 0x100 and step 4,
                    // an input of 3 picks item 0x104. Its current value is read, converted for
                    // display, and written at that row and column.
                    int calcValue = editDataMan.GetValue(tType);
                    string text = editViewMan.GetCellInfo(tType).ConvertToViewData(calcValue);

                    ((IGridView)outctl).SetTextMatrix(row, col, text);
                }
            }
            return true;
        }

        /// <summary>
        /// エラーコードをlastErrorの適切な出力に変換
        /// </summary>
        /// <param name="errorCode">出力値</param>
        /// <returns>lastErrorの適切な出力</returns>
        private int GetLastError(int errorCode)
        {
            return errorCode + 0x18000000 + 0x02260000;
        }

        /// <summary>
        /// エラー処理
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        private void SetLastError(int errorCode)
        {
            this.fv = GetLastError(errorCode);
        }
    }
}
