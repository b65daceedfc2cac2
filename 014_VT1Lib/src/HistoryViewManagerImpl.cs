/*
 * A history view manager whose CreateHistoryView override builds a HistoryView from this manager
 * and from the inherited resource, view-data and data managers. Its private error codes are offset
 * by 0x18000000 + 0x02E60000.
 */
using System.Collections;
using MEXE02CommonLib;



namespace VT1Lib {
	public class HistoryViewManagerImpl : HistoryBaseViewManagerImpl {

		public HistoryViewManagerImpl(string viewManagerName, IViewManager topViewMan, ResourceManager resMan, CmdViewDataManager vdataMan, CmdDataManagerImpl dataMan, Hashtable viewManList, PartsViewLocationManager locMan) :
			base(viewManagerName, topViewMan, resMan, vdataMan, dataMan, viewManList, locMan) {
		}

		protected override void CreateHistoryView() {
			this.view = new HistoryView(this, this.resMan, this.vdataMan, this.dataMan);
		}

		private int GetLastError(int errorCode) {
			return errorCode + 0x18000000 + 0x02E60000;
		}
		private void SetLastError(int errorCode) {
			this.lastError = GetLastError(errorCode);
		}
	}
}
