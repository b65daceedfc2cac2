namespace VT1Lib
{
	/// <summary>
	/// The no-error code.
	/// </summary>
	public enum SatError
	{
		ERR_NONE = 0,
	}
}
