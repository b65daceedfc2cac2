namespace VT1Lib
{
	/// <summary>
	/// Local error codes of the grid resource parser and the grid monitor logics.
	/// </summary>
	public enum SystemMessageID
	{
		NG_BADFORMAT = 256,
		NG_PARA2ERR = 290,
		NG_GRIDLINE = 291,
		VM_BADFORMAT = 292,
	}
}
