namespace VT1Lib
{
	/// <summary>
	/// Message codes of the compatibility-checked download: PID or SID not permitted, and a
	/// differential download without synchronized serials.
	/// </summary>
	public static class VT1FuncMessageProc
	{
		public enum ERROR
		{
			NOERROR = 0,
			NO_PERMIT_DISPLAY = 5648,
			NO_PERMIT_EDIT = 5649,
			ASN02108 = 5444,
		}
	}
}
