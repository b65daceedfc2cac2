namespace VT1Lib
{
	/// <summary>
	/// Configuration error codes (the number in the name is the code).
	/// </summary>
	public enum ConfigErrorCode
	{
		ERROR_56321_DOLOGIC_NOTFOUND = 56321,
	}
}
