/*
 * Applies one stored foreground colour to the cell at a given coordinate of a cell container, as
 * one element of a cell's set of resources. UpdateResource calls the container's
 * UpdateCellForeColor; when that fails, the container's LastError is copied into the inherited
 * lastError and false goes back to the element collection.
 */
using MEXE02CommonLib;
using System.Drawing;

namespace EditLib
{
    /// <summary>
    /// 前景色リソースクラスです。
    /// </summary>
    public class CellForeColorResource : CellResourceElement
    {
        //==============================
        // フィールド
        //==============================
        /// <summary>
        /// 色を保持しています。
        /// </summary>
        private Color color;

        //==============================
        // メソッド
        //==============================
        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="color">色</param>
        public CellForeColorResource(Color color)
        {
            this.color = color;
        }

        /// <summary>
        /// リソースを更新します。
        /// </summary>
        /// <param name="coordinate">座標</param>
        /// <param name="target">割当対象</param>
        /// <returns>成否</returns>
        public override bool UpdateResource(Coordinate coordinate, ICellContainer target)
        {
            if (!target.UpdateCellForeColor(coordinate, color))
            {
                lastError = target.LastError;
                return false;
            }

            return true;
        }
    }
}
