/*
 * Holds the enable/disable settings for a monitor screen and applies them per axis. Parsers fill
 * two tables before use. One maps an axis number string to a control name. The other maps axis
 * number plus control name to grid column data. EnableDisable reads the current target-axis flags
 * and fetches the monitor view manager from the document by name at call time. It then passes each
 * control or column list together with its axis flag to the view manager. In the code shown, the
 * tables only grow, and a repeated key is refused.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace VT1Lib
{
    /// <summary>
    /// モニタ画面の有効無効処理
    /// </summary>
    public class MonitorDisableLogicImpl : MEXE02CommonLib.ILastError
    {
        /// <summary>
        /// 最終エラー
        /// </summary>
        protected int lastError;

        /// <summary>
        /// ドキュメントオブジェクト
        /// </summary>
        protected MEXE02CommonLib.IDocument doc;

        /// <summary>
        /// 有効無効制御をまとめているモニタ画面のビューマネージャ名
        /// </summary>
        protected string viewManName;

        /// <summary>
        /// コントロール名の一覧
        /// </summary>
        protected Hashtable enableDisableTable = new Hashtable();

        /// <summary>
        /// （GRID用）コントロール名の一覧
        /// </summary>
        protected Hashtable gridEnableDisableTable = new Hashtable();

        /// <summary>
        /// （GRID用）情報
        /// </summary>
        protected struct GridEnableDisableData
        {
            /// <summary>
            /// コントロール名
            /// </summary>
            public string ctrlName;
            /// <summary>
            /// 列番号
            /// </summary>
            public int[] cols;
            /// <summary>
            /// 行番号
            /// </summary>
            public int[] rows;
        }

        /// <summary>
        /// 軸情報管理オブジェクト
        /// </summary>
        protected AxisBankInfoManagerImpl axisInfoMan;

        /// <summary>
        /// Only stores the arguments; the view manager is looked up by viewManName each time
        /// EnableDisable runs, not here.
        /// </summary>
        public MonitorDisableLogicImpl(MEXE02CommonLib.IDocument doc, string viewManName, AxisBankInfoManagerImpl axisInfoMan)
        {
            /* 各種メンバ変数を初期化する */
            this.doc = doc;
            this.viewManName = viewManName;
            this.axisInfoMan = axisInfoMan;
        }

        /// <summary>
        /// 有効無効制御を設定します。
        /// </summary>
        public virtual void EnableDisable()
        {
            lastError = 0;

            // The flags are fetched on every call, so changes to the target axes apply the next
            // time this runs; index i is axis i.
            List<bool> axisArray = axisInfoMan.GetTargetAxis();

            // The cast throws if the property is not a MonitorDisableBaseViewManagerImpl.
            MonitorDisableBaseViewManagerImpl monDisBaseViewMan = (MonitorDisableBaseViewManagerImpl)doc.GetProperty(viewManName);

            if (enableDisableTable.Count != 0)
            {
                // Axis 0 is skipped; for axes 1 to Count-1 the control registered under that
                // number, e.g. key "1", is passed along with its flag.
                for (int i = 1; i < axisArray.Count; i++)
                {
                    // Hashtable returns null for an axis number with no entry, and that null is
                    // passed on as the control name.
                    string ctrlName = (string)enableDisableTable[i.ToString()];
                    monDisBaseViewMan.MonitorEnableDisable(ctrlName, axisArray[i]);
                }
            }

            if (gridEnableDisableTable.Count != 0)
            {
                foreach (string axisAndCtrlName in gridEnableDisableTable.Keys)
                {
                    GridEnableDisableData data = (GridEnableDisableData)gridEnableDisableTable[axisAndCtrlName];
                    // Key "2Table" with control "Table" leaves "2", the axis whose flag is used;
                    // every occurrence of the control name in the key is removed.
                    string axisStr = axisAndCtrlName.Replace(data.ctrlName, "");

                    // Only the cols array is used here; MonitorDisableLogic2Impl overrides this
                    // method to use rows instead.
                    monDisBaseViewMan.MonitorColumnsEnableDisable(data.ctrlName, data.cols, axisArray[int.Parse(axisStr)]);
                }
            }
        }

        /// <summary>
        /// 軸番とコントロール名を有効無効のパラメータを設定する。
        /// </summary>
        /// <param name="axis">軸番</param>
        /// <param name="ctrlName">コントロール名</param>
        /// <returns>処理の成否</returns>
        public virtual bool SetEnableDisableData(string axis, string ctrlName)
        {
            /* 既に登録されているとき処理を抜ける */
            if (enableDisableTable.Contains(axis) == true)
            {
                // A second control for the same axis string is refused, and the first one stays.
                return false;
            }

            /* ハッシュテーブルに軸番とコントロール名を登録 */
            enableDisableTable.Add(axis, ctrlName);

            return true;
        }

        /// <summary>
        /// 軸番とコントロール名を有効無効のパラメータを設定する。<br/>
        /// ※列指定を追加したメソッド
        /// </summary>
        /// <param name="axis">軸番</param>
        /// <param name="ctrlName">コントロール名</param>
        /// <param name="col">列番号配列</param>
        /// <returns>処理の成否</returns>
        public virtual bool SetGridEnableDisableData(string axis, string ctrlName, int[] col)
        {
            // Joining axis and name allows several controls on one axis, e.g. "1GridA" and
            // "1GridB"; EnableDisable splits the axis back out.
            string axisAndCtrlName = axis + ctrlName;

            // The same axis and control pair cannot be added twice.
            if (gridEnableDisableTable.Contains(axisAndCtrlName) == true)
            {
                return false;
            }

            GridEnableDisableData data = new GridEnableDisableData();
            data.ctrlName = ctrlName;
            data.cols = col;
            gridEnableDisableTable.Add(axisAndCtrlName, data);

            return true;
        }

        /// <summary>
        /// 最終エラーコードを取得します。
        /// </summary>
        public int LastError
        {
            get
            {
                return lastError;
            }
        }

        /// <summary>
        /// モジュール内で発生するエラーコードを返します。
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        /// <returns>モジュールで発生するエラーコード</returns>
        private int GetLastError(int errorCode)
        {
            // Adds this class's two fixed offsets to the local code.
            return errorCode + 402653184 + 63766528;
        }

        /// <summary>
        /// エラーコードを設定する
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
