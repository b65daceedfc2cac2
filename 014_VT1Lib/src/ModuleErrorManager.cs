namespace VT1Lib
{
	/// <summary>
	/// Module codes of the error numbers.
	/// </summary>
	public static class ModuleErrorManager
	{
		public enum ModuleId
		{
			MODULE_ID_VT1 = 0x18000000,
		}
	}
}
