/*
 * Parses a grid resource XML element into a GridEditViewResourceManager, registers it in the
 * document under its key name and fills it from child elements. The gridres, fixedcol and rowtips
 * elements are mapped to handlers that add header texts, row ranges, unit labels and layered
 * tooltip texts. SetDocument must be called before Parse, because Parse uses the document for
 * registration, for the tooltip wrapper and for the parser utility.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using MEXE02CommonLib;

namespace WaveLib
{
	public class GridEditViewResourceManagerParserImpl : Parser2Impl, IDocumentSetter
	{
		protected IDocument doc = null;
		
		protected Dictionary<int, int> rowCountupList = new Dictionary<int, int>();// 同じ行に複数固定値をparseするために必要。
		/// <summary>
		/// Counts the fixedcol elements seen for each column index.
		/// </summary>
		protected Dictionary<int, int> colCountupList = new Dictionary<int, int>();// 同じ列に複数固定値をparseするために必要。
		
		public GridEditViewResourceManagerParserImpl() : base()
		{
			parseElementTable.Add("gridres", new ParseElement(ParseGridRes));
			parseElementTable.Add("fixedcol", new ParseElement(ParseFixedCol));
			parseElementTable.Add("rowtips", new ParseElement(ParseRowTips));
		}

		public void SetDocument(IDocument doc)
		{
			this.doc = doc;
			base.xmlRootPath = doc.XmlRootPath;
		}

		public override bool Parse(XmlElement element)
		{
			lastError = 0;
			string keyname = element.GetAttribute("keyname");
			string vdataman = element.GetAttribute("vdataman");
			if(keyname.Equals("") || vdataman.Equals(""))
			{
				SetLastError(290);
				return false;
			}
			
			// The manager is registered before the child elements are parsed, so it exists in the
			// document even if a later child fails.
			synthesisObject = new GridEditViewResourceManager(doc, vdataman);
			
			bool ret  = doc.SetProperty(keyname, synthesisObject);
			if(ret == false)
			{
				lastError = ((ILastError)doc).LastError;
				return ret;
			}
			
			// The wrapper is optional; without it, tooltip layers are returned unwrapped.
			TextAutoWrapper textAutoWrapper = doc.GetProperty("DefaultToolTipAutoWrapper") as TextAutoWrapper;
			if(textAutoWrapper != null)
			{
				((ITextAutoWrapperSettable)synthesisObject).SetTextAutoWrapper(textAutoWrapper);
			}
			
			// Created before base.Parse because the element handlers use it to convert decimal
			// points.
			util = new ParserUtil(doc);
			
			ret =  base.Parse(element);
			
			return ret;
		}

		public override object GetParseSynsesisObject()
		{
			return synthesisObject;
		}
		
		private bool ParseRowTips(System.Xml.XmlElement element)
		{
			string content = element.GetAttribute("content");
			string row = element.GetAttribute("row");
			string supplement = element.GetAttribute("supplement");
			string reflection = element.GetAttribute("reflection");
			int iRow = 0;
			// The row value must be an integer but is only checked: each tip is appended, so its
			// index is its order among the rowtips elements.
			if (content.Equals("") || row.Equals("") || !int.TryParse(row, out iRow))
			{
				SetLastError(290);
				return false;
			}

			GridEditViewResourceManager resManager = (GridEditViewResourceManager)synthesisObject;

			bool ret = resManager.AddRowTips(util.ConvertDecimalPoint(content));
			if (ret)
			{
				// The supplement and reflection are added even when empty, so all three row lists
				// stay aligned by index.
				resManager.AddRowTipsSupplement(util.ConvertDecimalPoint(supplement));
				resManager.AddRowTipsReflection(reflection);
			}
			return ret;
		}


		private bool ParseFixedCol(System.Xml.XmlElement element)
		{
			string fixedColTxt = element.GetAttribute("text");
			string col = element.GetAttribute("col");
			string unitStr = element.GetAttribute("unittxt");
			string visible = element.GetAttribute("visible");
			
			int iCol = 0;
			if(fixedColTxt.Equals("") || col.Equals("") || !int.TryParse(col, out iCol))
			{
				SetLastError(290);
				return false;
			}
			
			GridEditViewResourceManager resManager = (GridEditViewResourceManager)synthesisObject;

			if (!string.IsNullOrEmpty(unitStr))
			{
				try
				{
					// For example, text "Gain" with unittxt "Hz" becomes "Gain " followed by the
					// left mark, "Hz" and the right mark from the resource table. Any exception
					// from the lookup fails the element with code 290.
					fixedColTxt = fixedColTxt + " " + resManager.ResourceTable["UnitTextLeftMark"]+ unitStr + resManager.ResourceTable["UnitTextRightMark"];
				}
				catch (System.Exception)
				{
					SetLastError(290);
					return false;
				}
			}
			
			if(colCountupList.ContainsKey(iCol) == false)
			{
				colCountupList.Add(iCol, 0);
			}
			
			if(visible == "")
			{
				resManager.AddFixedCol(fixedColTxt);
			}
			else
			{
				// Convert.ToBoolean accepts only the text true or false, ignoring case.
				bool boolval = Convert.ToBoolean(visible);
				resManager.AddFixedCol(fixedColTxt, boolval);
			}
			
			colCountupList[iCol]++;
			
			return true;
		}

		protected virtual bool ParseGridRes(System.Xml.XmlElement element)
		{
			string fixedRow = element.GetAttribute("fixedrow");
			string fixedCol = element.GetAttribute("fixedcol");
			string rowTips  = element.GetAttribute("rowtips");
			string colTips  = element.GetAttribute("coltips");
			
			string fixedRows  = element.GetAttribute("fixedrows");
			string fixedCols  = element.GetAttribute("fixedcols");
			string rows  = element.GetAttribute("rows");
			string cols  = element.GetAttribute("cols");
			
			string visible  = element.GetAttribute("visible");
			
			// At least one of the eight attributes must be present; visible applies to both
			// fixedrow and fixedcol.
			if(fixedRow.Equals("") && fixedCol.Equals("") && rowTips.Equals("") && colTips.Equals("")
			   && fixedRows.Equals("") && fixedCols.Equals("") && rows.Equals("") && cols.Equals(""))
			{
				SetLastError(290);
				return false;
			}
			
			GridEditViewResourceManager resManager = (GridEditViewResourceManager)synthesisObject;
			
			bool ret = true;
			
			if(fixedRow != "")
			{
				if(visible == "")
				{
					ret = resManager.AddFixedRow(fixedRow);
				}
				else
				{
					bool boolval = Convert.ToBoolean(visible);
					ret = resManager.AddFixedRow(fixedRow, boolval);
				}
			}
			
			if(ret && fixedCol != "")
			{
				if(visible == "")
				{
					ret = resManager.AddFixedCol(fixedCol);
				}
				else
				{
					bool boolval = Convert.ToBoolean(visible);
					ret = resManager.AddFixedCol(fixedCol, boolval);
				}
			}

			if(ret && rowTips != "")
			{
				ret = resManager.AddRowTips(util.ConvertDecimalPoint(rowTips));
			}

			if(ret && colTips != "")
			{
				ret = resManager.AddColTips(util.ConvertDecimalPoint(colTips));
			}
			
			if(ret && fixedRows != "" && rows != "")
			{
				// A range expands into numbered headers; fixedrows "R" with rows "1-3" adds "R1",
				// "R2" and "R3", and a start above the end adds nothing.
				int[] aryRow = MakeArray(rows);
				if(aryRow == null)
				{
					ret = false;
				}
				else
				{
					for(int i=aryRow[0]; i<=aryRow[1]; i++)
					{
						string fixedRowTxt = fixedRows + i;
						ret = resManager.AddFixedRow(fixedRowTxt);
						if(ret == false)
						{
							break;
						}
					}
				}
			}
			
			if(ret && fixedCols != "" && cols != "")
			{
				int[] aryCol = MakeArray(cols);
				if(aryCol == null)
				{
					ret = false;
				}
				else
				{
					for(int i=aryCol[0]; i<=aryCol[1]; i++)
					{
						string fixedColTxt = fixedCols + i;
						ret = resManager.AddFixedCol(fixedColTxt);
						if(ret == false)
						{
							break;
						}
					}
				}
			}
			
			if(ret == false)
			{
				// Any failure here replaces the more specific code that MakeArray may have set
				// with 865.
				SetLastError(865);
			}
			return ret;
		}
		
		/// <summary>
		/// Needs exactly two parts split at '-'. For example, "2-5" gives {2, 5}, while "5" or
		/// "-1-3" fails with code 290 and non-numeric parts fail with 864.
		/// </summary>
		protected virtual int[] MakeArray(string data)
		{
			try
			{
				string[] splitTmp = {};
				splitTmp = data.Split('-');
				if(splitTmp.Length != 2)
				{
					SetLastError(290);
					return null;
				}
				
				int strsn = Convert.ToInt32(splitTmp[0]);
				int endsn = Convert.ToInt32(splitTmp[1]);
				return new int[2]{strsn, endsn};
			}
			catch
			{
				SetLastError(864);
				return null;
			}
		}

		private int GetLastError(int errorCode)
		{
			return errorCode + 0x10000000 + 0xE30000;
		}
		
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
