namespace VT1Lib
{
	/// <summary>
	/// The no-error code.
	/// </summary>
	public enum ProtocolManagerErrorCode
	{
		NO_ERROR = 0,
	}
}
