namespace VT1Lib
{
	/// <summary>
	/// Download range numbers; 0 is the whole memory.
	/// </summary>
	public enum Range
	{
		ALLMEM = 0,
	}
}
