namespace VT1Lib
{
	/// <summary>
	/// Status-bar message code shown while connected for a download.
	/// </summary>
	public enum Ino6457
	{
		CONNECTING = 5457,
	}
}
