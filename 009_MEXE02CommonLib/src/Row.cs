/*
 * Wraps a row number for flow and page parts. Offset shifts a Row in place, while the two-argument
 * constructor and GenerateOffsetedRow build a new one; for example, row 3 offset by 2 gives 5 and
 * the original stays 3.
 */
namespace MEXE02CommonLib
{
    /// <summary>
    /// <para>フローパート、ページパートの行を表現する構造体</para>
    /// <para>行(row)の値が行を表す</para>
    /// </summary>
    public class Row
    {
        private int row;

        public Row(int row)
        {
            this.row = row;
        }

        public Row(int row, Row offset)
        {
            this.row = row + offset.row;
        }

        /// <summary>
        /// Compares the numbers only, so two distinct objects with equal rows count as the same.
        /// </summary>
        public bool Same(Row row)
        {
            return this.row == row.row;
        }

        /// <summary>
        /// <para>オフセットだけ行をずらす</para>
        /// <para>例: offset = 2(2行下にスライド)</para>
        /// </summary>
        /// <param name="offset">Offset.</param>
        public void Offset(Row offset)
        {
            this.row += offset.row;
        }

        public int Value()
        {
            return row;
        }

        // 指定したRowをオフセットしてRow型を生成する。
        public Row GenerateOffsetedRow(Row row)
        {
            Row r = new Row(this.row);
            r.Offset(row);
            return r;
        }
    }
}
