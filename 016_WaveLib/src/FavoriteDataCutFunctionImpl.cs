/*
 * Runs the cut step of the favorite clipboard. It stores the selected path and node name in the
 * shared data manager as the clip target and asks FavoriteManager to hold that element. On success
 * it sets CutFlag and clears CopyFlag, so the paste function will later remove the source.
 * Failures are shown through ErrorMessageManager and return false; success refreshes the views.
 */
using System.Windows.Forms;
using MEXE02CommonLib;

namespace WaveLib
{
    public class FavoriteDataCutFunctionImpl : IFunction, IAddLogic, ILastError
    {


        protected bool breakOperation;

        protected int lastError;

        protected ErrorMessageManager errMesManager = ErrorMessageManager.GetErrorMessageManager();

        protected FavoriteManager favMan = FavoriteManager.GetFavoriteManager();

        protected WaveFavoriteDataManagerImpl dataMan;

        public FavoriteDataCutFunctionImpl(WaveFavoriteDataManagerImpl dataMan)
        {
            this.dataMan = dataMan;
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
            this.lastError = 0;
            // The clip target is written before the selection is checked, so even a failed cut
            // replaces the previous target path and name.
            this.dataMan.CripTargetDataPath = this.dataMan.SelectPath;
            this.dataMan.CripTargetDataName = this.dataMan.SelectedNodeName;
            // An empty path with SelectedTreeType false means nothing is selected, and 4823 is
            // stored without the offset.
            if (this.dataMan.SelectPath == "" && !this.dataMan.SelectedTreeType)
            {
                this.lastError = 4823;
            }
            else if (!this.favMan.SetCripDataElement(this.dataMan.SelectPath, this.dataMan.SelectedNodeName, this.dataMan.MyGroupName))
            {
                this.lastError = this.favMan.LastError;
            }
            // The flags change only when no error occurred, so a failed cut leaves the previous
            // copy or cut state.
            if (this.lastError == 0)
            {
                this.dataMan.CutFlag = true;
                this.dataMan.CopyFlag = false;
            }
            if (this.lastError != 0)
            {
                // Shows 4810 + 268435456 + 12713984 = 281154250 along with the cause held in
                // lastError.
                ErrorMessageManager.GetErrorMessageManager().SetError(this.GetLastError(4810), this.lastError, MessageBoxButtons.OK);
                return false;
            }
            this.dataMan.ViewManager.UpdateView();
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
            return errorCode + 268435456 + 12713984;
        }

        private void SetLastError(int errorCode)
        {
            this.lastError = this.GetLastError(errorCode);
        }
    }
}
