namespace VT1Lib
{
	using System.Collections;
	using System.Windows.Forms;
	using MEXE02CommonLib;

	/// <summary>
	/// History view manager whose view is a communication-error history view.
	/// </summary>
	public class CommuErrorBaseViewManagerImpl : HistoryBaseViewManagerImpl
	{
		public CommuErrorBaseViewManagerImpl(string viewManagerName, IViewManager topViewMan,
			ResourceManager resMan, CmdViewDataManager vdataMan, CmdDataManagerImpl dataMan, Hashtable viewManList,
			PartsViewLocationManager locMan)
			: base(viewManagerName, topViewMan, resMan, vdataMan, dataMan, viewManList, locMan)
		{
		}

		protected override void CreateHistoryView()
		{

			// Called by the base class to build the view; the base manager's own resources and
			// data managers are passed on. The communication-error history uses the history grid
			// of the alarm history view.
			view = new AlarmHistoryBaseView(this, resMan, vdataMan, dataMan);

		}
		private int GetLastError(int errorCode)
		{
			return (errorCode + 402653184 + 31457280);
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
