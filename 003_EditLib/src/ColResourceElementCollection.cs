/*
 * Ordered list of resource elements for one column, applied to a column container. Add appends
 * without checks; UpdateAllResource calls each element's UpdateResource with the column in
 * insertion order and stops at the first failure, copying that element's LastError.
 */
using System.Collections.Generic;
using MEXE02CommonLib;

namespace EditLib
{
    /// <summary>
    /// 列のリソースの集合です。
    /// </summary>
    public class ColResourceElementCollection : ILastError, IMemoryRelease
    {
        //==============================
        // フィールド
        //==============================
        /// <summary>
        /// 最終エラーを保持しています。
        /// </summary>
        private int lastError;

        /// <summary>
        /// 集合を保持しています。
        /// </summary>
        private List<ColResourceElement> collection;

        //==============================
        // メソッド
        //==============================
        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public ColResourceElementCollection()
        {
            // lastError starts at the int default of 0.
            collection = new List<ColResourceElement>();
        }

        /// <summary>
        /// リソースを追加します。
        /// </summary>
        /// <param name="resource">リソース</param>
        /// <returns>成否</returns>
        public bool Add(ColResourceElement resource)
        {
            // Duplicates are accepted; a null element would only fail later, when
            // UpdateAllResource calls it.
            ClearLastError();
            collection.Add(resource);
            return true;
        }

        /// <summary>
        /// 全てのリソースを更新します。
        /// </summary>
        /// <param name="col">列</param>
        /// <param name="target">割当対象</param>
        /// <returns>成否</returns>
        public bool UpdateAllResource(Col col, IColContainer target)
        {
            // Clearing first means a true result always leaves LastError at 0.
            ClearLastError();

            foreach (ColResourceElement element in collection)
            {
                // An empty collection returns true without touching the target; elements applied
                // before a failing one stay applied.
                if (!element.UpdateResource(col, target))
                {
                    lastError = element.LastError;
                    return false;
                }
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
            return errorCode + 134217728 + 6160384;
        }
    }
}
