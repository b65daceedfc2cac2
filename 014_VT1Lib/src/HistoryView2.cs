using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// The history view built by HistoryViewManager2Impl.
	/// </summary>
	public class HistoryView2 : HistoryView
	{
		public HistoryView2(IViewManager viewMan, ResourceManager resMan, CmdViewDataManager vdataMan, CmdDataManagerImpl dataMan)
			: base(viewMan, resMan, vdataMan, dataMan)
		{
		}
	}
}
