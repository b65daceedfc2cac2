/*
 * Adds one operation to the base alarm logic: PosLostResetCode sends the PosLostAlarmClear command
 * and, if the write fails, returns false with that write's error in LastError.
 */
using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// AlarmLogicExImpl の概要の説明です。
	/// </summary>
	public class AlarmLogicExImpl : AlarmLogicImpl
	{
		/// <summary>
		/// 原点位置喪失アラーム
		/// </summary>
		const string POSLOASTALARMCLEAR = "PosLostAlarmClear";

		public AlarmLogicExImpl(IProtocolManager protMan) : base(protMan)
		{
		}

		public bool PosLostResetCode()
		{
			lastError = 0;
			int tmplastError = protMan.Write(POSLOASTALARMCLEAR);
			if (tmplastError != 0)
			{
				lastError = tmplastError;
				return false;
			}
			return true;
		}

		#region errCode
		private int GetLastError(int errorCode)
		{
			return errorCode + 402653184 + 15532032;
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
		#endregion
	}
}
