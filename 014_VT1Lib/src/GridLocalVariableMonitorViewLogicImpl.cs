using System;

using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// Grid cell (row, col) showing a value of the dialog's local data buffer (gid), scaled by
	/// units / range and shown with the given decimals, format and unit.
	/// </summary>
	public class GridLocalVariableMonitorViewLogicImpl : MonitorViewLogic
	{
		protected int gid;
		protected int row;
		protected int col;
		protected int units = 1;
		protected int range = 1;
		protected ElectroDamperInformationDataManagerImpl localDataMan;

		public GridLocalVariableMonitorViewLogicImpl(int gid, int units, int range, int decimalPlaces, ElectroDamperInformationDataManagerImpl dataMan, int row, int col, string format, string unit)
			: base("", dataMan)
		{
			this.gid = gid;
			this.units = units;
			this.range = range;
			this.decimalPlaces = decimalPlaces;
			this.localDataMan = dataMan;
			this.row = row;
			this.col = col;
			this.format = format;
			this.unit = unit;
		}

		/// <summary>The value of this cell in the local buffer.</summary>
		protected virtual int GetLocalValue()
		{
			return localDataMan.GetValue(gid);
		}

		protected override string ConvertToViewData(int val)
		{
			string strData = "";
			try
			{
				double get = val * ((double)units / range);
				get = (val > 0 ? Math.Floor(get) : Math.Ceiling(get)) / Math.Pow(10.0, decimalPlaces);
				strData = get.ToString(format.Equals("") ? "F" + decimalPlaces : format) + unit;
			}
			catch
			{
				SetLastError((int)SystemMessageID.VM_BADFORMAT);
			}
			return strData;
		}

		public override bool Update(object ctrl)
		{
			lastError = 0;
			int val = GetLocalValue();
			if (localDataMan.LastError != 0)
			{
				lastError = localDataMan.LastError;
				return false;
			}
			string strView = ChangeValueString(ConvertToViewData(val));
			if (lastError != 0)
			{
				return false;
			}
			if (ctrl is IGridView)
			{
				return ((IGridView)ctrl).SetTextMatrix(row, col, strView);
			}
			return true;
		}

		protected void SetLastError(int errorCode)
		{
			lastError = errorCode + 0x18000000 + 0x04570000;
		}
	}
}
