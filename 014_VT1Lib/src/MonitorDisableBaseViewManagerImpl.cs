/*
 * Manages a MonitorDisableBaseView. InitView builds the view on first use and refreshes it on
 * later calls, and the Monitor methods forward per-control, per-column and per-row enable or
 * disable requests to it. Those methods cast the view, so InitView must have created it first.
 */
using System.Collections;
using System.Windows.Forms;
using MEXE02CommonLib;

namespace VT1Lib
{
    public class MonitorDisableBaseViewManagerImpl : BaseViewManagerImpl
    {
        public MonitorDisableBaseViewManagerImpl(string viewManagerName,
                                              IViewManager topViewMan,
                                              ResourceManager resMan,
                                              CmdViewDataManager vdataMan,
                                              CmdDataManagerImpl dataMan,
                                              Hashtable viewManList,
                                              PartsViewLocationManager locMan)
            : base(viewManagerName, topViewMan, resMan, vdataMan, dataMan, viewManList, locMan)
        {
        }
        protected override bool InitView()
        {
            lastError = (int)ListError.NO_ERROR;
            // The first call builds the view, and isCreateView is true only while the view is
            // being built and laid out.
            if (view == null)
            {
                //初期データ表示
                isCreateView = true;
                view = new MonitorDisableBaseView(this, resMan, vdataMan, dataMan);
                // Parts are placed by AdjustLocation and sized by the area the location manager
                // reports as used; the view also gets the document's ClientWindowManager before
                // InitializeView.
                ArrayList ObjAndAttributeArray = AdjustLocation();
                view.SetViewParts(ObjAndAttributeArray, locMan.UsedAreaSize);
                ClientWindowManager objCli = (ClientWindowManager)doc.GetProperty("ClientWindowManager");
                view.SetClientWindowManager(objCli);
                view.InitializeView();
                isCreateView = false;
            }
            else
            {
                // An existing view is redrawn only when isUpdate was set; a failed update returns
                // before isUpdate is cleared, so the next call tries again.
                if (isUpdate)
                {
                    if (!view.UpdateView())
                    {
                        lastError = view.LastError;
                        return false;
                    }
                }
            }
            isUpdate = false;

            return true;
        }

        public virtual void MonitorEnableDisable(string ctrlName, bool enable)
        {
            ((MonitorDisableBaseView)view).MonitorEnableDisable(ctrlName, enable);
        }

        public virtual void MonitorColumnsEnableDisable(string ctrlName, int[] col, bool enable)
        {
            ((MonitorDisableBaseView)view).MonitorColumnsEnableDisable(ctrlName, col, enable);
        }

        public virtual void MonitorRowEnableDisabel(string ctrlName, int[] row, bool enable)
        {
            ((MonitorDisableBaseView)view).MonitorRowEnableDisable(ctrlName, row, enable);
        }
        
        private int GetLastError(int errorCode)
        {
            // Adds two fixed offsets to the local code to form the value kept in lastError.
            return errorCode +
                    402653184 +
                    63504384;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
