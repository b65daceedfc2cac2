namespace VT1Lib
{
	/// <summary>
	/// The no-error code.
	/// </summary>
	public enum ListError
	{
		NO_ERROR = 0,
	}
}
