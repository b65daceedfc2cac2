/*
 * Keeps column resources, at most one per column as judged by ColResource.IsSameCol, and applies
 * them all to a column container. AddColResource refuses a second resource for a column already
 * held. UpdateColResource runs in insertion order and stops at the first column whose update
 * fails, copying its LastError.
 */
using System.Collections.Generic;
using MEXE02CommonLib;

namespace EditLib
{
    /// <summary>
    /// 列のリソースの集合クラスです。
    /// </summary>
    public class ColResourceCollection : ILastError, IMemoryRelease
    {
        //==============================
        // フィールド
        //==============================
        /// <summary>
        /// 最終エラーを保持しています。
        /// </summary>
        private int lastError;

        /// <summary>
        /// コレクションを保持しています。
        /// </summary>
        private List<ColResource> collection;

        //==============================
        // メソッド
        //==============================
        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public ColResourceCollection()
        {
            // lastError starts at the int default of 0, and no method here resets it, so it keeps
            // the most recent failure's code.
            collection = new List<ColResource>();
        }

        /// <summary>
        /// 列の更新を行います。
        /// </summary>
        /// <param name="view">割当対象</param>
        /// <returns>成否</returns>
        public bool UpdateColResource(IColContainer view)
        {
            // An empty collection returns true; columns updated before a failing one stay updated.
            foreach (ColResource item in collection)
            {
                if(!item.UpdateColResource(view))
                {
                    lastError = item.LastError;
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
        /// 列のリソースを追加します。
        /// </summary>
        /// <param name="colResource">列のリソース</param>
        /// <returns>成否</returns>
        public bool AddColResource(ColResource colResource)
        {
            // Each held item is asked through IsSameCol whether it covers the same column; a match
            // leaves the list unchanged.
            if (collection.Exists(delegate(ColResource item)
                {
                    return item.IsSameCol(colResource);
                }))
            {
                // The enum value is shifted by the class offset: a code of 1 would become 1 +
                // 134217728 + 6029312 = 140247041.
                SetLastError((int)COL_RESOURCE_ERROR.SAME_COL_REGISTERED);
                return false;
            }

            collection.Add(colResource);
            return true;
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
            return errorCode + 134217728 + 6029312;
        }
    }
}
