/*
 * Holds one cell coordinate together with the resource elements, such as colours or images, to
 * apply to that cell, and forwards updates to them. AddResource appends to a
 * CellResourceElementCollection; UpdateCellResource passes the stored coordinate and the target
 * container to that collection, which applies the elements in insertion order. Each public
 * operation clears lastError first and copies the collection's code on a false result, so
 * LastError describes only the last call. The coordinate comparisons let CellResourceCollection
 * refuse a second entry for the same cell.
 */
using MEXE02CommonLib;

namespace EditLib
{
    /// <summary>
    /// 座標に合致するセルのリソースクラスです。
    /// </summary>
    public class CellResource : ILastError, IMemoryRelease
    {
        //==============================
        // フィールド
        //==============================
        /// <summary>
        /// 最終エラーを保持します。
        /// </summary>
        private int lastError;

        /// <summary>
        /// 対象の座標を保持しています。
        /// </summary>
        private Coordinate coordinate;

        /// <summary>
        /// セルのリソース集合を保持しています。
        /// </summary>
        private CellResourceElementCollection resourceElementCollection;

        //==============================
        // メソッド
        //==============================
        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="coordinate">対象の座標</param>
        public CellResource(Coordinate coordinate)
        {
            ClearLastError();
            this.coordinate = coordinate;
            resourceElementCollection = new CellResourceElementCollection();
        }

        /// <summary>
        /// 対象となる座標と比較します。
        /// </summary>
        /// <param name="checkCoordinate">比較する座標</param>
        /// <returns>一致判定</returns>
        public bool IsOwnCoordinate(Coordinate checkCoordinate)
        {
            // The coordinate comparison is left entirely to Coordinate.IsSame.
            return this.coordinate.IsSame(checkCoordinate);
        }

        /// <summary>
        /// 対象となるセルリソースと比較します。
        /// </summary>
        /// <param name="cell">比較するセル</param>
        /// <returns>一致判定</returns>
        public bool HasSameCoordinate(CellResource cell)
        {
            // The other resource's private coordinate is read directly, so cell must not be null.
            return this.coordinate.IsSame(cell.coordinate);
        }

        /// <summary>
        /// リソースを追加します。
        /// </summary>
        /// <param name="resource">リソース</param>
        /// <returns>成否</returns>
        public bool AddResource(CellResourceElement resource)
        {
            ClearLastError();

            // With the collection's Add as shown, which always returns true, adding here always
            // succeeds.
            if(!resourceElementCollection.Add(resource))
            {
                lastError = resourceElementCollection.LastError;
                return false;
            }

            return true;
        }

        /// <summary>
        /// セルの更新を行います。
        /// </summary>
        /// <param name="target">割当対象</param>
        /// <returns>成否</returns>
        public bool UpdateCellResource(ICellContainer target)
        {
            ClearLastError();

            // Stops at the first element that fails; elements before it have already been applied
            // to the target, and the failing element's code becomes lastError.
            if (!resourceElementCollection.UpdateAllResource(coordinate, target))
            {
                lastError = resourceElementCollection.LastError;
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
            return errorCode + 134217728 + 5636096;
        }
    }
}
