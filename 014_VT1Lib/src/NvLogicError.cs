namespace VT1Lib
{
	/// <summary>
	/// NV-logic error codes (the number in the name is the code).
	/// </summary>
	public enum NvLogicError
	{
		ERROR_59290_NVLOGIC_INVALID_NO = 59290,
	}
}
