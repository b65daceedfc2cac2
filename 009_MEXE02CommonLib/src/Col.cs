/*
 * Wraps a mutable column index for flow and page parts. Same compares values, and Offset adds
 * another Col's value in place. GenerateOffsetedCol offsets a copy instead, so a Col of 2 offset
 * by 3 yields a new Col of 5 while the original stays 2.
 */
namespace MEXE02CommonLib
{
	/// <summary>
	/// <para>フローパート、ページパートの列を表現する構造体</para>
	/// <para>列(col)の値が列を表す</para>
	/// </summary>
	public class Col
	{
		private int col;

		public Col(int col)
		{
			this.col = col;
		}

		public bool Same(Col col)
		{
			return this.col == col.col;
		}

		/// <summary>
		/// <para>オフセットだけ列をずらす</para>
		/// </summary>
		public void Offset(Col offset)
		{
			this.col += offset.col;
		}

		public int Value()
		{
			return col;
		}

		// 指定したColをオフセットしてCol型を生成する。
		public Col GenerateOffsetedCol(Col col)
		{
			Col c = new Col(this.col);
			c.Offset(col);
			return c;
		}
	}
}
