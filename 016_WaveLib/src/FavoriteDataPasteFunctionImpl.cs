/*
 * Carries out the paste step of the favorite clipboard. It checks that the selected path may take
 * a new entry, then asks FavoriteManager to paste into it. When the clip came from a cut, it also
 * removes the source and clears the clip and CutFlag. The steps form one else-if chain, so the
 * first failure stops the rest; its code is reported through ErrorMessageManager and false is
 * returned, while success refreshes the views.
 */
using System.Collections;
using System.Windows.Forms;
using MEXE02CommonLib;

namespace WaveLib
{
    public class FavoriteDataPasteFunctionImpl : IFunction, IAddLogic, ILastError
    {



        protected bool breakOperation;

        protected int lastError;

        protected ErrorMessageManager errMesManager = ErrorMessageManager.GetErrorMessageManager();

        protected FavoriteManager favMan = FavoriteManager.GetFavoriteManager();

        protected WaveFavoriteDataManagerImpl dataMan;

        protected string copyName = " copy";

        protected Hashtable functionResTable = new Hashtable();

        public FavoriteDataPasteFunctionImpl(WaveFavoriteDataManagerImpl dataMan)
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
            // If FavoriteManager rejects the target but sets no error of its own, the offset 4826
            // is used: 4826 + 268435456 + 12582912 = 281023194.
            if (!this.favMan.CheckAddEnableDirRankEnable(this.dataMan.SelectPath))
            {
                if (this.favMan.LastError != 0)
                {
                    this.lastError = this.favMan.LastError;
                }
                else
                {
                    this.SetLastError(4826);
                }
            }
            else if (this.dataMan.CripTargetDataName == "" && !this.favMan.CheckAreYouMyChild(this.dataMan.CripTargetDataPath, this.dataMan.SelectPath))
            {
                this.SetLastError(4827);
            }
            else if (!this.favMan.PasteFavoriteData(this.dataMan.SelectPath, this.dataMan.MyGroupName))
            {
                this.lastError = this.favMan.LastError;
            }
            else if (this.dataMan.CutFlag && !this.favMan.RemoveFavoriteData(this.dataMan.CripTargetDataPath, this.dataMan.CripTargetDataName, this.dataMan.MyGroupName))
            {
                this.lastError = this.favMan.LastError;
            }
            else if (this.dataMan.CutFlag)
            {
                if (!this.favMan.ClearCripElement())
                {
                    this.lastError = this.favMan.LastError;
                }
                else
                {
                    this.dataMan.CutFlag = false;
                }
            }
            // Shows 4821 + 268435456 + 12582912 = 281023189 with the cause held in lastError.
            if (this.lastError != 0)
            {
                ErrorMessageManager.GetErrorMessageManager().SetError(this.GetLastError(4821), this.lastError, MessageBoxButtons.OK);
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
            return errorCode + 268435456 + 12582912;
        }

        private void SetLastError(int errorCode)
        {
            this.lastError = this.GetLastError(errorCode);
        }
    }
}
