/*
 * Runs the gain-tuning parameter function for the offline edit area. It first reflects the offline
 * data through an OnlineDataManageLogic and then continues with the inherited monitor-start
 * behaviour. AddLogic routes each keyed logic through logicTable to a private setter.
 * CheckSetLogic requires both the data logic and the monitor logic to be set. Setting the monitor
 * logic also fixes the polling type to Normal.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
    /*
     * <summary>ゲインチューニング機能のIFunction実装クラス(オフライン編集エリア用)。</summary>
     * <history>Rev0.1 2009/01/30</history>
     */
    public class GainTuningParameterOfflineFunctionImpl : MonitorStartFunctionImpl
    {
    #region メンバ

        /// <summary>オンライン編集エリアのデータマネージャロジック</summary>
        protected OnlineDataManageLogic onlineDataManageLogic;
        /// <summary>
        /// Maps each accepted key to the setter that stores its logic; only the two keys added in
        /// the constructor are accepted.
        /// </summary>
        protected Hashtable logicTable = new Hashtable();

    #endregion

    #region コンストラクタ
        /// <summary>
        /// オフライン編集エリア用の機能を生成する場合のコンストラクタ。
        /// </summary>
        /// <param name="dataMan">対象となるオフラインデータマネージャ</param>
        public GainTuningParameterOfflineFunctionImpl(BasicDataManager dataMan)
            : base(dataMan)
        {
            logicTable.Add("OnlineDataManageLogic", new SetLogic(SetOnlineDataManageLogic));
            logicTable.Add("MonitorLogic", new SetLogic(SetMonitorLogic));
        }
    #endregion

    #region 内部メソッド
        private delegate void SetLogic(Object o);

        /// <summary>
        /// 引数に応じて、各ロジックをセットします。
        /// </summary>
        /// <param name="key">機能名</param>
        /// <param name="o">ロジック</param>
        /// <returns>成功 / 失敗</returns>
        public override bool AddLogic(string key, object o)
        {
            // A null logic or an unknown key gives error 800 in this class's range. A repeated key
            // replaces the logic stored earlier.
            if (o != null && logicTable.ContainsKey(key))
            {
                ((SetLogic)this.logicTable[key])(o);
            }
            else
            {
                SetLastError(800);
                return false;
            }

            return true;
        }

        /// <summary>
        /// ロジック情報が全て設定できているかどうかを判定します。
        /// </summary>
        /// <returns>true：設定完了 / false：設定されていないものがある。</returns>
        public override bool CheckSetLogic()
        {
            bool result = true;

            // Both logics must be present before DoFunction, which calls onlineDataManageLogic
            // without a null check.
            if (this.onlineDataManageLogic == null
                || this.monitorLgc == null)
            {
                SetLastError(800);
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Reflects the offline data first. If that fails, the base monitor start is skipped and
        /// the logic's own error code is kept.
        /// </summary>
        public override bool DoFunction()
        {
            this.lastError = 0;

            // オフライン編集エリアの反映
            if (this.onlineDataManageLogic.ReflectionOfflineData() == false)
            {
                this.lastError = onlineDataManageLogic.LastError;
                return false;
            }

            return base.DoFunction();
        }

        private void SetOnlineDataManageLogic(Object o)
        {
            this.onlineDataManageLogic = (OnlineDataManageLogic)o;

        }

        private void SetMonitorLogic(Object o)
        {
            // monitorLgc and pollingType are inherited fields. Normal is set again each time a
            // monitor logic is assigned.
            this.monitorLgc = (MonitorLogic)o;

            // モニタタイプを設定する。
            this.pollingType = MonitorLogic.PollingType.Normal;
        }

        /// <summary>
        /// エラーコードを更新します。
        /// </summary>
        /// <param name="errorCode">現在のエラーコード</param>
        /// <returns>エラーコードをGainTuningToolの基準に戻した値</returns>
        private int GetLastError(int errorCode)
        {
            // For example, 800 becomes 800 + 402653184 + 38076416 = 440730400.
            return errorCode + 402653184 + 38076416;
        }

        /// <summary>
        /// エラーコードを設定します。
        /// </summary>
        /// <param name="errorCode">セットしたいエラーコード</param>
        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }
        #endregion
    }
}
