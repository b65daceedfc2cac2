/*
 * Reads a resource definition into a GridEditViewResourceManager3 stored in the document under
 * "keyname". It then calls base.Parse once the default tooltip wrapper and util are in place.
 * ParseGridRes is bound to "gridres" children and places one header cell per element. That cell is
 * either a fixedrow with col and text, or a fixedcol with row and text, and it can come with row,
 * column or cell tooltips.
 */
using MEXE02CommonLib;
using System;
using System.Xml;

namespace EditLib
{
	public class GridEditViewResourceManager3ParserImpl : GridEditViewResourceManagerBaseParserImpl
	{
		public GridEditViewResourceManager3ParserImpl() : base()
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
			// Stored before base.Parse, so the document holds the manager even if a child element
			// fails.
			synthesisObject = new GridEditViewResourceManager3();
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
			string row = element.GetAttribute("row");
			string col = element.GetAttribute("col");
			string text = element.GetAttribute("text");
			string rowTips = element.GetAttribute("rowtips");
			string colTips = element.GetAttribute("coltips");
			string tips = element.GetAttribute("tips");
			string visibleText = element.GetAttribute("visible");
			// A header row cell needs its column and text, and a header column cell needs its row
			// and text. Both checks run before anything is stored.
			if (!fixedRow.Equals(""))
			{
				if (col.Equals("") || text.Equals(""))
				{
					SetLastError(290);
					return false;
				}
			}
			if (!fixedCol.Equals(""))
			{
				if (row.Equals("") || text.Equals(""))
				{
					SetLastError(290);
					return false;
				}
			}
			// At least one of row, col or tips must be present. An element with tips alone passes
			// this check yet adds nothing.
			if (row.Equals("") && col.Equals("") && tips.Equals(""))
			{
				SetLastError(290);
				return false;
			}
			GridEditViewResourceManager3 gridEditViewResourceManager = (GridEditViewResourceManager3)synthesisObject;
			bool result = true;
			// The manager's AddFixedRow and AddFixedCol overloads return nothing, so result
			// changes only through the tip calls.
			if (!fixedRow.Equals(""))
			{
				if (visibleText == "")
				{
					gridEditViewResourceManager.AddFixedRow(fixedRow, col, text);
				}
				else
				{
					bool visible = Convert.ToBoolean(visibleText);
					gridEditViewResourceManager.AddFixedRow(fixedRow, col, text, visible);
				}
				// A fixed-row element can add only a column tip, while a fixed-column element
				// below can add both kinds.
				if (colTips != "")
				{
					result = gridEditViewResourceManager.AddColTips(util.ConvertDecimalPoint(colTips));
				}
			}
			if (result && !fixedCol.Equals(""))
			{
				if (visibleText == "")
				{
					gridEditViewResourceManager.AddFixedCol(row, fixedCol, text);
				}
				else
				{
					bool visible = Convert.ToBoolean(visibleText);
					gridEditViewResourceManager.AddFixedCol(row, fixedCol, text, visible);
				}
				if (rowTips != "")
				{
					result = gridEditViewResourceManager.AddRowTips(util.ConvertDecimalPoint(rowTips));
				}
				if (result && colTips != "")
				{
					result = gridEditViewResourceManager.AddColTips(util.ConvertDecimalPoint(colTips));
				}
			}
			// Arguments are passed as column, then row, matching AddRowColTips.
			if (result && !tips.Equals("") && !row.Equals("") && !col.Equals(""))
			{
				result = gridEditViewResourceManager.AddRowColTips(Convert.ToInt32(col), Convert.ToInt32(row), util.ConvertDecimalPoint(tips));
			}
			// Any false result is reported as 4113.
			if (!result)
			{
				SetLastError(4113);
			}
			return result;
		}

		private int GetLastError(int errorCode)
		{
			return errorCode + 134217728 + 4849664;
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
