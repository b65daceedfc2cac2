/*
 * Looks up a view by the stored name in the document on each run, casts it to IEditMenuView and
 * returns the result of its InitializeParts method. The constructor only stores the document and
 * the view manager name, so that name must resolve to a document property when DoFunction runs.
 * AddLogic and CheckSetLogic always succeed, so no logic has to be attached before the function is
 * used.
 */
using System.Windows.Forms;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// GridViewインスタンスの初期化機能
    /// </summary>
    public class GridViewInitValueFunctionImpl: IFunction, IAddLogic, ILastError, IMemoryRelease
    {
        /// <summary>ベリファイファイルを初期化をするまでに処理を中止したか</summary>
        protected bool breakOperation;

        /// <summary>エラーコード</summary>
        protected int lastError;

        /// <summary>ドキュメントインスタンス</summary>
        protected IDocument doc;

        /// <summary>ベリファイファイルインスタンスViewManager名称</summary>
        protected string viewManName = "";

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="doc">ドキュメントインスタンス</param>
        /// <param name="viewManName">viewManager名称</param>
        public GridViewInitValueFunctionImpl(IDocument doc, string viewManName)
        {
            this.doc = doc;
            this.viewManName = viewManName;
        }

        /// <summary>
        /// ロジックを追加する
        /// </summary>
        /// <param name="key">呼び出しキー</param>
        /// <param name="o">追加ロジックオブジェクト</param>
        /// <returns>追加結果</returns>
        public bool AddLogic(string key, object o)
        {
            // Always returns true and stores nothing, whatever key and object are passed.
            return true;
        }

        /// <summary>
        /// ベリファイファイルを初期化するまでに、ユーザーがベリファイファイルの編集を処理を中止したか
        /// </summary>
        public bool BreakOperation
        {
            // The value is only kept for callers. DoFunction does not consult it.
            get { return this.breakOperation; }
            set { this.breakOperation = value; }
        }

        /// <summary>
        /// ロジックセットの妥当性を判定
        /// </summary>
        /// <returns>判定結果(true:満足、false:不足)</returns>
        public bool CheckSetLogic()
        {
            // Always returns true, so the set counts as complete even when no logic was added.
            return true;
        }

        /// <summary>
        /// GridViewの初期化処理を行います。
        /// </summary>
        /// <returns>実行結果(true:成功、false:失敗)</returns>
        public bool DoFunction()
        {
            // lastError is reset on every run. A false result from InitializeParts leaves it at 0.
            this.lastError = 0;

            // The view is fetched afresh on each call. A missing property or one of another type
            // throws out of this method, because nothing catches it here.
            return ((IEditMenuView)this.doc.GetProperty(this.viewManName)).InitializeParts();
        }

        /// <summary>
        /// 直近のエラーを取得
        /// </summary>
        public int LastError
        {
            get { return this.lastError; }
        }

        /// <summary>
        /// 拡張エラーコードを取得
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        /// <returns>拡張エラーコード</returns>
        private int GetLastError(int errorCode)
        {
            // For example, code 290 (0x122) becomes 0x18000000 + 0x02A30000 + 0x122 = 0x1AA30122.
            return errorCode + 0x18000000 + 0x02A30000;
        }

        /// <summary>
        /// 拡張エラーコードを設定
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }

        #region IMemoryRelease メンバ

        /// <summary>
        /// ロジック生成したオブジェクトを開放する。
        /// </summary>
        public virtual void MemoryRelease()
        {
            MemoryRelease release = new MemoryRelease();
            // MemRelease receives this instance. A new helper is created for each release call.
            release.MemRelease(this);
        }

        #endregion

    }
}
