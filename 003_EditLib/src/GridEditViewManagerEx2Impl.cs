/*
 * InitView creates a GridEditViewEx2 on the first call and wires it to the document's window
 * manager, menu manager and error title code. On later calls it refreshes the view only when an
 * update is pending.
 */
using MEXE02CommonLib;


namespace EditLib
{
	/// <summary>
	/// GridEditViewManagerEx2Impl
	/// 
	/// </summary>
	public class GridEditViewManagerEx2Impl : GridEditViewManagerExImpl
	{

		public GridEditViewManagerEx2Impl(string viewManagerName,
			IViewManager topViewMan, 
			GridEditViewResourceManager resMan, 
			GridEditViewDataManager viewDataMan, 
			IEditDataManager dataMan)
			: base(viewManagerName, topViewMan, resMan, viewDataMan, dataMan)
		{
		}


		#region View
		protected override bool InitView()
		{
			lastError = 0;
			
			if (view == null)
			{
				view = new GridEditViewEx2(this, resMan, viewDataMan, dataMan);
				ClientWindowManager clientWindowManager = (ClientWindowManager)doc.GetProperty(
					"ClientWindowManager");
				view.SetClientWindowManager(clientWindowManager);
				ClientMenuManager menuMan = (ClientMenuManager)doc.GetProperty("ClientMenuManager");
				view.SetContextMenu(menuMan.GetContextMenu());
				view.AddErrorTitleCode(errorTitleCode);
			}
			else
			{
				if (isUpdate)
				{
					if (!view.UpdateView())
					{
						lastError = view.LastError;
						// A failed update returns false with the view's error and leaves isUpdate
						// set.
						return false;
					}
				}
			}
			isUpdate = false;
			return true;
		}




		/// <summary>
		/// GetLastError
		/// 最終エラー番号の取得
		/// </summary>
		/// <param name="errorCode"></param>
		/// <returns></returns>
		private int GetLastError(int errorCode)
		{
			// The result is errorCode plus 136970240 (134217728 + 2752512).
			return errorCode + 134217728 + 2752512;
		}

		/// <summary>
		/// 最終エラー番号の取得
		/// </summary>
		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}

		#endregion View

	}

}
