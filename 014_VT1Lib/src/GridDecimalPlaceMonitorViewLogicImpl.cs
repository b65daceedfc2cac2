/*
 * Grid monitor view whose number of decimal places follows a second command. Each Update reads the
 * place count through decimalCmdKey. When the count differs from the inherited decimalPlaces,
 * Update stores the new count and clears the inherited format, then runs the base grid monitor
 * update.
 */
using System.Windows.Forms;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// 動的な小数点桁数に変化するモニタビュー。
    /// </summary>
    public class GridDecimalPlaceMonitorViewLogicImpl : GridMonitorViewLogicImpl
    {
        // 小数点以下桁数取得用コマンド
        protected readonly string decimalCmdKey; 

        /// <summary>
        /// GridDecimalPlaceMonitorViewLogicImpl の コンストラクタ
        /// </summary>
        /// <param name="cmdKey">命令キー</param>
        /// <param name="dataMan">データマネージャ</param>
        /// <param name="row">ビューの行</param>
        /// <param name="col">ビューの列</param>
        /// <param name="decimalPlaceCmdKy">小数点以下の桁数取得用コマンドキー</param>
        public GridDecimalPlaceMonitorViewLogicImpl(string cmdKey, CmdDataManagerImpl dataMan, int row, int col, string decimalPlaceCmdKy)
            :
            base(cmdKey, dataMan, row, col)
        {
            // The key is fixed at construction; the count it refers to is read again on every
            // Update.
            decimalCmdKey = decimalPlaceCmdKy;
        }


        /// <summary>
        /// 小数点以下の桁をこれで取得する
        /// </summary>
        /// <param name="ctrl">IGridViewインターフェースが必要</param>
        /// <returns>true:成功 false:失敗</returns>
        public override bool Update(object ctrl)
        {
            lastError = 0;

            // Read before the base update. On failure, the base update does not run and this call
            // writes nothing to the cell.
            int newDecimalPlaces = dataMan.GetValue(decimalCmdKey);
            if (dataMan.LastError != 0)
            {
                lastError = dataMan.LastError;
                return false;
            }

            // 桁数が変わってたらformatの桁数も変える
            if (decimalPlaces != newDecimalPlaces)
            {
                // For example, with decimalPlaces 1 and the command returning 2, places become 2
                // and format is cleared. An unchanged count keeps the existing format.
                decimalPlaces = newDecimalPlaces;
                format = ""; // 桁数が変わったから一回リセット
            }

            return base.Update(ctrl);
        }

        #region エラー処理

        /// <summary>
        /// Same code composition as the other view logic classes, using this class's source
        /// constant.
        /// </summary>
        private int GetLastError(int errorCode)
        {
            return errorCode +
                (int)LocalErrorManager.Source.GRID_DECIMAL_PLACE_MONITOR_VIEW_LOGIC +
                (int)ModuleErrorManager.ModuleId.MODULE_ID_VT1 +
                (int)HulftErrorManager.Kind.ERROR;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }

        #endregion
        
    }


}
