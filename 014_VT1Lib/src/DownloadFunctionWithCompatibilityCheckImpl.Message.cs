namespace VT1Lib
{
	public partial class DownloadFunctionWithCompatibilityCheckImpl
	{
		/// <summary>
		/// Message codes of this download. Nested so that it does not hide System.Windows.Forms.Message.
		/// </summary>
		private enum Message
		{
			FINISH_DL = 5440,
			STOP_VERIFY = 5442,
			INFORM_DL_REBOOT = 5445,
			WARNING_MISMATCH_DATA = 5548,
			WARNING = 5550,
			WARNING_2_1KIP = 5551,
			FINISH_DL_ERROR = 5633,
			STOP_DL = 5647,
		}
	}
}
