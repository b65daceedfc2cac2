namespace VT1Lib
{
	/// <summary>
	/// Local-buffer word cell whose text goes through the mask string (maskStr, applied by the
	/// base's ChangeValueString).
	/// </summary>
	public class GridLocalVariableWordStringMonitorViewLogicImpl : GridLocalVariableWordMonitorViewLogicImpl
	{
		public GridLocalVariableWordStringMonitorViewLogicImpl(int gid, int wordNo, ElectroDamperInformationDataManagerImpl dataMan, int row, int col, string format, string unit, int units, int range, int decimalPlaces, string maskStr)
			: base(gid, wordNo, dataMan, row, col, format, unit, units, range, decimalPlaces)
		{
			this.maskStr = maskStr;
		}
	}
}
