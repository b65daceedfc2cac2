namespace WaveLib
{
	/// <summary>
	/// Layout of one drawn item: its text cell (Row, Col, StrCount characters), the division row of
	/// its base line (RowPos) and the pixel margin around it that catches the mouse (CatchMargin).
	/// </summary>
	public class DrawDefaultInfo
	{
		private int row;
		private int col;
		private int strCount;
		private int rowPos;
		private int catchMargin;
		private string name;

		public DrawDefaultInfo(int row, int col, int strCount, int rowPos, int catchMargin, string name)
		{
			this.row = row;
			this.col = col;
			this.strCount = strCount;
			this.rowPos = rowPos;
			this.catchMargin = catchMargin;
			this.name = name;
		}

		public int Row
		{
			get { return this.row; }
		}

		public int Col
		{
			get { return this.col; }
		}

		public int StrCount
		{
			get { return this.strCount; }
		}

		public int RowPos
		{
			get { return this.rowPos; }
		}

		public int CatchMargin
		{
			get { return this.catchMargin; }
		}

		public string Name
		{
			get { return this.name; }
		}
	}
}
