namespace VT1Lib
{
	/// <summary>
	/// Class slots (Source) and local error codes of the grid view logics.
	/// </summary>
	public static class LocalErrorManager
	{
		public enum Source
		{
			GET_ID_DATA_WITH_CMD = 0x042D0000,
			GRIDCODE_VIEW_LOGIC_IMPL = 0x042E0000,
			GRID_AXIS_PID_TO_MODEL_VIEW_LOGIC = 0x042F0000,
			GRID_AXIS_PID_TO_NET_ADDRESS_NAME_VIEW_LOGIC = 0x04300000,
			GRID_DECIMAL_PLACE_MONITOR_VIEW_LOGIC = 0x04310000,
		}

		public enum ViewGridLibError
		{
			AT_REQUIRED_VALUE = 290,
		}
	}
}
