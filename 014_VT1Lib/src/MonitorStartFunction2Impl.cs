/*
 * Monitor start function that calls EnableDisable on a MonitorDisableLogicImpl every time, before
 * running the inherited start. AddLogic keeps such a logic object and passes any other object to
 * the base class. CheckSetLogic requires this object before running the base checks, and
 * DoFunction relies on that check having passed.
 */
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// Monitor開始処理クラス2
    /// </summary>    
    public class MonitorStartFunction2Impl : MonitorStartFunctionImpl
    {
        /// <summary>
        /// Set only through AddLogic and null until then.
        /// </summary>
        protected MonitorDisableLogicImpl monitorDisableLgc;        // モニタ機能無効化ロジックホルダ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataMan">引継データマネージャ</param>
        public MonitorStartFunction2Impl(BasicDataManager dataMan)
            : base(dataMan)
        {
        }

        /// <summary>
        /// ロジック引継ぎメソッド
        /// </summary>
        /// <param name="key">キー</param>
        /// <param name="o">派生ロジック</param>
        /// <returns>true：成功、false：失敗</returns>
        public override bool AddLogic(string key, object o)
        {
            bool ret = true;
            // A later MonitorDisableLogicImpl replaces an earlier one, and the key is ignored for
            // it.
            if (o is MonitorDisableLogicImpl)
            {
                monitorDisableLgc = (MonitorDisableLogicImpl)o;
                ret = true;
            }
            else
            {
                // 親メソッドを呼ぶ
                ret = base.AddLogic(key, o);
            }
            return ret;
        }

        /// <summary>
        /// ロジック引継ぎ確認メソッド
        /// </summary>
        /// <returns>true：成功、false：失敗</returns>
        public override bool CheckSetLogic()
        {
            // Checked before the base checks, so a missing disable logic reports code 800 as
            // 0x1BD40320 whatever else is missing.
            if (monitorDisableLgc == null)
            {
                // monitorDisableLgcが登録されていない場合
                SetLastError(800);
                return false;
            }
            
            // 引継ぎ登録されたロジッククラスの登録を確認
            bool ret = base.CheckSetLogic();
            if (ret == false)
            {
                // 失敗した時、エラー情報をコピー
                lastError = this.LastError;
            }
            // Returns the base result, so both this class's logic and the base class's logic must
            // be present.
            return ret;
        }

        /// <summary>
        /// モニタ開始処理メソッド
        /// </summary>
        /// <returns>true：成功、false：失敗</returns>
        public override bool DoFunction()
        {
            // 最終エラー情報を初期化
            lastError = 0;

            // EEPROMが有効な場合、MONENが無効とする
            // EEPROMが常時有効なので、いつも実行
            monitorDisableLgc.EnableDisable();

            // 親メソッドのDoFunctionを実行
            return base.DoFunction();
        }

        // 最終エラーコードレベル取得メソッド
        private int GetLastError(int errorCode)
        {
            // The prefix is 0x1BD40000; 800 (0x320) becomes 0x1BD40320.
            return errorCode + 0x18000000 + 0x03D40000;
        }

        // 最終エラーコードレベルのセットメソッド
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
