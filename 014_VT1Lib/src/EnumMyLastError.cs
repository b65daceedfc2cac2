namespace VT1Lib
{
	/// <summary>
	/// Local error codes of the monitor-disable, history-tab and per-axis monitor classes.
	/// </summary>
	public enum EnumMyLastError
	{
		ESLAST_ERROR_PARAMETER_NONE = 290,
		ESLAST_ERROR_NOT_TARGET_AXIS = 5730,
		ESLAST_ERROR_TABPAGEERROR = 5731,
	}
}
