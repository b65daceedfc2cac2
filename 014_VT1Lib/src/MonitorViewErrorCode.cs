namespace VT1Lib
{
	/// <summary>
	/// Monitor-view error codes (the number in the name is the code).
	/// </summary>
	public enum MonitorViewErrorCode
	{
		ERROR_58307_VIEWDATA_INVALID = 58307,
	}
}
