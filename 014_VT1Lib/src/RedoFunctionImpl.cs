/*
 * Performs a redo on the document's DataManager and reports that manager's error code. DoFunction
 * is the operation that does the work. AddLogic and CheckSetLogic always return false, and
 * BreakOperation only stores the flag it is given.
 */
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// リドゥ機能実装クラスです。
    /// </summary>
    public class RedoFunctionImpl : IFunction, IAddLogic, ILastError, IMemoryRelease
    {
        /// <summary>
        /// 中断命令です。
        /// </summary>
        private bool breakOperation;

        /// <summary>
        /// 最終エラーです。
        /// </summary>
        private int lastError;

        /// <summary>
        /// 操作ログマネージャです。
        /// </summary>
        private DataManager dMan;

        /// <summary>
        /// ドキュメントです。
        /// </summary>
        private IDocument doc;

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="doc">ドキュメントです。</param>
        public RedoFunctionImpl(IDocument doc) : base()
        {
            this.doc = doc;
            // The DataManager is fetched once, here, so it must already be a document property
            // when the function is created. A value of another type makes the cast throw.
            this.dMan = (DataManager)doc.GetProperty("DataManager");
        }

        public bool AddLogic(string key, object o)
        {
            return false;
        }

        public bool BreakOperation
        {
            get
            {
                return this.breakOperation;
            }
            set
            {
                this.breakOperation = value;
            }
        }

        public bool CheckSetLogic()
        {
            return false;
        }

        public bool DoFunction()
        {
            // lastError is reset on each call, so a success after a failure reports 0. On failure,
            // the DataManager's own code is copied.
            this.lastError = 0;
            bool b = this.dMan.Redo();
            if (! b)
            {
                this.lastError = this.dMan.LastError;
            }
            return b;
        }

        public int LastError
        {
            get
            {
                return this.lastError;
            }
        }

        /// <summary>
        /// 引数で指定されたエラー番号をエラーテーブルで定義された10進数のエラー検出値に変換します。
        /// </summary>
        /// <param name="errorCode">エラー番号です。</param>
        /// <returns>10進数のエラー検出値です。</returns>
        private int GetLastError(int errorCode)
        {
            return errorCode + 402653184 + 7208960;
        }

        /// <summary>
        /// 引数で指定されたエラー番号をエラーテーブルで定義された10進数のエラー検出値に変換して格納します。
        /// </summary>
        /// <param name="errorCode">エラー番号です。</param>
        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }

        /// <summary>
        /// メモリ解放処理を実行します。
        /// </summary>
        public virtual void MemoryRelease()
        {
            // Release is delegated to a MemoryRelease helper that receives this instance.
            MemoryRelease md = new MemoryRelease();
            md.MemRelease(this);
        }
    }
}
