/*
 * Specializes the history view manager so that the view it creates is an alarm history view. Each
 * constructor argument goes unchanged to the base class, and the CreateHistoryView override builds
 * an AlarmHistoryBaseView bound to this manager and its resource, view-data and data managers.
 */
using System.Collections;
using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// アラーム履歴ビュー制御クラス
	/// </summary>
	#region AlarmHistoryBaseViewManagerImpl
	public class AlarmHistoryBaseViewManagerImpl : HistoryBaseViewManagerImpl
	{
		public AlarmHistoryBaseViewManagerImpl(string viewManagerName,
			IViewManager topViewMan, 
			ResourceManager resMan, 
			CmdViewDataManager vdataMan, 
			CmdDataManagerImpl dataMan, 
			System.Collections.Hashtable viewManList, 
			PartsViewLocationManager locMan): base( viewManagerName, topViewMan, resMan, vdataMan, dataMan, viewManList, locMan)
		{
		}
		protected override void CreateHistoryView()
		{
			view = new AlarmHistoryBaseView( this, resMan, vdataMan, dataMan );
		}
		private int	GetLastError( int errorCode )
		{
			return  errorCode + 402653184 + 30998528;
		}


		private void	SetLastError( int errorCode )
		{
			lastError = GetLastError( errorCode );
		}
		
	}
	#endregion
}
