/*
 * Ordered list of resource elements for one cell, applied one after another to a cell container at
 * a given coordinate. Add appends without any check, and UpdateAllResource calls each element's
 * UpdateResource in insertion order, stopping at the first failure and taking that element's error
 * code.
 */
using System.Collections.Generic;
using MEXE02CommonLib;

namespace EditLib
{
    /// <summary>
    /// リソース集合クラスです。
    /// </summary>
    public class CellResourceElementCollection : ILastError, IMemoryRelease
    {
        //==============================
        // フィールド
        //==============================
        /// <summary>
        /// 最終エラーを保持します。
        /// </summary>
        private int lastError;

        /// <summary>
        /// 集合を保持しています。
        /// </summary>
        private List<CellResourceElement> collection;

        //==============================
        // メソッド
        //==============================
        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public CellResourceElementCollection()
        {
            ClearLastError();
            collection = new List<CellResourceElement>();
        }

        /// <summary>
        /// リソースを追加します。
        /// </summary>
        /// <param name="element">リソース</param>
        /// <returns>成否</returns>
        public bool Add(CellResourceElement element)
        {
            ClearLastError();
            // Duplicates are accepted; a null element would only fail later, when
            // UpdateAllResource calls it.
            collection.Add(element);

            return true;
        }

        /// <summary>
        /// 全てのリソースを更新します。
        /// </summary>
        /// <param name="coordinate">座標</param>
        /// <param name="target">割当対象</param>
        /// <returns>成否</returns>
        public bool UpdateAllResource(Coordinate coordinate, ICellContainer target)
        {
            // Clearing first means a true result always leaves LastError at 0.
            ClearLastError();

            foreach (CellResourceElement element in collection)
            {
                // An empty collection returns true without touching the target; on a failure the
                // elements already applied stay applied.
                if (!element.UpdateResource(coordinate, target))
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
            return errorCode + 134217728 + 5832704;
        }
    }
}
