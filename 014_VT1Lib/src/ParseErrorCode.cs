namespace VT1Lib
{
	/// <summary>
	/// Parser error codes (the number in the name is the code).
	/// </summary>
	public enum ParseErrorCode
	{
		ERROR_12806_ELEMENT_NOTFOUND = 12806,
	}
}
