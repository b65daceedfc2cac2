/*
 * Stop function that turns remote mode off and then runs the BasicStopFunctionImpl stop whatever
 * that outcome was. A remote-mode failure takes priority in the result and may have its low 16-bit
 * code replaced through swapMessageCodeTbl; otherwise the base result is returned. AddLogic keeps
 * a RemoteModeLogic and passes other objects to the base class. CheckSetLogic requires that logic
 * before deferring to the base check.
 */
using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// TestDriveStopFunctionImpl の概要の説明です。
	/// </summary>
	public class TestDriveStopFunctionImpl : BasicStopFunctionImpl
	{
		RemoteModeLogic				remoteModeLgc = null;
		ErrorMessageManager			errMesManager = ErrorMessageManager.GetErrorMessageManager();
		public TestDriveStopFunctionImpl(CmdDataManagerImpl	dataMan) : base(dataMan)
		{
		}


		#region ILogic メンバ
		public override bool AddLogic(string key, object o)
		{
			bool	ret = false;

			if(o is RemoteModeLogic)
			{
				remoteModeLgc = (RemoteModeLogic)o;
				ret = true;
			}
			else
				ret = base.AddLogic(key, o);
			return ret;
		}
		#endregion

		public override bool DoFunction()
		{
			lastError = 0;

			bool	ret = remoteModeLgc.OffRemoteMode();
			// The base stop runs even when OffRemoteMode has failed. Its result is then discarded
			// in favour of the remote-mode error.
			bool	baseRet = base.DoFunction();
			if(!ret)
			{
				lastError = remoteModeLgc.LastError;

				int	code = lastError & 0xFFFF;
				if(swapMessageCodeTbl.ContainsKey(code))
					SetLastError((int)swapMessageCodeTbl[code]);

				return false;
			}
			return baseRet;
		}

		//////////////////////////////////////////////////////////
		//	ロジックの取得
		//////////////////////////////////////////////////////////
		public override bool CheckSetLogic()
		{
			bool	ret = true;

			if(remoteModeLgc == null)
			{
				SetLastError(ErrorCodeTable.ERROR_LOGIC_NOVALUE);
				ret = false;
			}
			
			// After the missing-logic error, lastError is non-zero, so the base check is skipped
			// and false stands. With lastError at 0, the base check decides the result.
			if(lastError == 0)
				ret = base.CheckSetLogic();
			return ret;
		}

		private int GetLastError(int errorCode)
		{
			return errorCode 
				+ 	402653184
				+ 	8716288;
		}

		private	void	SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
