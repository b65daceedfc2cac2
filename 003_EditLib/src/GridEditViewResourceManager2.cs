/*
 * Extends the grid resource manager so that fixed row and column names pass through an optional
 * replacement function when they are read. The stored names never change. SetFixedColReplaceTable
 * installs the function, and it then applies to both rows and columns.
 */
using System;
using System.Collections;

namespace EditLib
{
	public class GridEditViewResourceManager2 : GridEditViewResourceManager
	{
		/// <summary>
		/// When null, names are returned exactly as stored.
		/// </summary>
		protected Func<string, string> _replaceFunc;
		public GridEditViewResourceManager2():base()
		{
		}

		public override string GetFixedCol(int col)
		{
			string result = "";
			if (fixedCols.Count != 0 && col <= fixedCols.Count - 1)
			{
				result = ReplaceFixedItem((string)fixedCols[col]);
			}
			return result;
		}

		public override ArrayList GetFixedCols()
		{
			return ReplaceFixedItem(fixedCols);
		}

		public override string GetFixedRow(int row)
		{
			string result = "";
			if (fixedRows.Count != 0 && row <= fixedRows.Count - 1)
			{
				result = ReplaceFixedItem((string)fixedRows[row]);
			}
			return result;
		}

		public override ArrayList GetFixedRows()
		{
			return ReplaceFixedItem(fixedRows);
		}

		public virtual void SetFixedColReplaceTable(Func<string, string> replacefunc)
		{
			_replaceFunc = replacefunc;
		}

		public virtual string ReplaceFixedItem(string fixedText)
		{
			if (_replaceFunc == null)
			{
				return fixedText;
			}
			return _replaceFunc(fixedText);
		}

		public virtual ArrayList ReplaceFixedItem(ArrayList fixedText)
		{
			// With no function, the internal list itself is returned. Otherwise a new list of
			// replaced names is built, leaving fixedCols and fixedRows untouched.
			if (_replaceFunc == null)
			{
				return fixedText;
			}
			ArrayList arrayList = new ArrayList(fixedText.Count);
			foreach (string item in fixedText)
			{
				arrayList.Add(_replaceFunc(item));
			}
			return arrayList;
		}

		private int GetLastError(int errorCode)
		{
			return errorCode + 134217728 + 3407872;
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
