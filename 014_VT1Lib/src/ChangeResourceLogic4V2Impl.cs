using VTCommonLib;
using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// ChangeResourceLogic4ImplのV2インスタンス
	/// </summary>
	public class ChangeResourceLogic4V2Impl : ChangeResourceLogic4Impl
	{
		protected ExCmdViewDataManager2V2 exvDataMan;
		public ChangeResourceLogic4V2Impl(ExCmdViewDataManager2V2 vdataMan, MEXE02CommonLib.ResourceManager2 resMan)
				: base(null, resMan)
		{
			exvDataMan = vdataMan;
		}

		/// <summary>
		/// Like the base class but updates the V2 view data manager, because the base vdataMan is
		/// null here.
		/// </summary>
		public override bool ChangeResource()
		{
			this.lastError = 0;
			bool ret = resMan.InitializeResource();
			if(!ret)
			{
				this.lastError = (resMan as ResourceManager2).LastError;
				return false;
			}
			ret = exvDataMan.UpdateResource();
			if(!ret)
			{
				this.lastError = exvDataMan.LastError;
			}
			return ret;
		}

		private int GetLastError(int errorCode)
		{
			return errorCode + 0x18000000 + 0x02CD0000;
		}

		private void SetLastError(int errorCode)
		{
			this.lastError = GetLastError(errorCode);
		}
	}
}
