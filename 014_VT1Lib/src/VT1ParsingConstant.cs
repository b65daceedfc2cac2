namespace VT1Lib
{
	/// <summary>
	/// Attribute names read by the VT1Lib parsers.
	/// </summary>
	public static class VT1ParsingConstant
	{
		public const string ATTR_DATAMAN = "dataman";
		public const string ATTR_SRCADDR = "srcaddr";
		public const string ATTR_TARGETID = "targetid";
	}
}
