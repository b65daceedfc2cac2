/*
 * Keeps fixed header text per cell rather than per index. The fixed-row table maps a header row
 * and a column to text, and the fixed-column table maps a row and a header column, both keyed
 * "ROW"+row+"COL"+col from the raw strings. The three-argument Add methods also grow the header
 * counts and the span of data rows or columns seen. The FixedRows, FixedCols, Rows and Cols
 * properties report those counts less the hidden counts. The single-index GetFixedCol and
 * GetFixedRow read a parameter-name row or column from the inherited resourceTable and turn a data
 * index into a table lookup.
 */
using System;
using System.Collections;

namespace EditLib
{
	public class GridEditViewResourceManager3 : GridEditViewResourceManager2
	{
		protected int fixedRowsCount;
		protected int hiddenRowsCount;
		protected int rowsCount;
		protected int fixedColsCount;
		protected int hiddenColsCount;
		protected int colsCount;
		/// <summary>
		/// Keys use the strings as given, so "01" and "1" are separate entries.
		/// </summary>
		protected Hashtable fixedRowTable = new Hashtable();
		protected Hashtable fixedColTable = new Hashtable();
		protected Hashtable hiddenRowTable = new Hashtable();
		protected Hashtable hiddenColTable = new Hashtable();
		/// <summary>
		/// -1 means the value has not yet been read from resourceTable. The first read is cached,
		/// and later changes to the table are not picked up.
		/// </summary>
		protected int paramNameFixedCol = -1;
		protected int paramNameFixedRow = -1;
		/// <summary>
		/// Starts high so that the first index seen becomes the minimum.
		/// </summary>
		private int rowMin = 9999;
		private int colMin = 9999;
		private int rowMax;
		private int colMax;
		public GridEditViewResourceManager3() : base()
		{
		}

		public virtual void AddFixedRow(string fixedRow, string col, string text)
		{
			string key = "ROW" + fixedRow + "COL" + col;
			if (fixedRowTable.Contains(key))
			{
				fixedRowTable[key] = text;
			}
			else
			{
				fixedRowTable.Add(key, text);
			}
			// int.Parse runs after the text is stored, so a non-numeric index throws but leaves
			// the entry in the table.
			if (fixedRowsCount < int.Parse(fixedRow) + 1)
			{
				fixedRowsCount = int.Parse(fixedRow) + 1;
			}
			int colIndex = int.Parse(col);
			if (colMin > colIndex)
			{
				colMin = colIndex;
			}
			if (colMax <= colIndex)
			{
				colMax = colIndex + 1;
			}
			// For example, columns 2 and then 5 give colMin 2, colMax 6 and colsCount 4.
			if (colsCount < colMax - colMin)
			{
				colsCount = colMax - colMin;
			}
		}

		public virtual void AddFixedRow(string fixedRow, string col, string text, bool visible)
		{
			string key = "ROW" + fixedRow + "COL" + col;
			if (fixedRowTable.Contains(key))
			{
				fixedRowTable[key] = text;
			}
			else
			{
				fixedRowTable.Add(key, text);
			}
			// This overload stores the cell and marks it as hidden, but changes no count or range.
			if (!visible)
			{
				hiddenRowTable[key] = text;
			}
		}

		public virtual void AddFixedCol(string row, string fixedCol, string text)
		{
			string key = "ROW" + row + "COL" + fixedCol;
			if (fixedColTable.Contains(key))
			{
				fixedColTable[key] = text;
			}
			else
			{
				fixedColTable.Add(key, text);
			}
			if (fixedColsCount < int.Parse(fixedCol) + 1)
			{
				fixedColsCount = int.Parse(fixedCol) + 1;
			}
			int rowIndex = int.Parse(row);
			if (rowMin > rowIndex)
			{
				rowMin = rowIndex;
			}
			if (rowMax <= rowIndex)
			{
				rowMax = rowIndex + 1;
			}
			if (rowsCount < rowMax - rowMin)
			{
				rowsCount = rowMax - rowMin;
			}
		}

		public virtual void AddFixedCol(string row, string fixedCol, string text, bool visible)
		{
			string key = "ROW" + row + "COL" + fixedCol;
			if (fixedColTable.Contains(key))
			{
				fixedColTable[key] = text;
			}
			else
			{
				fixedColTable.Add(key, text);
			}
			if (!visible)
			{
				hiddenColTable[key] = text;
			}
		}

		public virtual string GetFixedCol(int row, int col)
		{
			string key = "ROW" + row.ToString() + "COL" + col.ToString();
			// A missing key yields null, which is passed on to ReplaceFixedItem, so the result can
			// be null rather than empty.
			return ReplaceFixedItem((string)fixedColTable[key]);
		}

		public override string GetFixedCol(int col)
		{
			string result = "";
			if (!resourceTable.ContainsKey("ParamNameRow"))
			{
				return result;
			}
			if (paramNameFixedRow == -1)
			{
				paramNameFixedRow = Convert.ToInt32(resourceTable["ParamNameRow"]);
			}
			// The data column is shifted past the header columns. With ParamNameRow 0 and
			// fixedColsCount 1, column 2 reads key "ROW0COL3".
			if (fixedRowTable.Count != 0 && col < fixedRowTable.Count && paramNameFixedRow < fixedRowsCount)
			{
				col += fixedColsCount;
				result = GetFixedRow(paramNameFixedRow, col);
			}
			return result;
		}

		public virtual Hashtable GetFixedColTable()
		{
			return fixedColTable;
		}

		public virtual string GetFixedRow(int row, int col)
		{
			string key = "ROW" + row.ToString() + "COL" + col.ToString();
			return ReplaceFixedItem((string)fixedRowTable[key]);
		}

		public override string GetFixedRow(int row)
		{
			string result = "";
			if (!resourceTable.ContainsKey("ParamNameCol"))
			{
				return result;
			}
			if (paramNameFixedCol == -1)
			{
				paramNameFixedCol = Convert.ToInt32(resourceTable["ParamNameCol"]);
			}
			if (fixedColTable.Count != 0 && row <= fixedColTable.Count - 1 && paramNameFixedCol < fixedColsCount)
			{
				// Works like GetFixedCol in the other direction: with ParamNameCol 0 and
				// fixedRowsCount 2, row 1 reads "ROW3COL0" from the fixed-column table.
				row += fixedRowsCount;
				result = GetFixedCol(row, paramNameFixedCol);
			}
			return result;
		}

		public virtual Hashtable GetFixedRowTable()
		{
			return fixedRowTable;
		}

		public override int FixedRows
		{
			get
			{
				return fixedRowsCount - hiddenRowsCount;
			}
		}

		public override int FixedCols
		{
			get
			{
				return fixedColsCount - hiddenColsCount;
			}
		}

		public virtual int Rows
		{
			get
			{
				return rowsCount - hiddenRowsCount;
			}
		}

		public virtual int Cols
		{
			get
			{
				return colsCount - hiddenColsCount;
			}
		}

		private int GetLastError(int errorCode)
		{
			return errorCode + 134217728 + 4784128;
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
