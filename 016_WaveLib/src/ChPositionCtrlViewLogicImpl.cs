/*
 * Lets a channel's Gnd Y position be changed by dragging, by a typed offset, or by a stored
 * registry value. Every change goes through the WaveViewDataManager passed in at construction. A
 * drag starts with StartMove, which decides whether the press hits this channel, and each later
 * Moving call then sets the Gnd Y directly. SetValue instead treats its text as a relative offset.
 * ReadRegistry and WriteRegistry restore and save the absolute Y under the RegistryItem taken by
 * AddRegistryItem, which has to be supplied before either registry call.
 */
using System.Drawing;
using MEXE02CommonLib;

namespace WaveLib
{
    public class ChPositionCtrlViewLogicImpl : ISetLogic, ILastError, IRegistryLogic, IMoveLogic
    {
        protected string chName;
        private int lastError;
        protected RegistryItem regItem;
        protected RegistryManager regMan = RegistryManager.GetRegistryManager();
        protected WaveViewDataManager vdataMan;

        //------------------------------------------
        public ChPositionCtrlViewLogicImpl(string chName, WaveViewDataManager vdataMan)
        {
            this.chName = chName;
            this.vdataMan = vdataMan;
        }

        //------------------------------------------
        public virtual bool StartMove(int x, int y)
        {
            lastError = 0;
            vdataMan.GetChVisible(chName);

            // Presses whose x lies right of the wave rectangle's left edge are rejected, so only
            // presses at or left of that edge can start a drag; the y test is left to the data
            // manager.
            if (vdataMan.WaveReactangle.Left < x) return false;
            return vdataMan.CheckChChatchRectangle(chName, y);
        }

        //------------------------------------------
        public virtual void Moving(int x, int y)
        {
            // y is applied as an absolute position, unlike SetValue, which adds an offset.
            vdataMan.SetChGndY(chName, y);
        }

        //------------------------------------------
        public virtual void StopMove()
        {
        }

        //------------------------------------------
        public virtual bool SetValue(string viewData)
        {
            lastError = 0;
            if (string.IsNullOrEmpty(viewData))
            {
                SetLastError(0x1303);
                return false;
            }

            int diff;
            if (!int.TryParse(viewData, out diff))
            {
                SetLastError(0x12A5);
                return false;
            }


            Point gnd = vdataMan.GetChGnd(chName);

            // viewData is an offset from the current Gnd Y, not a position: with gnd.Y 100 and
            // "-20" the new Y is 80. On failure the data manager's own error code is copied
            // through unchanged.
            if (!vdataMan.SetChGndY(chName, diff + gnd.Y))
            {
                lastError = vdataMan.LastError;
                return false;
            }
            return true;
        }

        //------------------------------------------
        public virtual bool AddRegistryItem(RegistryItem regItem)
        {
            // Only the first item is kept; later calls are ignored but still report success.
            if (this.regItem == null)
            {
                this.regItem = regItem;
            }
            return true;
        }

        //------------------------------------------
        public virtual bool ReadRegistry()
        {
            lastError = 0;
            try
            {
                string key = regMan.GetRegistryValue(regItem.Group, regItem.Key);
                // A missing stored value is not an error here: the current position is kept and
                // the read succeeds.
                if (key == null) return true;

                int pos = int.Parse(key);
                return vdataMan.SetChGndY(chName, pos);
            }
            catch
            {
                // A non-numeric stored value, or any other exception in the block, ends here with
                // this error code.
                SetLastError(0xAA6);
                return false;
            }
        }

        //------------------------------------------
        public virtual bool WriteRegistry()
        {
            int pos = vdataMan.GetChGndY(chName);
            regMan.AddRegistryValue(regItem.Group, regItem.Key, pos.ToString());
            return true;
        }

        #region プロパティ
        public int LastError
        {
            get { return this.lastError; }
        }
        #endregion

        #region デバッグ用定義
        private int GetLastError(int errorCode)
        {
            // Tags a local code with this class's offset, so 0x1303 becomes 0x10091303.
            return ((errorCode + 0x10000000) + 0x90000);
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
        #endregion
    }
}
