/*
 * Holds the header texts and tooltip texts for an editable grid and builds the tooltip for each
 * cell from several layers. Setup methods add header texts, row and column tips, reflection texts
 * and supplementary texts; each kind can be given per row, per column or for a single cell.
 * GetCellTips joins, in order, the basic row or column tip, the cell object's own tip from the
 * view data manager, the reflection text with its label and the supplementary text. Those text
 * layers are wrapped by the text auto wrapper when one is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MEXE02CommonLib;

namespace WaveLib
{
	public class GridEditViewResourceManager : ResourceManager
	{
		/// <summary>
		/// Looked up lazily from the document under vdataManName and cached only once it is found,
		/// so a missing entry is searched for again on each access.
		/// </summary>
		private IGetCellObject viewDataManWithICellInfo = null;
		private string vdataManName = "";
		private IDocument document = null;

		protected const string CELLKEY_ROW = "ROW";
		protected const string CELLKEY_COL = "COL";

		protected ArrayList fixedCols = new ArrayList();
		protected ArrayList hiddenCols = new ArrayList();
		protected ArrayList fixedRows = new ArrayList();
		protected ArrayList hiddenRows = new ArrayList();
		protected ArrayList colTips = new ArrayList();
		protected ArrayList rowTips = new ArrayList();
		
		protected Dictionary<string, string> rowColTipsSupplementaryTable = new Dictionary<string, string>(); // KEY：”ROWn”＋”COLn”、VALUE：補足説明文言
		List<string> rowTipsSupplementaryTable = new List<string>(); // INDEX：rowにより取得可れる補足説明文言（rowColTipsSupplementaryTableでキーが見つからない時は、さらにこちらを参照してください）
		List<string> colTipsSupplementaryTable = new List<string>(); // INDEX：colにより取得可れる補足説明文言（rowColTipsSupplementaryTableでキーが見つからない時は、さらにこちらを参照してください）
		
		protected Dictionary<string, string> rowColTipsReflectionTable = new Dictionary<string, string>(); // KEY：”ROWn”＋”COLn”、VALUE：反映想定情報文字
		List<string> rowTipsReflectionTable = new List<string>(); // INDEX：rowにより取得可れる反映想定情報文字（rowColTipsReflectionTableでキーが見つからない時は、さらにこちらを参照してください）
		List<string> colTipsReflectionTable = new List<string>(); // INDEX：colにより取得可れる反映想定情報文字（rowColTipsReflectionTableでキーが見つからない時は、さらにこちらを参照してください）

		public GridEditViewResourceManager(IDocument document, string vdataManName) : base()
		{
			this.document = document;
			this.vdataManName = vdataManName;
		}
		
		protected IGetCellObject ViewDataManWithICellInfo
		{
			get {
				if(viewDataManWithICellInfo == null)
				{
					object obj = document.GetProperty(vdataManName);
					if(obj is IGetCellObject)
					{
						viewDataManWithICellInfo = (IGetCellObject)obj;
					}
				}
				return viewDataManWithICellInfo;
			}
		}
		
		public virtual bool AddFixedCol(string fixedCol)
		{
			fixedCols.Add(fixedCol);
			return true;
		}

		/// <summary>
		/// A hidden column is kept in both lists, so it still takes up an index in GetFixedCol but
		/// is not counted by FixedCols.
		/// </summary>
		public virtual bool AddFixedCol(string fixedCol, bool visible)
		{
			fixedCols.Add(fixedCol);
			if(visible == false)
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
			if(visible == false)
			{
				hiddenRows.Add(fixedRow);
			}
			return true;
		}



		public virtual bool AddRowTipsSupplement(string supplementTxt)
		{
			// A '|' in the text first becomes "\n" and then "\r\n"; for example, "a|b" is stored
			// as "a\r\nb".
			rowTipsSupplementaryTable.Add(RemediationNewLineCode(supplementTxt.Replace("|", "\n")));
			return true;
		}
		
		public virtual bool AddColTipsSupplement(string supplementTxt)
		{
			colTipsSupplementaryTable.Add(RemediationNewLineCode(supplementTxt.Replace("|", "\n")));
			return true;
		}

		public virtual bool AddRowColTipsSupplement(int col, int row, string supplementTxt)
		{
			string supplementTip = RemediationNewLineCode(supplementTxt.Replace("|", "\n"));
			// Cell keys combine the row and then the column; row 2, column 3 gives "ROW2COL3". A
			// later text for the same cell replaces the earlier one.
			string key = CELLKEY_ROW + row.ToString() + CELLKEY_COL + col.ToString();
			if (rowColTipsSupplementaryTable.ContainsKey(key))
			{
				rowColTipsSupplementaryTable[key] = supplementTip;
			}
			else
			{
				rowColTipsSupplementaryTable.Add(key, supplementTip);
			}
			return true;
		}

		
		
		public virtual bool AddRowTipsReflection(string reflectionTxt)
		{
			rowTipsReflectionTable.Add(RemediationNewLineCode(reflectionTxt));
			return true;
		}
		
		public virtual bool AddColTipsReflection(string reflectionTxt)
		{
			colTipsReflectionTable.Add(RemediationNewLineCode(reflectionTxt));
			return true;
		}

		public virtual bool AddRowColTipsReflection(int col, int row, string reflectionTxt)
		{
			string key = CELLKEY_ROW + row.ToString() + CELLKEY_COL + col.ToString();
			string reflectionTip = RemediationNewLineCode(reflectionTxt);
			if (rowColTipsReflectionTable.ContainsKey(key))
			{
				rowColTipsReflectionTable[key] = reflectionTip;
			}
			else
			{
				rowColTipsReflectionTable.Add(key, reflectionTip);
			}
			return true;
		}

		
		
		
		protected string RemediationNewLineCode(string inputText)
		{
			// Turns both real line feeds and the two-character text backslash-n into "\r\n".
			return inputText.Replace("\n", "\r\n").Replace("\\n", "\r\n");
		}
		
		public virtual bool AddColTips(string colTip)
		{
			string tip = colTip.Replace("\n", "\r\n");
			tip = tip.Replace("\\n", "\r\n");
			colTips.Add(tip);
			return true;
		}

		public virtual bool AddRowTips(string rowTip)
		{
			string tip = rowTip.Replace("\n", "\r\n");
			tip = tip.Replace("\\n", "\r\n");
			rowTips.Add(tip);
			return true;
		}

		/// <summary>
		/// An index past the end gives "" instead of an error.
		/// </summary>
		public virtual string GetFixedCol(int col)
		{
			string retText = "";
			if(fixedCols.Count != 0)
			{
				if(col <= fixedCols.Count -1)
				{
					retText = (string)fixedCols[col];
				}
			}
			return retText;
		}
		
		public virtual System.Collections.ArrayList GetFixedCols()
		{
			// Returns the list itself, so any change a caller makes changes this manager's
			// headers.
			return fixedCols;
		}

		public virtual string GetFixedRow(int row)
		{
			string retText = "";
			if(fixedRows.Count != 0)
			{
				if(row <= fixedRows.Count -1)
				{
					retText = (string)fixedRows[row];
				}
			}
			return retText;
		}

		public virtual System.Collections.ArrayList GetFixedRows()
		{
			return fixedRows;
		}

		public virtual string GetCellTips(int col, int row)
		{
			string rowTip = GetCellTipsCore(col, row);

			if(ViewDataManWithICellInfo != null)
			{
				ICellInfo cellObj = (ICellInfo)viewDataManWithICellInfo.GetCellObject(col, row);
				if(cellObj != null)
				{
					string addTip = "";
					addTip = cellObj.GetCellTips(autoWrapLength);
					// The cell object's tip is added on a new line only when it is not empty.
					rowTip = (addTip == null || addTip == "") ? rowTip : rowTip + "\r\n" + addTip;
				}
			}
			
			// 反映想定情報取得
			string reflectionTip = GetCellTipsReflection(col, row);
			if (!string.IsNullOrEmpty(reflectionTip))
			{
				// The label is put in front of the reflection text; without a ReflectionLabelText
				// resource the text is shown bare.
				string reflectionLabel = (resourceTable.ContainsKey("ReflectionLabelText")) ? (string)resourceTable["ReflectionLabelText"] : "";
				rowTip += "\r\n" + reflectionLabel + reflectionTip;
			}
			
			// 補足説明取得
			string supplementTip = GetCellTipsSupplementary(col, row);
			if (!string.IsNullOrEmpty(supplementTip))
			{
				rowTip += "\r\n" + supplementTip;
			}
			
			return rowTip;
		}
		
		/// <summary>
		/// Looks first for a text for the exact cell, then by row index, then by column index. For
		/// example, with one row entry and row 1, the row index is out of range, so the column
		/// entry is used. Both branches give the same order; the first only skips the dictionary
		/// lookup when the dictionary is empty.
		/// </summary>
		protected virtual string GetCellTipsReflection(int col, int row)
		{
			string retText = "";
			
			if (rowColTipsReflectionTable.Count != 0)
			{
				string key = CELLKEY_ROW + row.ToString() + CELLKEY_COL + col.ToString();
				if (rowColTipsReflectionTable.ContainsKey(key))
				{
					retText = rowColTipsReflectionTable[key];
				}
				else if (rowTipsReflectionTable.Count != 0 && row <= rowTipsReflectionTable.Count - 1)
				{
					retText = rowTipsReflectionTable[row];
				}
				else if (colTipsReflectionTable.Count != 0 && col <= colTipsReflectionTable.Count - 1)
				{
					retText = colTipsReflectionTable[col];
				}
			}
			else
			{
				if (rowTipsReflectionTable.Count != 0 && row <= rowTipsReflectionTable.Count - 1)
				{
					retText = rowTipsReflectionTable[row];
				}
				else if (colTipsReflectionTable.Count != 0 && col <= colTipsReflectionTable.Count - 1)
				{
					retText = colTipsReflectionTable[col];
				}
			}
			
			if (textAutoWrapper == null)
			{
				return retText;
			}
			return textAutoWrapper.BreakText(retText, autoWrapLength);
		}
		
		protected virtual string GetCellTipsSupplementary(int col, int row)
		{
			string retText = "";

			if (rowColTipsSupplementaryTable.Count != 0)
			{
				string key = CELLKEY_ROW + row.ToString() + CELLKEY_COL + col.ToString();
				if (rowColTipsSupplementaryTable.ContainsKey(key))
				{
					retText = rowColTipsSupplementaryTable[key];
				}
				else if (rowTipsSupplementaryTable.Count != 0 && row <= rowTipsSupplementaryTable.Count - 1)
				{
					retText = rowTipsSupplementaryTable[row];
				}
				else if (colTipsSupplementaryTable.Count != 0 && col <= colTipsSupplementaryTable.Count - 1)
				{
					retText = colTipsSupplementaryTable[col];
				}
			}
			else
			{
				if (rowTipsSupplementaryTable.Count != 0 && row <= rowTipsSupplementaryTable.Count - 1)
				{
					retText = rowTipsSupplementaryTable[row];
				}
				else if (colTipsSupplementaryTable.Count != 0 && col <= colTipsSupplementaryTable.Count - 1)
				{
					retText = colTipsSupplementaryTable[col];
				}
			}

			if (textAutoWrapper == null)
			{
				return retText;
			}
			return textAutoWrapper.BreakText(retText, autoWrapLength);
		}
		
		/// <summary>
		/// A row tip wins over a column tip. This basic layer is not passed through the text auto
		/// wrapper.
		/// </summary>
		protected virtual string GetCellTipsCore(int col, int row)
		{
			string retText = "";
			if(rowTips.Count != 0 && row <= rowTips.Count -1)
			{
				retText = (string)rowTips[row];
			}
			else if(colTips.Count != 0 && col <= colTips.Count -1)
			{
				retText = (string)colTips[col];
			}
			return retText;
		}

		public virtual int FixedCols
		{
			get
			{
				// For example, three fixed columns with one hidden gives 2.
				return (fixedCols.Count - hiddenCols.Count);
			}
		}

		public virtual int FixedRows
		{
			get
			{
				return (fixedRows.Count - hiddenRows.Count);
			}
		}
		
		private int GetLastError(int errorCode)
		{
			return errorCode + 0x10000000 + 0xE40000;
		}
		
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
