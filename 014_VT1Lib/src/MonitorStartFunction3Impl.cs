/*
 * Start function that only checks whether one fixed axis number is currently marked as a target in
 * the axis manager. It reports success or error code 5730 and does not run the base start.
 */
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// Monitor開始処理クラス3
    /// </summary>
    public class MonitorStartFunction3Impl : MonitorStartFunctionImpl
    {
        // 軸情報管理クラスホルダ
        protected AxisBankInfoManagerImpl axisInfoMan = null;
        // 操作軸番号格納領域
        protected int axis;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataMan">引継データマネージャ</param>
        /// <param name="axisInfoMan">引継軸情報マネージャ</param>
        /// <param name="axis">操作軸番号</param>
        public MonitorStartFunction3Impl(BasicDataManager dataMan, AxisBankInfoManagerImpl axisInfoMan, int axis)
            : base(dataMan)
        {
            this.axisInfoMan = axisInfoMan;
            // The axis number is used directly as an index into GetTargetAxis's list.
            this.axis = axis;
        }

        /// <summary>
        /// モニタ開始処理メソッド
        /// </summary>
        /// <returns>true：成功、false：失敗</returns>
        /// <remarks>
        /// 親メソッドに対して軸対象確認を行わせたものをオーバーライドする
        /// </remarks>
        public override bool DoFunction()
        {
            // 最終エラー情報を初期化
            lastError = 0;

            // 対象軸でない場合の確認
            if (axisInfoMan.GetTargetAxis()[axis] == false)
            {
                // The prefix is 0x1BD60000; 5730 (0x1662) becomes 0x1BD61662.
                SetLastError(5730);
                // An axis number outside the target list throws rather than returning false.
                return false;
            }

            // 正常、終了
            // 親を実行するとdataManが実行してしまうのでしない
            return true;
        }

        // 最終エラーコードレベル取得メソッド
        private int GetLastError(int errorCode)
        {
            // Composes this class's error codes with prefix 0x1BD60000.
            return errorCode + 0x18000000 + 0x03D60000;
        }

        // 最終エラーコードレベルのセットメソッド
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
