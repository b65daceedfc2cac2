/*
 * Shows one command value in a single grid cell. Update reads the value for cmdKey from the
 * command data manager, turns it into display text with the base class's conversion methods, and
 * writes that text followed by the unit into the cell at row and col. MonitorViewLogic3Impl
 * supplies cmdKey, dataMan, unit and the conversion, and this class adds only the cell position.
 */
using System;

using MExC = MEXE02CommonLib;
using StdExc = System.Exception;
using System.Diagnostics;

namespace VT1Lib
{
    /// <summary>
    /// グリッドコントロールに対する参照値数値表示ロジッククラス(XPR内部で使用する値を指定可能)
    /// </summary>
    public class GridMonitorViewLogic3Impl : MonitorViewLogic3Impl
    {
        #region Members

        /// <summary>
        /// グリッドコントロールの行位置
        /// </summary>
        protected int row;

        /// <summary>
        /// グリッドコントロールの列位置
        /// </summary>
        protected int col;

        #endregion

        #region method

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="cmdKey">参照値のコマンドキー</param>
        /// <param name="dataMan">CmdDataManagerImpl</param>
        /// <param name="row">行位置</param>
        /// <param name="col">列位置</param>
        /// <param name="doc">IDocument</param>
        public GridMonitorViewLogic3Impl(string cmdKey, CmdDataManagerImpl dataMan, int row, int col, MExC.IDocument doc)
            : base(cmdKey, dataMan, doc)
        {
            this.row = row;
            this.col = col;
        }

        /// <summary>
        /// Because of the Conditional attribute, calls to this method are compiled only when the
        /// TEST symbol is defined; otherwise they are removed.
        /// </summary>
        [Conditional("TEST")]
        protected void SetTestInfo(MExC.IGridView ctrl) 
        {
        }

        /// <summary>
        /// 値の更新
        /// </summary>
        /// <param name="ctrl">操作対象コントロール</param>
        /// <returns>成否</returns>
        public override bool Update(object ctrl)
        {
            lastError = 0;

            // データ取得
            int val = dataMan.GetValue(cmdKey);
            // Failure is judged from dataMan.LastError and not from the returned value, so any
            // value, 0 included, is accepted when no error is set.
            if (dataMan.LastError != 0)
            {
                lastError = dataMan.LastError;
                return false;
            }

            string str = ChangeValueString(ConvertToViewData(val));
            // lastError was cleared at the top, so a nonzero value here comes from the conversion
            // calls, and nothing is written to the cell then.
            if (lastError != 0)
            {
                return false;
            }
            // A control that is not an IGridView is left untouched, and Update still returns true.
            if (ctrl is MExC.IGridView)
            {
                ((MExC.IGridView)ctrl).SetTextMatrix(row, col, str + mechViewMan.ReplaceWordRegex(unit));
            }
            return true;
        }

        #region error

        /// <summary>
        /// エラーコードを取得する
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        /// <returns>実際に使用されるエラーコードを返す。</returns>
        private int GetLastError(int errorCode)
        {
            // Each code is shifted into this class's range, e.g. 290 (0x122) becomes 0x1B470122.
            return errorCode + 0x18000000 + 0x03470000;
        }

        /// <summary>
        /// ラストエラーの設定
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
        #endregion
        #endregion
    }
}
