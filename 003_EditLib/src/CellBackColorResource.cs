/*
 * Applies one stored background colour to the cell at a given coordinate of a cell container, as
 * one element of a cell's set of resources. UpdateResource hands the colour to the container's
 * UpdateCellBackColor; on failure it copies the container's LastError into the inherited lastError
 * and returns false, and the element collection passes that code upward.
 */
using MEXE02CommonLib;
using System.Drawing;

namespace EditLib
{
    /// <summary>
    /// 背景色リソースクラスです。
    /// </summary>
    public class CellBackColorResource : CellResourceElement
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
        public CellBackColorResource(Color color)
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
            if (!target.UpdateCellBackColor(coordinate, color))
            {
                lastError = target.LastError;
                return false;
            }

            return true;
        }
    }
}
