/*
 * Holds one column count, set at construction and changeable later through the public setter.
 */
namespace MEXE02CommonLib
{
    /// <summary>
    /// 編集グリッドで表示する列数を管理します（ドキュメントプロパティ "ColumnsShowManager"）。
    /// </summary>
    public class ColumnsShowManagerImpl
    {
        public ColumnsShowManagerImpl(int colShow)
        {
            // Stored as given, with no range check on zero or negative counts.
            this.ColShow = colShow;
        }

        /// <summary>
        /// 表示列数
        /// </summary>
        public int ColShow { get; set; }
    }
}
