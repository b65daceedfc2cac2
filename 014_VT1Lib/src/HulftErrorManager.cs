namespace VT1Lib
{
	/// <summary>
	/// Kind part of an error number; an error adds nothing to the code.
	/// </summary>
	public static class HulftErrorManager
	{
		public enum Kind
		{
			ERROR = 0,
		}
	}
}
