namespace VT1Lib
{
	/// <summary>
	/// Parser error codes (low 16 bits).
	/// </summary>
	public enum ParseMessage
	{
		Parse_属性要素ない = 290,
	}
}
