/*
 * Monitor start function that first switches the device to remote mode and reads the decimal
 * places, then starts monitoring through MonitorStartFunctionImpl with advanced polling. AddLogic
 * recognises both logic objects by type and passes any other object to the base class.
 * CheckSetLogic requires both. A remote-mode failure may have its low 16-bit code replaced through
 * swapMessageCodeTbl.
 */
using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// TestDriveStartFunctionImpl の概要の説明です。
	/// </summary>
	public class TestDriveStartFunctionImpl : MonitorStartFunctionImpl
	{
		RemoteModeLogic			remoteModeLgc = null;
		DecimalPlacesLogic		decimalPlacesLgc = null;
		public TestDriveStartFunctionImpl(BasicDataManager dataMan): base(dataMan)
		{
		}

		#region ILogic メンバ
		public override bool AddLogic(string key, object o)
		{
			bool	ret = true;

			if(o is RemoteModeLogic)
				remoteModeLgc = (RemoteModeLogic)o;
			else	if(o is DecimalPlacesLogic)
				decimalPlacesLgc = (DecimalPlacesLogic)o;
			else
				ret = base.AddLogic(key, o);

			return ret;
		}

		public override bool CheckSetLogic()
		{
			bool	ret = true;

			// Checks only these two objects; the base class's own logic check is not called here.
			if(remoteModeLgc == null || decimalPlacesLgc == null)
			{
				SetLastError(ErrorCodeTable.ERROR_LOGIC_NOVALUE);
				ret = false;
			}

			return ret;
		}


		public override bool DoFunction()
		{

			if(!remoteModeLgc.OnRemoteMode())
			{
				lastError = remoteModeLgc.LastError;

				// Only the low 16 bits are looked up. For example, 0x12340005 gives 0x0005; if the
				// table maps it, lastError becomes the mapped code plus this class's offsets,
				// otherwise the logic's code stays.
				int	code = lastError & 0xFFFF;
				if(swapMessageCodeTbl.ContainsKey(code))
					SetLastError((int)swapMessageCodeTbl[code]);

				return false;
			}

			// 小数点位置の取得
			if(!decimalPlacesLgc.ReadDecimalPlaces())
			{
				lastError = decimalPlacesLgc.LastError;
				return false;
			}

			// Set just before the base run so the monitor starts in advanced polling mode.
			pollingType = MonitorLogic.PollingType.Advanced;
			return base.DoFunction();
		}

		private int GetLastError(int errorCode)
		{
			return errorCode 
				+ 	402653184
				+ 	8585216;
		}

		private	void	SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
		#endregion
	}
}
