namespace VT1Lib
{
	/// <summary>
	/// The no-error code.
	/// </summary>
	public static class ErrorManager
	{
		public enum ERROR
		{
			NOERROR = 0,
		}
	}
}
