using System;
using System.Collections;

namespace VT1Lib
{
	/// <summary>
	/// Resource-table entry of a history grid (keyed by the grid's name): its size and the texts
	/// of its fixed cells, keyed "row-col".
	/// </summary>
	public class GridEditViewInfo
	{
		private int rows;
		private int cols;
		private int fixedRows;
		private int fixedCols;
		private Hashtable fixedTexts;

		public GridEditViewInfo(int rows, int cols, int fixedRows, int fixedCols, Hashtable fixedTexts)
		{
			this.rows = rows;
			this.cols = cols;
			this.fixedRows = fixedRows;
			this.fixedCols = fixedCols;
			this.fixedTexts = fixedTexts;
		}

		public int Rows
		{
			get { return rows; }
		}

		public int Cols
		{
			get { return cols; }
		}

		public int FixedRows
		{
			get { return fixedRows; }
		}

		public int FixedCols
		{
			get { return fixedCols; }
		}

		/// <summary>Text of a cell in the fixed (heading) rows; empty when none is set.</summary>
		public string GetFixedRowResource(int row, int col)
		{
			return row < fixedRows ? GetText(row, col) : "";
		}

		/// <summary>Text of a cell in the fixed (heading) columns; empty when none is set.</summary>
		public string GetFixedColResource(int row, int col)
		{
			return col < fixedCols ? GetText(row, col) : "";
		}

		private string GetText(int row, int col)
		{
			string text = fixedTexts == null ? null : fixedTexts[row + "-" + col] as string;
			return text ?? "";
		}
	}
}
