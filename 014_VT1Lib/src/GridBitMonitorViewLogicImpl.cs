/*
 * Shows one monitored bit as text in a fixed grid cell. Update reads the bit from the data manager
 * and inverts it when the active level is 0. It then turns the value into display text through the
 * inherited conversions and writes it to the row and column given at construction.
 */
using VTCommonLib;
using MEXE02CommonLib;

namespace VT1Lib
{
    public class GridBitMonitorViewLogicImpl : BitMonitorViewLogicImpl
    {
        /// <summary>行</summary>
        protected int row;
        /// <summary>列</summary>
        protected int col;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="cmdKey">見るコマンド名</param>
        /// <param name="bitNo">見るビットナンバー</param>
        /// <param name="activeLevel">有効レベル</param>
        /// <param name="dataMan">データマネージャ</param>
        /// <param name="row">行</param>
        /// <param name="col">列</param>
        public GridBitMonitorViewLogicImpl(string cmdKey, int bitNo, int activeLevel, CmdDataManagerImpl dataMan, int row, int col)
            : base(cmdKey, bitNo, activeLevel, dataMan)
        {
            this.row = row;
            this.col = col;
        }
        /// <summary>
        /// テストサーバ用のSetテストコール
        /// </summary>
        /// <param name="ctrl"></param>
        [System.Diagnostics.Conditional("TEST")]
        protected void SetTestInfo(IGridView ctrl)
        {

        }

        /// <summary>
        /// ビット監視値更新
        /// 引数ctrlのSetTextMatrixメソッドを見ているコマンドのビット値の照合結果で呼んでいる
        /// </summary>
        /// <param name="ctrl">グリッドコントロール</param>
        /// <returns>処理結果, false= 失敗 true= 成功</returns>
        public override bool Update(object ctrl)
        {
            // Cleared first, so a nonzero value after the conversions below can only come from
            // them.
            lastError = 0;
            int val = dataMan.GetBit(cmdKey, bitNo);
            // A read error from the data manager is passed on as this object's error, and no cell
            // is written.
            if (dataMan.LastError != 0)
            {
                lastError = dataMan.LastError;
                return false;
            }
            // 有効レベル==0でLow側
            if (activeLevel == 0)
            {
                // Only the inverted lowest bit survives: 0 gives 1, 1 gives 0, and 2 gives 1
                // because ~2 ends in a 1 bit.
                val = (~val) & 0x00000001;
            }
            string text = ChangeValueString(ConvertToViewData(val));
            if (lastError != 0)
            {
                return false;
            }
            bool result = true;

            // A control that is not an IGridView is left alone and the call still succeeds;
            // otherwise the grid's own result is returned.
            if (ctrl is IGridView)
            {
                result = ((IGridView)ctrl).SetTextMatrix(row, col, text);
            }
            return result;
        }

        /// <summary>
        /// エラーコードをlastErrorに設定できる形に変換
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        /// <returns>lastErrorに設定できる形に変換</returns>
        private int GetLastError(int errorCode)
        {
            // Example: code 1 becomes 0x19FB0001; the low 16 bits keep the code.
            return errorCode + 0x18000000 + 0x01FB0000;
        }

        /// <summary>
        /// エラー設定
        /// </summary>
        /// <param name="errorCode">lastErrorにエラーコードを設定</param>
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
