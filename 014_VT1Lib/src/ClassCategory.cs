namespace VT1Lib
{
	/// <summary>
	/// Class slots of the error numbers (added to TYPES).
	/// </summary>
	public enum ClassCategory
	{
		CLASS_NVLOGIC = 0x04360000,
		CLASS_NVCONFIG = 0x04370000,
		PARSER_NVLOGIC = 0x04380000,
		PARSER_NVCONFIG = 0x04390000,
		LOGIC_MONITORVIEW = 0x043A0000,
		FUNCTION_MONITOR_LOGIC = 0x043B0000,
		FUNCTIONIMP = 0x043C0000,
		MONITORIMP = 0x043D0000,
	}
}
