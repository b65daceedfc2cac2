using System;
using System.Collections.Generic;

using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// Grid cell showing the network-address name of a parameter of an axis: the series comes
	/// from the axis's product/slider ID (sysdef), the address from the parameter command
	/// (cmdKey3), and the name from the address manager's group "target" for that series.
	/// While the parameter reads swapValue the cell shows swapRes.
	/// </summary>
	public class GridAxisPidToNetAddressNameViewLogicImpl : GridAxisPidToModelViewLogicImpl
	{
		protected string cmdKey3;
		protected NetworkAddressManager addressMan;
		protected string target;

		public GridAxisPidToNetAddressNameViewLogicImpl(string cmdKey, string cmdKey2, string cmdKey3, CmdDataManagerImpl dataMan, int row, int col, string unit, string format, string swapRes, int swapValue)
			: base(cmdKey, cmdKey2, dataMan, row, col, unit, format, swapRes, swapValue)
		{
			this.cmdKey3 = cmdKey3;
		}

		public virtual void SetAddressManager(NetworkAddressManager addressMan, string target)
		{
			this.addressMan = addressMan;
			this.target = target;
		}

		protected override string GetText()
		{
			int address = ReadValue(cmdKey3);
			if (lastError != 0)
			{
				return "";
			}
			if (!swapRes.Equals("") && address == swapValue)
			{
				return swapRes;
			}
			string series = GetSeriesName();
			string name = "";
			List<string> names = addressMan != null && !series.Equals("") ? addressMan.GetAddressNameList(series, target) : null;
			if (names != null)
			{
				name = names.Find(n => addressMan.GetReadAddressFromName(series, n) == address
					|| addressMan.GetWriteAddressFromName(series, n) == address) ?? "";
			}
			return (format.Equals("") ? name : string.Format(format, name)) + unit;
		}
	}
}
