namespace VT1Lib
{
	/// <summary>
	/// Local-buffer grid cell showing an error code: the value in hex (format, default "X4"),
	/// followed by the unit text.
	/// </summary>
	public class GridLocalErrorCodeMonitorViewLogicImpl : GridLocalVariableMonitorViewLogicImpl
	{
		public GridLocalErrorCodeMonitorViewLogicImpl(int gid, ElectroDamperInformationDataManagerImpl dataMan, int row, int col, string format, string unit)
			: base(gid, 1, 1, 0, dataMan, row, col, format, unit)
		{
		}

		protected override string ConvertToViewData(int val)
		{
			return val.ToString(format.Equals("") ? "X4" : format) + unit;
		}
	}
}
