/*
 * Re-initialises a resource manager and then refreshes a view-data manager from it, as one
 * IChangeResourceLogic step that reports failures through LastError.
 */
using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// ResourceManagerのリソースの初期化を行うロジックのインスタンス
	/// </summary>
	public class ChangeResourceLogic4Impl : IChangeResourceLogic, ILastError
	{
		protected MEXE02CommonLib.ResourceManager2 resMan;
		/// <summary>
		/// Refreshed only after InitializeResource succeeds.
		/// </summary>
		protected ExCmdViewDataManager2 vdataMan;
		protected int lastError = 0;

		public ChangeResourceLogic4Impl(ExCmdViewDataManager2 vdataMan, MEXE02CommonLib.ResourceManager2 resMan)
		{
			this.vdataMan = vdataMan;
			this.resMan = resMan;
		}

		#region IChangeResourceLogic メンバ
		/// <summary>
		/// Initialises the resources, then updates the view data; a failed initialisation stops
		/// there with its error.
		/// </summary>
		public virtual bool ChangeResource()
		{
			// Cleared on each call, so LastError reflects only the latest ChangeResource.
			lastError = 0;
			bool ret = resMan.InitializeResource();
			if (!ret)
			{
				this.lastError = this.resMan.LastError;
				return false;
			}
			ret = vdataMan.UpdateResource();
			if (!ret)
			{
				// The result of UpdateResource is returned as is, with its error copied on
				// failure.
				this.lastError = vdataMan.LastError;
			}
			return ret;
		}
		#endregion

		#region ILastError メンバ
		public virtual int LastError
		{
			get
			{
				return lastError;
			}
		}
		#endregion

		#region 他エラーの連動
		private int GetLastError(int errorCode)
		{
			// Code 1 becomes 0x1ACB0001.
			return errorCode + 0x18000000 + 0x02CB0000;
		}

		private void SetLastError(int errorCode)
		{
			this.lastError = GetLastError(errorCode);
		}
		#endregion 他エラーの連動

	}
}
