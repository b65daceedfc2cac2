namespace VT1Lib
{
	/// <summary>
	/// Module codes of the error numbers.
	/// </summary>
	public enum TYPES
	{
		MECHASYSTEM = 0x18000000,
	}
}
