/*
 * Reads a resource definition element into a GridEditViewResourceManager2 stored in the document
 * under its "keyname" attribute. Parse creates and registers the manager, attaches the document's
 * default tooltip wrapper if there is one, prepares util and then calls base.Parse. ParseGridRes
 * is bound to "gridres" children and turns each child's attributes into fixed row and column names
 * and tooltips on that manager. Fixed names can be given one at a time, or as a prefix with a
 * numeric range.
 */
using MEXE02CommonLib;
using System;
using System.Xml;

namespace EditLib
{
	public class GridEditViewResourceManager2ParserImpl : GridEditViewResourceManagerBaseParserImpl
	{
		public GridEditViewResourceManager2ParserImpl() : base()
		{
			parseElementTable.Add("gridres", new ParseElement(ParseGridRes));
		}

		public override bool Parse(XmlElement element)
		{
			lastError = 0;
			string keyName = element.GetAttribute("keyname");
			if (keyName.Equals(""))
			{
				SetLastError(290);
				return false;
			}
			// Stored in the document before base.Parse runs, so the manager can be reached by its
			// key even if a later child fails.
			synthesisObject = new GridEditViewResourceManager2();
			bool result = doc.SetProperty(keyName, synthesisObject);
			if (!result)
			{
				lastError = doc.LastError;
				return result;
			}
			TextAutoWrapper textAutoWrapper = doc.GetProperty("DefaultToolTipAutoWrapper") as TextAutoWrapper;
			if (textAutoWrapper != null)
			{
				((ITextAutoWrapperSettable)synthesisObject).SetTextAutoWrapper(textAutoWrapper);
			}
			// Created before base.Parse because ParseGridRes uses util to convert tip text.
			util = new ParserUtil(doc);
			result = base.Parse(element);
			return result;
		}

		public override object GetParseSynsesisObject()
		{
			return synthesisObject;
		}

		protected virtual bool ParseGridRes(XmlElement element)
		{
			string fixedRow = element.GetAttribute("fixedrow");
			string fixedCol = element.GetAttribute("fixedcol");
			string rowTips = element.GetAttribute("rowtips");
			string colTips = element.GetAttribute("coltips");
			string fixedRowsPrefix = element.GetAttribute("fixedrows");
			string fixedColsPrefix = element.GetAttribute("fixedcols");
			string rows = element.GetAttribute("rows");
			string cols = element.GetAttribute("cols");
			string tips = element.GetAttribute("tips");
			string row = element.GetAttribute("row");
			string col = element.GetAttribute("col");
			string visibleText = element.GetAttribute("visible");
			// The "visible" attribute alone does not count: an element with none of the other
			// eleven attributes fails with 290.
			if (fixedRow.Equals("") && fixedCol.Equals("") && rowTips.Equals("") && colTips.Equals("") && fixedRowsPrefix.Equals("") && fixedColsPrefix.Equals("") && rows.Equals("") && cols.Equals("") && tips.Equals("") && row.Equals("") && col.Equals(""))
			{
				SetLastError(290);
				return false;
			}
			GridEditViewResourceManager2 gridEditViewResourceManager = (GridEditViewResourceManager2)synthesisObject;
			bool result = true;
			if (fixedRow != "")
			{
				// One "visible" value applies to both the fixed row and the fixed column of the
				// same element. Convert.ToBoolean accepts "true" or "false" in any case and throws
				// on other text.
				if (visibleText == "")
				{
					result = gridEditViewResourceManager.AddFixedRow(fixedRow);
				}
				else
				{
					bool visible = Convert.ToBoolean(visibleText);
					result = gridEditViewResourceManager.AddFixedRow(fixedRow, visible);
				}
			}
			if (result && fixedCol != "")
			{
				if (visibleText == "")
				{
					result = gridEditViewResourceManager.AddFixedCol(fixedCol);
				}
				else
				{
					bool visible = Convert.ToBoolean(visibleText);
					result = gridEditViewResourceManager.AddFixedCol(fixedCol, visible);
				}
			}
			// Each later step runs only while result is still true.
			if (result && rowTips != "")
			{
				result = gridEditViewResourceManager.AddRowTips(util.ConvertDecimalPoint(rowTips));
			}
			if (result && colTips != "")
			{
				result = gridEditViewResourceManager.AddColTips(util.ConvertDecimalPoint(colTips));
			}
			// A cell tip needs all three of tips, row and col. Convert.ToInt32 throws if row or
			// col is not numeric.
			if (result && !tips.Equals("") && !row.Equals("") && !col.Equals(""))
			{
				result = gridEditViewResourceManager.AddRowColTips(Convert.ToInt32(col), Convert.ToInt32(row), util.ConvertDecimalPoint(tips));
			}
			if (result && fixedRowsPrefix != "" && rows != "")
			{
				// For example, fixedrows="R" with rows="1-3" adds "R1", "R2" and "R3". A range
				// whose start is greater than its end adds nothing and still succeeds.
				int[] range = MakeArray(rows);
				if (range == null)
				{
					result = false;
				}
				else
				{
					for (int i = range[0]; i <= range[1]; i++)
					{
						string rowName = fixedRowsPrefix + i.ToString();
						result = gridEditViewResourceManager.AddFixedRow(rowName);
						if (!result)
						{
							break;
						}
					}
				}
			}
			if (result && fixedColsPrefix != "" && cols != "")
			{
				int[] range = MakeArray(cols);
				if (range == null)
				{
					result = false;
				}
				else
				{
					for (int j = range[0]; j <= range[1]; j++)
					{
						string colName = fixedColsPrefix + j.ToString();
						result = gridEditViewResourceManager.AddFixedCol(colName);
						if (!result)
						{
							break;
						}
					}
				}
			}
			// With the manager created in Parse, the Add calls return true, so a false result here
			// comes from MakeArray. Its code, 290 or 864, is replaced by 4113.
			if (!result)
			{
				SetLastError(4113);
			}
			return result;
		}

		protected virtual int[] MakeArray(string data)
		{
			int[] result;
			try
			{
				string[] parts = data.Split(new char[]
				{
					'-'
				});
				// Exactly one '-' is required. "2-5" gives {2, 5}, while "5" or "-1-3" split into
				// a count other than two and fail with 290.
				if (parts.Length != 2)
				{
					SetLastError(290);
					result = null;
				}
				else
				{
					int first = Convert.ToInt32(parts[0]);
					int last = Convert.ToInt32(parts[1]);
					result = new int[]
					{
						first,
						last
					};
				}
			}
			catch
			{
				// Non-numeric parts such as "a-b" make Convert.ToInt32 throw, and this is reported
				// as 864.
				SetLastError(864);
				result = null;
			}
			return result;
		}

		private int GetLastError(int errorCode)
		{
			return errorCode + 134217728 + 3473408;
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
