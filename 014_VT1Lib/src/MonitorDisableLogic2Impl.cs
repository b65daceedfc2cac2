/*
 * Works like MonitorDisableLogicImpl, but grid entries carry row numbers instead of column
 * numbers. SetGridEnableDisableData stores the row list under a key made of the axis plus the
 * control name. EnableDisable passes each row list to MonitorRowEnableDisabel along with that
 * axis's target flag. Per-axis controls are handled the same way as in the base class.
 */
using System;
using System.Collections.Generic;

namespace VT1Lib
{
    /// <summary>
    /// モニタ画面の有効無効処理
    /// </summary>
    public class MonitorDisableLogic2Impl : MonitorDisableLogicImpl
    {
        public MonitorDisableLogic2Impl(MEXE02CommonLib.IDocument doc, string viewManName, AxisBankInfoManagerImpl axisBankMan)
            :base(doc, viewManName, axisBankMan)
        { }

        /// <summary>
        /// 有効無効制御を設定します。
        /// </summary>
        public override void EnableDisable()
        {
            lastError = 0;

            // Index i of this list is the target flag of axis number i.
            List<bool> axisArray = axisInfoMan.GetTargetAxis();

            MonitorDisableBaseViewManagerImpl monDisBaseViewMan = (MonitorDisableBaseViewManagerImpl)doc.GetProperty(viewManName);

            if (enableDisableTable.Count != 0)
            {
                // The loop starts at 1, so entry 0 of the axis list is never applied; each axis
                // from 1 up looks up its control by its decimal string, e.g. axis 2 uses key "2".
                for (int i = 1; i < axisArray.Count; i++)
                {
                    string ctrlName = (string)enableDisableTable[i.ToString()];
                    monDisBaseViewMan.MonitorEnableDisable(ctrlName, axisArray[i]);
                }
            }

            if (gridEnableDisableTable.Count != 0)
            {
                foreach (string axisAndCtrlName in gridEnableDisableTable.Keys)
                {
                    GridEnableDisableData data = (GridEnableDisableData)gridEnableDisableTable[axisAndCtrlName];
                    // The axis number comes back by removing the control name from the key:
                    // "3Grid" with control "Grid" gives "3", which int.Parse turns into index 3.
                    string axisStr = axisAndCtrlName.Replace(data.ctrlName, "");

                    monDisBaseViewMan.MonitorRowEnableDisabel(data.ctrlName, data.rows, axisArray[int.Parse(axisStr)]);
                }
            }
        }

        /// <summary>
        /// 軸番とコントロール名を有効無効のパラメータを設定する。<br/>
        /// ※行指定を追加したメソッド
        /// </summary>
        /// <param name="axis">軸番</param>
        /// <param name="ctrlName">コントロール名</param>
        /// <param name="row">行番号配列</param>
        /// <returns>処理の成否</returns>
        public override bool SetGridEnableDisableData(string axis, string ctrlName, int[] row)
        {
            string axisAndCtrlName = axis + ctrlName;

            // An axis and control pair can be registered only once; a second call returns false
            // and keeps the first row list.
            if (gridEnableDisableTable.Contains(axisAndCtrlName) == true)
            {
                return false;
            }

            GridEnableDisableData data = new GridEnableDisableData();
            data.ctrlName = ctrlName;
            data.rows = row;
            gridEnableDisableTable.Add(axisAndCtrlName, data);

            return true;
        }
    }
}
