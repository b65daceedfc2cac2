/*
 * Shows one byte of monitored command data as text in a single grid cell. Update reads the byte
 * through the inherited data manager, converts it with the inherited ConvertToViewData and
 * ChangeValueString, and writes the result to the cell at row and col. Errors come from the data
 * manager or from the conversion, through lastError.
 */
using System;
using System.Diagnostics;
using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
    /// <summary>
    /// 文字列モニタビューロジックImplクラス。
    /// </summary>
    public class GridByteStringMonitorViewLogicImpl : ByteMonitorViewLogicImpl
    {
    #region メンバ
        /// <summary>行</summary>
        protected int row;

        /// <summary>列</summary>
        protected int col;
    #endregion

    #region コンストラクタ

        /// <summary>
        /// Stores the cell position and the mask string; maskStr is an inherited field, used during
        /// conversion.
        /// </summary>
        public GridByteStringMonitorViewLogicImpl(string cmdKey, int byteNo,
            CmdDataManagerImpl dataMan, int row, int col, String maskStr)
            : base(cmdKey, byteNo, dataMan)
        {
            this.row = row;
            this.col = col;
            this.maskStr = maskStr;
        }
    #endregion
        /// <summary>
        /// Calls to this method are left out unless the TEST symbol is defined.
        /// </summary>
        [Conditional("TEST")]
        protected void SetTestInfo(IGridView ctrl)
        {
        }

        /// <summary>
        /// ビューを更新する。
        /// </summary>
        /// <param name="ctrl">パラメータ</param>
        /// <returns>成功 / 失敗</returns>
        public override bool Update(object ctrl)
        {
            // Cleared so that any failure reported below belongs to this call.
            lastError = 0;

            // モニタ値取得
            int byteData = dataMan.GetByte(cmdKey, byteNo);

            // エラーチェック
            if (dataMan.LastError != 0)
            {
                // The byte value alone does not signal failure, so the data manager's LastError is
                // checked after the read.
                this.lastError = dataMan.LastError;
                return false;
            }

            string val = ConvertToViewData(byteData);

            // 値を書き換え文字列に変換
            String buf = ChangeValueString(val);

            // ChangeValueString reports failure through lastError rather than a return value.
            if (lastError != 0)
            {
                return false;
            }

            bool result = true;

            // A control that is not an IGridView gets nothing written, and the method returns
            // true.
            if (ctrl is IGridView)
            {
                result = ((IGridView)ctrl).SetTextMatrix(row, col, buf);
            }

            return result;
        }
        
        /// <summary>
        /// エラーコードを更新します。
        /// </summary>
        /// <param name="errorCode">現在のエラーコード</param>
        /// <returns>エラーコードをGainTuningToolの基準に戻した値</returns>
        private int GetLastError(int errorCode)
        {
            // For example, 290 becomes 290 + 402653184 + 42139648 = 444793122.
            return errorCode + 402653184 + 42139648;
        }

        /// <summary>
        /// エラーコードを設定します。
        /// </summary>
        /// <param name="errorCode">セットしたいエラーコード</param>
        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }
    }
}
