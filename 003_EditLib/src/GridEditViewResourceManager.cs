/*
 * Holds header and tooltip resources for an editable grid. Fixed row and column names are kept in
 * insertion order, along with a list of those added as not visible, and FixedRows and FixedCols
 * count only the visible ones. Tooltips exist for whole rows, whole columns and single cells, and
 * GetCellTips picks the most specific one, optionally wrapped by the inherited textAutoWrapper.
 * Row, column and cell resource collections are filled through the Add*Resource methods and later
 * applied to a grid view by UpdateGridResource.
 */
using System;
using System.Collections;
using MEXE02CommonLib;

namespace EditLib
{
	public class GridEditViewResourceManager : ResourceManager
	{
		protected const string CELLKEY_ROW = "ROW";
		protected const string CELLKEY_COL = "COL";
		protected ArrayList fixedCols;
		/// <summary>
		/// Names of fixed columns added with visible false. Each is also in fixedCols, so FixedCols
		/// is the difference of the two counts.
		/// </summary>
		protected ArrayList hiddenCols;
		protected ArrayList fixedRows;
		protected ArrayList hiddenRows;
		protected ArrayList colTips;
		protected ArrayList rowTips;
		/// <summary>
		/// Cell tips are keyed as "ROW"+row+"COL"+col; for example, row 2, column 3 gives
		/// "ROW2COL3".
		/// </summary>
		protected Hashtable rowColTips;
		protected CellResourceCollection cellResources = new CellResourceCollection();
		protected RowResourceCollection rowResources = new RowResourceCollection();
		protected ColResourceCollection colResoruces = new ColResourceCollection();
		public GridEditViewResourceManager():base()
		{
			fixedCols = new ArrayList();
			hiddenCols = new ArrayList();
			fixedRows = new ArrayList();
			hiddenRows = new ArrayList();
			colTips = new ArrayList();
			rowTips = new ArrayList();
			rowColTips = new Hashtable();
		}

		public virtual bool AddFixedCol(string fixedCol)
		{
			fixedCols.Add(fixedCol);
			return true;
		}

		public virtual bool AddFixedCol(string fixedCol, bool visible)
		{
			fixedCols.Add(fixedCol);
			if (!visible)
			{
				hiddenCols.Add(fixedCol);
			}
			return true;
		}

		public virtual bool AddFixedRow(string fixedRow)
		{
			fixedRows.Add(fixedRow);
			return true;
		}

		public virtual bool AddFixedRow(string fixedRow, bool visible)
		{
			fixedRows.Add(fixedRow);
			if (!visible)
			{
				hiddenRows.Add(fixedRow);
			}
			return true;
		}

		public virtual bool AddColTips(string colTip)
		{
			// Real newlines and then the two-character sequence backslash-n both become "\r\n".
			// For example, a, backslash, n, b becomes "a", CRLF, "b".
			string value = colTip.Replace("\n", "\r\n");
			value = value.Replace("\\n", "\r\n");
			colTips.Add(value);
			return true;
		}

		public virtual bool AddRowTips(string rowTip)
		{
			string value = rowTip.Replace("\n", "\r\n");
			value = value.Replace("\\n", "\r\n");
			rowTips.Add(value);
			return true;
		}

		public virtual bool AddRowColTips(int col, int row, string rowColTip)
		{
			string text = "ROW" + row.ToString() + "COL" + col.ToString();
			string value = rowColTip.Replace("\n", "\r\n");
			value = value.Replace("\\n", "\r\n");
			// A repeated cell keeps only the last tip.
			if (rowColTips.ContainsKey(text))
			{
				rowColTips[text] = value;
			}
			else
			{
				rowColTips.Add(text, value);
			}
			return true;
		}

		public virtual string GetFixedCol(int col)
		{
			string result = "";
			// Only the upper bound is checked, so an index past the end returns the empty string.
			if (fixedCols.Count != 0 && col <= fixedCols.Count - 1)
			{
				result = (string)fixedCols[col];
			}
			return result;
		}

		public virtual ArrayList GetFixedCols()
		{
			// Returns the internal list itself, so changes made by the caller affect this manager.
			return fixedCols;
		}

		public virtual string GetFixedRow(int row)
		{
			string result = "";
			if (fixedRows.Count != 0 && row <= fixedRows.Count - 1)
			{
				result = (string)fixedRows[row];
			}
			return result;
		}

		public virtual ArrayList GetFixedRows()
		{
			return fixedRows;
		}

		public virtual string GetCellTips(int col, int row)
		{
			string result = "";
			string key = "ROW" + row.ToString() + "COL" + col.ToString();
			// Lookup order is cell, then row, then column. A cell tip hides a row tip, and a row
			// tip hides every column tip on that row.
			if (rowColTips.Count != 0 && rowColTips.ContainsKey(key))
			{
				result = (string)rowColTips[key];
			}
			else if (rowTips.Count != 0 && row <= rowTips.Count - 1)
			{
				result = (string)rowTips[row];
			}
			else if (colTips.Count != 0 && col <= colTips.Count - 1)
			{
				result = (string)colTips[col];
			}
			// Without a wrapper the tip is returned as stored; otherwise BreakText wraps it using
			// the inherited autoWrapLength.
			if (textAutoWrapper == null)
			{
				return result;
			}
			return textAutoWrapper.BreakText(result, autoWrapLength);
		}

		public virtual int FixedCols
		{
			get
			{
				// For example, AddFixedCol("A") and AddFixedCol("B", false) give two fixed columns
				// with one hidden, so FixedCols is 1.
				return fixedCols.Count - hiddenCols.Count;
			}
		}

		public virtual int FixedRows
		{
			get
			{
				return fixedRows.Count - hiddenRows.Count;
			}
		}

		public bool AddCellResource(CellResource resource)
		{
			if (!cellResources.AddCellResource(resource))
			{
				lastError = cellResources.LastError;
				return false;
			}
			return true;
		}

		public bool AddRowResource(RowResource resource)
		{
			if (!rowResources.AddRowResource(resource))
			{
				lastError = rowResources.LastError;
				return false;
			}
			return true;
		}

		public bool AddColResource(ColResource resource)
		{
			if (!colResoruces.AddColResource(resource))
			{
				lastError = colResoruces.LastError;
				return false;
			}
			return true;
		}

		public virtual bool UpdateGridResource(IUpdatableGrid view)
		{
			// Rows, then columns, then cells are applied. The first failure stops the sequence,
			// leaves the earlier updates on the view and copies that collection's error.
			if (!rowResources.UpdateRowResource(view))
			{
				lastError = rowResources.LastError;
				return false;
			}
			if (!colResoruces.UpdateColResource(view))
			{
				lastError = colResoruces.LastError;
				return false;
			}
			if (!cellResources.UpdateCellResource(view))
			{
				lastError = cellResources.LastError;
				return false;
			}
			return true;
		}

		private int GetLastError(int errorCode)
		{
			return errorCode + 134217728 + 655360;
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
