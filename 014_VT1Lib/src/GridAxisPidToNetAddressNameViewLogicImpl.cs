using System;

using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// Grid cell showing the network-address name (the address manager's memo text) of a
	/// parameter of an axis whose product/slider ID is a known model (sysdef); the address is
	/// read by the parameter command (cmdKey3). While the parameter reads swapValue the cell
	/// shows swapRes.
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
			// The address is named only for a known model; an unknown one leaves the cell empty.
			string name = addressMan != null && !GetSeriesName().Equals("") ? addressMan.GetTextMemorize(address) : "";
			return (format.Equals("") ? name : string.Format(format, name)) + unit;
		}
	}
}
