namespace VT1Lib
{
	/// <summary>
	/// Local error codes of the download function parsers.
	/// </summary>
	public static class VT1ParserErrorProc
	{
		public enum ERROR
		{
			NOERROR = 0,
			DOWNLOADFUNC_ELEMENT_NAME = 289,
			AN_ESSENTIAL_ATTRIBUTE = 290,
			DOWNLOADPERMIT_PARSE = 256,
		}
	}
}
