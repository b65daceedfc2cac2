namespace VT1Lib
{
	/// <summary>
	/// Local-buffer grid cell showing one 16-bit word (wordNo) of the value, scaled as a variable.
	/// </summary>
	public class GridLocalVariableWordMonitorViewLogicImpl : GridLocalVariableMonitorViewLogicImpl
	{
		protected int wordNo;

		public GridLocalVariableWordMonitorViewLogicImpl(int gid, int wordNo, ElectroDamperInformationDataManagerImpl dataMan, int row, int col, string format, string unit, int units, int range, int decimalPlaces)
			: base(gid, units, range, decimalPlaces, dataMan, row, col, format, unit)
		{
			this.wordNo = wordNo;
		}

		/// <summary>The word as a signed 16-bit value.</summary>
		protected override int GetLocalValue()
		{
			return (short)localDataMan.GetLocalWord(gid, wordNo);
		}
	}
}
