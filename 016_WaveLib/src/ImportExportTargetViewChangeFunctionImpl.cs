/*
 * Copies the list view's current selection into the shared import/export data manager and
 * refreshes the views, so the export tree view logic can rebuild its tree for that group. The
 * DoFunction that takes a control does this work. The parameterless DoFunction, AddLogic and
 * CheckSetLogic just return true.
 */
using System.Windows.Forms;
using MEXE02CommonLib;

namespace WaveLib
{
    public class ImportExportTargetViewChangeFunctionImpl : IFunctionPrm, IFunction, IAddLogic, ILastError
    {


        protected bool breakOperation;

        protected int lastError;

        protected ErrorMessageManager errMesManager = ErrorMessageManager.GetErrorMessageManager();

        protected WaveFavoriteImportExportDataManager dataMan;

        public ImportExportTargetViewChangeFunctionImpl(WaveFavoriteImportExportDataManager dataMan)
        {
            this.dataMan = dataMan;
        }

        /// <summary>
        /// The control must be a ListView, or the cast throws.
        /// </summary>
        public virtual bool DoFunction(Control ctrl)
        {
            this.lastError = 0;
            // Only the first selected item's text is used. With no selection the name becomes
            // empty, which leaves the export tree blank.
            if (((ListView)ctrl).SelectedItems.Count != 0)
            {
                this.dataMan.ListViewSelectedGroupName = ((ListView)ctrl).SelectedItems[0].Text;
            }
            else
            {
                this.dataMan.ListViewSelectedGroupName = "";
            }
            // Refreshing after the name changes lets view logic such as the tree's Update read the
            // new selection.
            this.dataMan.ViewManager.UpdateView();
            return true;
        }

        public virtual bool AddLogic(string key, object o)
        {
            return true;
        }

        public virtual bool BreakOperation
        {
            get
            {
                return breakOperation;
            }
            set
            {
                breakOperation = value;
            }
        }

        public virtual bool CheckSetLogic()
        {
            return true;
        }

        public virtual bool DoFunction()
        {
            return true;
        }

        public virtual int LastError
        {
            get
            {
                return lastError;
            }
        }

        private int GetLastError(int errorCode)
        {
            return errorCode + 268435456 + 13828096;
        }

        private void SetLastError(int errorCode)
        {
            this.lastError = this.GetLastError(errorCode);
        }
    }
}
