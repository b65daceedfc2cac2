/*
 * Runs the copy step of the favorite clipboard. It records the selected path and node name in the
 * shared WaveFavoriteDataManagerImpl as the clip target and asks FavoriteManager to store that
 * element. It then sets CopyFlag and clears CutFlag, so the paste function will not remove the
 * source. Any failure is shown through ErrorMessageManager and returns false; success refreshes
 * the views.
 */
using System.Collections;
using System.Windows.Forms;
using MEXE02CommonLib;

namespace WaveLib
{
    public class FavoriteDataCopyFunctionImpl : IFunction, IAddLogic, ILastError
    {


        protected bool breakOperation;

        protected int lastError;

        protected ErrorMessageManager errMesManager = ErrorMessageManager.GetErrorMessageManager();

        protected FavoriteManager favMan = FavoriteManager.GetFavoriteManager();

        protected WaveFavoriteDataManagerImpl dataMan;

        protected string copyName = " copy";

        /// <summary>
        /// Holds key/value pairs supplied through SetFunctionData.
        /// </summary>
        protected Hashtable functionResTable = new Hashtable();

        public FavoriteDataCopyFunctionImpl(WaveFavoriteDataManagerImpl dataMan)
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
            var value = this.copyName;
            if (this.functionResTable.ContainsKey("CopyName"))
            {
                value = (string)this.functionResTable["CopyName"];
            }
            // An empty path while SelectedTreeType is false means nothing is selected. In that
            // case 4822 is stored as is, without the offset SetLastError would add.
            if (this.dataMan.SelectPath == "" && !this.dataMan.SelectedTreeType)
            {
                this.lastError = 4822;
            }
            else
            {
                // The clip target is only recorded once a selection exists. The cut function, by
                // contrast, records it before checking.
                this.dataMan.CripTargetDataPath = this.dataMan.SelectPath;
                this.dataMan.CripTargetDataName = this.dataMan.SelectedNodeName;
                // On failure, FavoriteManager's own error code is taken over as the cause.
                if (!this.favMan.SetCripDataElement(this.dataMan.SelectPath, this.dataMan.SelectedNodeName, this.dataMan.MyGroupName))
                {
                    this.lastError = this.favMan.LastError;
                }
            }
            // Flags change only on success, so a failed copy leaves any earlier cut or copy state
            // in place.
            if (this.lastError == 0)
            {
                this.dataMan.CutFlag = false;
                this.dataMan.CopyFlag = true;
            }
            if (this.lastError != 0)
            {
                // Shows the offset copy-failure code, 4809 + 268435456 + 11730944 = 280171209,
                // together with the underlying lastError.
                ErrorMessageManager.GetErrorMessageManager().SetError(this.GetLastError(4809), this.lastError, MessageBoxButtons.OK);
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

        /// <summary>
        /// The first value for a key wins: a duplicate returns false and leaves the table
        /// unchanged. A null key makes Hashtable throw.
        /// </summary>
        public virtual bool SetFunctionData(string key, string value)
        {
            if (this.functionResTable.ContainsKey((object)key))
            {
                return false;
            }
            this.functionResTable.Add((object)key, (object)value);
            return true;
        }

        private int GetLastError(int errorCode)
        {
            return errorCode + 268435456 + 11730944;
        }

        private void SetLastError(int errorCode)
        {
            this.lastError = this.GetLastError(errorCode);
        }
    }
}
