/*
 * Keeps the per-cell resources for a target, at most one per coordinate, and applies them all to a
 * cell container. AddCellResource refuses a resource whose coordinate matches one already held;
 * UpdateCellResource walks the list in insertion order and stops at the first cell that fails,
 * keeping that cell's error code.
 */
using System.Collections.Generic;
using MEXE02CommonLib;

namespace EditLib
{
    /// <summary>
    /// セルのリソース集合クラスです。
    /// </summary>
    public class CellResourceCollection : ILastError, IMemoryRelease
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
        private List<CellResource> collection;

        //==============================
        // メソッド
        //==============================
        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public CellResourceCollection()
        {
            ClearLastError();
            collection = new List<CellResource>();
        }

        /// <summary>
        /// リソースを追加します。
        /// </summary>
        /// <param name="resource">リソース</param>
        /// <returns>成否</returns>
        public bool AddCellResource(CellResource resource)
        {
            // A linear scan through HasSameCoordinate, so adding n resources costs on the order of
            // n squared comparisons; on a match the list stays unchanged and false is returned.
            if (collection.Exists(delegate(CellResource item)
                {
                    return item.HasSameCoordinate(resource);
                }))
            {
                // The enum value is shifted by the class offset: a code of 1 would become 1 +
                // 134217728 + 5701632 = 139919361.
                SetLastError((int)CELL_RESOURCE_ERROR.SAME_COORDINATE_REGISTERED);
                return false;
            }

            collection.Add(resource);
            // lastError is not cleared on success, so LastError carries meaning only after a false
            // return.
            return true;
        }

        /// <summary>
        /// セルの更新を行います。
        /// </summary>
        /// <param name="target">割当対象</param>
        /// <returns>成否</returns>
        public bool UpdateCellResource(ICellContainer target)
        {
            foreach (CellResource resource in collection)
            {
                // Cells updated before a failure stay updated, and the remaining cells are not
                // touched.
                if (!resource.UpdateCellResource(target))
                {
                    lastError = resource.LastError;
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
            return errorCode + 134217728 + 5701632;
        }
    }
}
