namespace VT1Lib
{
	/// <summary>
	/// Module code (CMANFILE_FILE2STORE, MCASIF_MODULECOM2) and class slots of the grid logics and grid resource managers.
	/// </summary>
	public enum SystemErrorCode
	{
		CMANFILE_FILE2STORE = 0x18000000,
		MCASIF_MODULECOM2 = 0x18000000,
		CM_PARSEXMLFILE = 0x04320000,
		CM_MODULECONTROL = 0x04330000,
		CM_MODULECOM = 0x04340000,
		MBMON_MONLOGIC = 0x04350000,
	}
}
