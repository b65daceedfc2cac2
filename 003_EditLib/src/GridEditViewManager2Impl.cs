/*
 * Adds nothing to GridEditViewManagerImpl except its own error-code offset.
 */
using MEXE02CommonLib;


namespace EditLib
{
	/// <summary>
	/// GridEditViewManager2Impl
	/// 
	/// </summary>
	public class GridEditViewManager2Impl : GridEditViewManagerImpl
	{

		public GridEditViewManager2Impl(string viewManagerName,
			IViewManager topViewMan, 
			GridEditViewResourceManager resMan, 
			GridEditViewDataManager viewDataMan, 
			IEditDataManager dataMan)
			: base(viewManagerName, topViewMan, resMan, viewDataMan, dataMan)
		{
		}


		/// <summary>
		/// GetLastError
		/// 最終エラー番号の取得
		/// </summary>
		/// <param name="errorCode"></param>
		/// <returns></returns>
		private int GetLastError(int errorCode)
		{
			// The result is errorCode plus 137363456 (134217728 + 3145728); for example, 289
			// becomes 137363745.
			return errorCode + 134217728 + 3145728;
		}

		/// <summary>
		/// 最終エラー番号の取得
		/// </summary>
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
