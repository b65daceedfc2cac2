/*
 * A history view manager whose single change is to create an InformationBaseView as its view,
 * wired to the same resource, view data and data managers.
 */
using System.Collections;
using MEXE02CommonLib;

namespace VT1Lib
{
    public class InformationBaseViewManagerImpl : HistoryBaseViewManagerImpl
    {
        public InformationBaseViewManagerImpl(string viewManagerName, IViewManager topViewMan, ResourceManager resMan, CmdViewDataManager vdataMan, CmdDataManagerImpl dataMan, Hashtable viewManList, PartsViewLocationManager locMan) : base(viewManagerName, topViewMan, resMan, vdataMan, dataMan, viewManList, locMan) { }
        protected override void CreateHistoryView()
        {
            view = new InformationBaseView(this, resMan, vdataMan, dataMan);
        }
        /// <summary>
        /// Local codes are offset by 0x19E70000.
        /// </summary>
        private int GetLastError(int errorCode) { return errorCode + 0x19E70000; }
        private void SetLastError(int errorCode) { lastError = this.GetLastError(errorCode); }
    }
}
