/*
 * A history view manager whose CreateHistoryView override builds a HistoryView2. It also holds a
 * NAPL2ModeManager, which is attached after construction through Setnapl2ModeManager.
 */
using System.Collections;
using MEXE02CommonLib;


namespace VT1Lib {
	public class HistoryViewManager2Impl : HistoryBaseViewManagerImpl {
		protected NAPL2ModeManager napl2ModeMan;

		public HistoryViewManager2Impl(string viewManagerName, IViewManager topViewMan, ResourceManager resMan, CmdViewDataManager vdataMan, CmdDataManagerImpl dataMan, Hashtable viewManList, PartsViewLocationManager locMan) :
			base(viewManagerName, topViewMan, resMan, vdataMan, dataMan, viewManList, locMan) {
		}

		protected override void CreateHistoryView() {
			this.view = new HistoryView2(this, this.resMan, this.vdataMan, this.dataMan);
		}

		public void Setnapl2ModeManager(NAPL2ModeManager napl2ModeMan) {
			this.napl2ModeMan = napl2ModeMan;
		}

		private int GetLastError(int errorCode) {
			// For example, GetLastError(1) gives 0x1B080001, because the two offsets add up to
			// 0x1B080000.
			return errorCode + 0x18000000 + 0x03080000;
		}
		private void SetLastError(int errorCode) {
			this.lastError = GetLastError(errorCode);
		}
	}
}
