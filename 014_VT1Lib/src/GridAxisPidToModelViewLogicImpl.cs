using System;
using System.Collections;

using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// Grid cell showing the model connected on an axis: the product/slider ID read by cmdKey
	/// (or, when the value of cmdKey2 has a swapcommandkey entry, by that command) is looked up
	/// in the sysdef table ("PPPPSSSS" hex). While cmdKey2 reads swapValue the cell shows swapRes.
	/// </summary>
	public class GridAxisPidToModelViewLogicImpl : GridModeChangeResrouceViewLogicImpl
	{
		protected Hashtable swapCmdKeyTable = new Hashtable();
		protected Hashtable seriesNameTable = new Hashtable();

		public GridAxisPidToModelViewLogicImpl(string cmdKey, string cmdKey2, CmdDataManagerImpl dataMan, int row, int col, string unit, string format, string swapRes, int swapValue)
			: base(cmdKey, cmdKey2, dataMan, row, col, unit, format, swapRes, swapValue)
		{
		}

		public virtual void AddSwapCmdKeyTable(int value, string commandKey)
		{
			swapCmdKeyTable[value] = commandKey;
		}

		public virtual bool AddSeriesNameTable(string key, string name)
		{
			if (seriesNameTable.ContainsKey(key))
			{
				lastError = 385 + 0x18000000 + 0x04590000;
				return false;
			}
			seriesNameTable.Add(key, name);
			return true;
		}

		/// <summary>The name registered for the ID read from the axis, or "" when none is.</summary>
		protected string GetSeriesName()
		{
			string key = cmdKey;
			if (!cmdKey2.Equals(""))
			{
				int mode = ReadValue(cmdKey2);
				if (swapCmdKeyTable.ContainsKey(mode))
				{
					key = (string)swapCmdKeyTable[mode];
				}
			}
			int id = ReadValue(key);
			return lastError != 0 ? "" : seriesNameTable[id.ToString("X8")] as string ?? "";
		}

		protected override string GetText()
		{
			if (!cmdKey2.Equals("") && ReadValue(cmdKey2) == swapValue && lastError == 0)
			{
				return swapRes;
			}
			string name = GetSeriesName();
			return (format.Equals("") ? name : string.Format(format, name)) + unit;
		}
	}
}
