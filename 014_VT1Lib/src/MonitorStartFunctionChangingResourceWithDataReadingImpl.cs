/*
 * Start function that reads data through a CmdReadMultiLogic, has the data manager's view manager
 * switch resources, refreshes the view, and then runs the base start. Each step stops at its first
 * failure. Errors whose low 16 bits appear in swapMessageCodeTbl are replaced by the mapped code
 * under this class's prefix. It needs cmdReadLgc to be supplied through AddLogic, and dataMan to
 * be a DataManagerBaseImpl whose ViewManager is a BaseViewManager2Impl.
 */
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// リソース切替監視モード開始処理(1プロトコル＋１資源切替)
    /// </summary>
    /// <remarks>
    /// 戻り値は成功(true)/失敗(false)。
    /// 失敗時にLastErrorのメソッドで最終エラーコードを取得できます。
    /// 成功時にはLastErrorはクリアされません。
    /// </remarks>
    public class MonitorStartFunctionChangingResourceWithDataReadingImpl : MonitorStartFunctionImpl
    {
        // データ取得コマンドキーの格納スペース
        protected CmdReadMultiLogic cmdReadLgc;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dataMan">リソースマップを持ったデータマネージャー</param>
        public MonitorStartFunctionChangingResourceWithDataReadingImpl(BasicDataManager dataMan)
            : base(dataMan)
        {
        }

        /// <summary>
        /// ロジック引継ぎメソッド
        /// </summary>
        /// <param name="key">キー</param>
        /// <param name="o">派生ロジック</param>
        /// <returns>true：成功、false：失敗</returns>
        /// <remarks>
        /// 用意しているメンバー変数に対して、それぞれ引き継ぎ実行する。
        /// </remarks>
        public override bool AddLogic(string key, object o)
        {
            // 引継メソッドを呼ぶ
            bool ret = true;
            // A later CmdReadMultiLogic replaces an earlier one; other objects go to the base
            // class.
            if (o is CmdReadMultiLogic)
            {
                cmdReadLgc = (CmdReadMultiLogic)o;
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
        /// <remarks>
        /// 引き継がれた派生ロジッククラスの確認を行う。
        /// </remarks>
        public override bool CheckSetLogic()
        {
            // null異常
            if (cmdReadLgc == null)
            {
                // cmdReadLgcが登録されていない場合
                SetLastError(800);
                // Missing read logic reports 0x1B430320 (800 plus the prefix) before the base
                // checks run.
                return false;
            }
            return base.CheckSetLogic();
        }

        /// <summary>
        /// 監視モード開始処理メソッド
        /// </summary>
        /// <returns>true：成功、false：失敗</returns>
        /// <remarks>
        /// コンストラクタで登録されているデータマネージャからリソースコードを取得し、
        /// コンストラクタで登録されているビューマネージャに該当するリソースを読み出させ、
        /// デフォルト監視モードのモード開始処理を行う。
        /// </remarks>
        public override bool DoFunction()
        {
            // Cleared first, so a successful run leaves the code at 0 unless the base start sets
            // it.
            lastError = 0;
            // The read has to succeed before the resource switch.
            if (cmdReadLgc.ReadData() == false)
            {
                // DoFunctionが失敗のとき
                lastError = cmdReadLgc.LastError;
                // 返還テーブルにある場合
                if (swapMessageCodeTbl.ContainsKey(lastError & 0xFFFF) == true)
                {
                    // 返還テーブルの値を未設定中を除いてエラーコードにセット
                    lastError = GetLastError((int)swapMessageCodeTbl[lastError & 0xFFFF]);
                }
                // Only the low 16 bits are used for the lookup. For example, 0x1A2B0005 is looked
                // up as 0x0005; if it maps to 7, lastError becomes 0x1B430007, and otherwise the
                // original code stays.
                return false;
            }
            // 読み出したコマンドキーで資源切り替えを実行する

            // 自物のビューマネージャの切替メソッドを呼ぶ
            BaseViewManager2Impl viewMan = (BaseViewManager2Impl)((DataManagerBaseImpl)dataMan).ViewManager;
            // The view manager is reached through the data manager on each call, not stored in
            // this object.
            if (viewMan.ChangeResource() == false)
            {
                // DoFunctionが失敗のとき
                lastError = viewMan.LastError;
                // 返還テーブルにある場合
                if (swapMessageCodeTbl.ContainsKey(lastError & 0xFFFF) == true)
                {
                    // 返還テーブルの値を未設定中を除いてエラーコードにセット
                    lastError = GetLastError((int)swapMessageCodeTbl[lastError & 0xFFFF]);
                }
                // Same code translation as the read step, applied to the view manager's error.
                return false;
            }
            // 切り替え完了により、最終更新により、手動で画面更新するのでUpdateViewを実行する
            viewMan.UpdateView();

            // 親メソッドのDoFunctionを実行
            return base.DoFunction();
        }

        // 最終エラーコードレベル取得メソッド
        private int GetLastError(int errorCode)
        {
            // The prefix is 0x1B430000; 800 becomes 0x1B430320.
            return errorCode + 0x18000000 + 0x03430000;
        }

        // 最終エラーコードレベルのセットメソッド
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
