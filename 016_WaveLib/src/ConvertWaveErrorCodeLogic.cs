/*
 * Converts an error name string into its WAVE_ERROR number by enum parsing. On a failed parse it
 * returns -1 and records MEXEERR_PARSING, moved into this class's error range, for LastError to
 * report.
 */
using MEXE02CommonLib;

namespace WaveLib
{
	public class ConvertWaveErrorCodeLogic : IConvertLogic, ILastError
	{
		private int lastError = 0;
		public ConvertWaveErrorCodeLogic()
		{
		}

		#region IConvertLogic メンバ

		public int ConvertCodeData(string codeStr)
		{
			int ret = 0;

			try {
				lastError = 0;
				ret = (int)(WAVE_ERROR)System.Enum.Parse(typeof(WAVE_ERROR), codeStr);
				return ret;
			}
			catch {
				SetLastError((int)WAVE_ERROR.MEXEERR_PARSING);
				return -1;
			}
		}

		#endregion

		#region ILastError メンバ

		public int LastError
		{
			get { return lastError; }
		}

		#endregion

		#region 後片付け

		private int GetLastError(int errorCode)
		{
			// Moves a local code into this class's range by adding fixed high bits; for example,
			// code 5 becomes 5 + 0x10000000 + 0x00540000 = 0x10540005.
			return errorCode + 0x10000000 + 0x00540000;
		}

		private void SetLastError(int errorCode)
		{
			this.lastError = GetLastError(errorCode);
		}
		#endregion
	}
}
