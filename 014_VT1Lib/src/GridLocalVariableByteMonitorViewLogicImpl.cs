namespace VT1Lib
{
	/// <summary>
	/// Local-buffer grid cell showing one byte (byteNo) of the value, scaled as a variable.
	/// </summary>
	public class GridLocalVariableByteMonitorViewLogicImpl : GridLocalVariableMonitorViewLogicImpl
	{
		protected int byteNo;

		public GridLocalVariableByteMonitorViewLogicImpl(int gid, int byteNo, ElectroDamperInformationDataManagerImpl dataMan, int row, int col, string format, string unit, int units, int range, int decimalPlaces)
			: base(gid, units, range, decimalPlaces, dataMan, row, col, format, unit)
		{
			this.byteNo = byteNo;
		}

		protected override int GetLocalValue()
		{
			return localDataMan.GetLocalByte(gid, byteNo);
		}
	}
}
