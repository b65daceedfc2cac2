namespace VT1Lib
{
	/// <summary>
	/// XML element and attribute names read by the VT1Lib parsers.
	/// </summary>
	public static class Xml
	{
		public const string keyname = "keyname";
		public const string dataman = "dataman";
		public const string vdataman = "vdataman";
		public const string resman = "resman";
		public const string createman = "createman";
		public const string commandky = "commandky";
		public const string editviewman = "editviewman";
		public const string gid = "gid";
		public const string addvalue = "addvalue";
		public const string decimalplaces = "decimalplaces";
		public const string inoutctl = "inoutctl";
		public const string inctl = "inctl";
		public const string outctl = "outctl";

		/// <summary>Text for an element that is not the one expected.</summary>
		public static string GetNotMatchName(string name, string expected)
		{
			return "Element <" + name + "> found where <" + expected + "> was expected.";
		}
	}
}
