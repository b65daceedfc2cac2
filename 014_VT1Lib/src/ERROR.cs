namespace VT1Lib
{
	/// <summary>
	/// Local error codes of the download functions and logics.
	/// </summary>
	public enum ERROR
	{
		NOERROR = 0,
		NOT_SET_EXTENDNAL_LOGIC = 302,
		CANCELED_DOWNLOAD_DLG = 5441,
		ALREADY_OPEN = 5800,
	}
}
