/*
 * Applies one stored picture as the background image of the cell at a given coordinate of a cell
 * container, as one element of a cell's set of resources. UpdateResource passes the picture to the
 * container's UpdateCellBackgroundImage; on failure the container's LastError becomes this
 * element's lastError and false is returned to the element collection.
 */
using MEXE02CommonLib;

namespace EditLib
{
    /// <summary>
    /// 背景画像リソースクラスです。
    /// </summary>
    internal class CellBackgroundImageReosurce : CellResourceElement
    {
        //==============================
        // フィールド
        //==============================
        /// <summary>
        /// 画像を保持しています。
        /// </summary>
        private Picture pict;

        //==============================
        // メソッド
        //==============================
        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="pict">画像</param>
        public CellBackgroundImageReosurce(Picture pict)
        {
            this.pict = pict;
        }

        /// <summary>
        /// リソースを更新します。
        /// </summary>
        /// <param name="coordinate">座標</param>
        /// <param name="target">割当対象</param>
        /// <returns>成否</returns>
        public override bool UpdateResource(Coordinate coordinate, ICellContainer target)
        {
            if (!target.UpdateCellBackgroundImage(coordinate, pict))
            {
                lastError = target.LastError;
                return false;
            }

            return true;
        }
    }
}
