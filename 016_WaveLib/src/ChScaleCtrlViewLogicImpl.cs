/*
 * Drives a DomainUpDown scale control for one channel. Initialize fills it with the scale strings
 * the data manager allows for the channel and selects the current one. SetValue passes a chosen
 * string to the data manager. The registry methods save and restore the scale under the
 * RegistryItem taken by AddRegistryItem. Methods are virtual and fields protected, so
 * ChScaleCtrlViewLogic2Impl can reuse them for channel groups.
 */
using System.Collections.Generic;
using MEXE02CommonLib;
using System.Windows.Forms;

namespace WaveLib
{
    public class ChScaleCtrlViewLogicImpl : ISetLogic, ILastError, IRegistryLogic, IInitializeLogic
    {
        //------------------------------------------
        protected string chName;
        protected int lastError;
        protected RegistryItem regItem;
        protected RegistryManager regMan = RegistryManager.GetRegistryManager();
        protected WaveViewDataManager vdataMan;

        //------------------------------------------
        public ChScaleCtrlViewLogicImpl(string chName, WaveViewDataManager vdataMan)
        {
            this.chName = chName;
            this.vdataMan = vdataMan;
        }


        //------------------------------------------
        public virtual bool Initialize(Control ctrl)
        {
            // ctrl must be a DomainUpDown, or the cast throws. The items are cleared before the
            // scale list is fetched, so a failed call leaves the control empty.
            lastError = 0;
            ((DomainUpDown)ctrl).Items.Clear();
            // 文字列からチャンネルの取得した波形の種類から読み込み可能なスケールリストを取得
            List<string> scaleList = vdataMan.GetChSignalScaleList(chName);
            if (scaleList == null)
            {
                // No error code is set for this case, so LastError stays 0.
                return false;
            }
            foreach (string temp in scaleList)
            {
                ((DomainUpDown)ctrl).Items.Add(temp);
            }

            // The match compares list strings with decimal.ToString(), so the text must be
            // identical; a value printing as "0.50" does not match "0.5", and the first entry is
            // selected instead.
            decimal initScale = vdataMan.GetChScale(chName);
            // つぎに現在値を探す
            int index = scaleList.FindIndex(delegate(string n) { return (n == initScale.ToString()); });
            if (index == -1)
            {
                // 見つからなかったら先頭を選択
                index = 0;
            }

            ((DomainUpDown)ctrl).SelectedIndex = index;
            return true;
        }

        //------------------------------------------
        public virtual bool Finalize()
        {
            // Always reports false; nothing is released.
            return false;
        }

        #region プロパティ
        public virtual int LastError
        {
            get { return lastError; }
        }
        #endregion

        //------------------------------------------
        public virtual bool SetValue(string viewData)
        {
            lastError = 0;
            if (string.IsNullOrEmpty(viewData))
            {
                SetLastError(0x1303);
                return false;
            }

            bool result = vdataMan.SetChScale(chName, viewData);
            if (!result)
            {
                lastError = vdataMan.LastError;
            }

            return result;
        }

        //------------------------------------------
        public virtual bool AddRegistryItem(RegistryItem regItem)
        {
            // Only the first item is kept; later ones are ignored.
            if (this.regItem == null)
            {
                this.regItem = regItem;
            }
            return true;
        }

        //------------------------------------------
        public virtual bool ReadRegistry()
        {
            // エラーコードを初期化
            lastError = 0;

            string key = regMan.GetRegistryValue(regItem.Group, regItem.Key);
            // Unlike the position logic, a missing stored value is an error here.
            if (key == null)
            {
                SetLastError(0x0AA6);
                return false;
            }

            // Goes through the virtual SetValue, so an override decides which channels the stored
            // scale reaches, and an empty stored string fails with the empty-input code.
            return SetValue(key);
        }

        //------------------------------------------
        public virtual bool WriteRegistry()
        {
            // エラーコードを初期化
            lastError = 0;

            decimal scale = vdataMan.GetChScale(chName);
            // The scale is saved as decimal.ToString(), the same text form that Initialize matches
            // against the list.
            regMan.AddRegistryValue(regItem.Group, regItem.Key, scale.ToString());

            return true;
        }

        #region デバッグ用定義
        private int GetLastError(int errorCode)
        {
            // 0x0AA6 becomes 0x100B0AA6 with this class's offset.
            return ((errorCode + 0x10000000) + 0xB0000);
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
        #endregion
    }
}
