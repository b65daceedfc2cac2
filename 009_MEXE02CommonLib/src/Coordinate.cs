/*
 * Pairs a Row and a Col to address a grid cell. IsSame compares both parts by value rather than by
 * reference. GenerateMovedCoordinate builds a new coordinate from offset copies and leaves this
 * one's Col untouched.
 */
namespace MEXE02CommonLib
{
	/// <summary>
	/// 行と列で表すセルの座標
	/// </summary>
	public class Coordinate
	{
		private Row row;
		private Col col;

		public Coordinate(Row row, Col col)
		{
			this.row = row;
			this.col = col;
		}

		public Row Row
		{
			get { return row; }
		}

		public Col Col
		{
			get { return col; }
		}

		public bool IsSame(Coordinate coordinate)
		{
			return row.Same(coordinate.row) && col.Same(coordinate.col);
		}

		/// <summary>
		/// この座標を原点として、指定座標だけずらした座標を生成する。例: (1,1) に (2,3) で (3,4)
		/// </summary>
		public Coordinate GenerateMovedCoordinate(Coordinate offset)
		{
			return new Coordinate(row.GenerateOffsetedRow(offset.row), col.GenerateOffsetedCol(offset.col));
		}
	}
}
