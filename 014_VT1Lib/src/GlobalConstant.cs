namespace VT1Lib
{
	/// <summary>
	/// Shared constants: DataType.All is the range number of the whole data.
	/// </summary>
	public static class GlobalConstant
	{
		public enum DataType
		{
			All = 0,
		}
	}
}
