namespace VT1Lib
{
	/// <summary>
	/// Local error codes for attribute values that do not convert.
	/// </summary>
	public static class MetadataErrorManager
	{
		public enum MetadataError
		{
			INVALID_ATTRIUBTE = 256,
		}
	}
}
