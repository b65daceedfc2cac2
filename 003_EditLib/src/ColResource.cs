using MEXE02CommonLib;

namespace EditLib
{
    /// <summary>
    /// 列のリソースクラスです。
    /// </summary>
    public class ColResource : ILastError, IMemoryRelease
    {
        //==============================
        // フィールド
        //==============================
        /// <summary>
        /// 列を保持します。
        /// </summary>
        private Col col;

        /// <summary>
        /// 最終エラーを保持しています。
        /// </summary>
        private int lastError;

        /// <summary>
        /// 列のリソースの集合を保持しています。
        /// </summary>
        private ColResourceElementCollection collection;

        //==============================
        // メソッド
        //==============================
        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="col">列</param>
        public ColResource(Col col)
        {
            this.col = col;
            // lastError is not set in the constructor and starts at the default 0.
            collection = new ColResourceElementCollection();
        }

        /// <summary>
        /// 指定した列に一致しているか確認します。
        /// </summary>
        /// <param name="colResource">比較する列</param>
        /// <returns>一致判定</returns>
        public bool IsSameCol(ColResource colResource)
        {
            // Columns are matched with the == operator on Col, so the result depends on how Col
            // defines equality.
            return this.col == colResource.col;
        }

        /// <summary>
        /// リソースを追加します。
        /// </summary>
        /// <param name="resource">リソース</param>
        /// <returns>成否</returns>
        public bool AddResource(ColResourceElement resource)
        {
            ClearLastError();

            // This add always returns true, but the check stays so a failure from the collection
            // would still be passed on.
            if (!collection.Add(resource))
            {
                lastError = collection.LastError;
                return false;
            }

            return true;
        }

        /// <summary>
        /// 列の更新を行います。
        /// </summary>
        /// <param name="target">割当対象</param>
        /// <returns>成否</returns>
        public bool UpdateColResource(IColContainer target)
        {
            ClearLastError();

            // Every element gets the same column; the first failure stops the rest and its code is
            // copied up.
            if(!collection.UpdateAllResource(col, target))
            {
                lastError = collection.LastError;
                return false;
            }

            return true;
        }

        /// <summary>
        /// メモリを開放します。
        /// </summary>
        public void MemoryRelease()
        {
            new MemoryRelease().MemRelease(this);
        }

        /// <summary>
        /// 最終エラーです。
        /// </summary>
        public int LastError
        {
            get { return lastError; }
        }

        /// <summary>
        /// エラーをクリアします。
        /// </summary>
        private void ClearLastError()
        {
            lastError = 0;
        }

        /// <summary>
        /// エラーをセットします。
        /// </summary>
        /// <param name="errorCode">エラー</param>
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }

        /// <summary>
        /// エラーを取得します。
        /// </summary>
        /// <param name="errorCode">エラー</param>
        /// <returns></returns>
        private int GetLastError(int errorCode)
        {
            // The offset is 0x8000000 plus 0x5B0000.
            return errorCode + 134217728 + 5963776;
        }
    }
}
