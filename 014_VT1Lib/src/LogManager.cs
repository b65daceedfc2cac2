namespace VT1Lib
{
	/// <summary>
	/// Error-code offsets: GENERAL is the VT1Lib module, the others are class slots.
	/// </summary>
	public static class LogManager
	{
		public const int GENERAL = 0x18000000;
		public const int DOWNLOAD_FUNCTION_ERROR = 0x04100000;
		public const int DOWNLOAD_LOGIC_ERROR = 0x04110000;
		public const int DOWNLOAD_LOGIC_PARSER_ERROR = 0x04120000;
		public const int DOWNLOAD_SUPERLOGIC_ERROR = 0x04130000;
		public const int DOWNLOAD_SUPERLOGIC_PARSE_ERROR = 0x04140000;
		public const int DOWNLOAD_SUPERLOGIC_2_ERROR = 0x04150000;
		public const int DOWNLOAD_SUPERLOGIC_2_PARSE_ERROR = 0x04160000;
		public const int DRIVE_MANAGE_LOGIC_DATA_ERROR = 0x04170000;
		public const int DRIVER_READ_FUNCTION_ERROR = 0x04180000;
	}
}
