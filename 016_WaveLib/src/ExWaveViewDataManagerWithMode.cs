/*
 * Extends the wave view data manager with numbered modes, each holding its own set of named logic
 * objects that are applied when that mode becomes active. The parser calls AddMode, which makes
 * the new mode current, then AddLogicByMode for each logic inside it, and SetDefaultMode;
 * itemTableByMode is the state those calls share. On the first InitializeData the default mode is
 * applied through ChangeMode. ChangeMode feeds the mode's logics to AddLogic and passes the mode
 * on to the underlying data manager when that manager supports mode changes.
 */
using System.Collections.Generic;
using System.Collections;

using System.Windows.Forms;

using MEXE02CommonLib;
using BitmapResourceLib;

namespace WaveLib
{
    public class ExWaveViewDataManagerWithMode : ExWaveViewDataManager, IModeChangeManager
    {
        /// <summary>
        /// Guards the one-time application of the default mode in InitializeData; it is set after
        /// the first call whether or not ChangeMode succeeded.
        /// </summary>
        protected bool isInitedMode = false;

        protected int defaultMode = 0;
        /// <summary>
        /// The mode most recently added by AddMode, used by AddLogicByMode as the target table; in
        /// this class only AddMode writes it, and ChangeMode leaves it alone.
        /// </summary>
        protected int mode = 0;
        /// <summary>
        /// Maps each mode number to its logics by key; a mode has an entry only after AddMode.
        /// </summary>
        protected Dictionary<int, Dictionary<string, object>> itemTableByMode
            = new Dictionary<int, Dictionary<string, object>>();

        public ExWaveViewDataManagerWithMode(IWaveDataManager dataMan)
            : base(dataMan)
        {

        }


        public void SetDefaultMode(int mode)
        {
            defaultMode = mode;
        }

        public virtual bool AddLogicByMode(string keyname, object o)
        {
            if (o == null)
            {
                SetLastError(480);
                return false;
            }

            // With no AddMode call the current mode is still 0 and has no table entry, so this
            // fails with 396.
            if (!itemTableByMode.ContainsKey(mode))
            {
                SetLastError(396);
                return false;
            }

            // A duplicate key sets 302 and fails without adding.
            if (itemTableByMode[mode].ContainsKey(keyname))
            {
                SetLastError(302);
                return false;
            }

            itemTableByMode[mode].Add(keyname, o);

            return true;
        }

        protected override bool InitializeData()
        {
            if (!isInitedMode)
            {
                // With no SetDefaultMode call this is mode 0, so ChangeMode fails unless a mode 0
                // was added; its result is not checked here.
                ChangeMode(defaultMode);
                isInitedMode = true;
            }

            // Only direct children of exWaveView are scanned; each PictureBox among them is handed
            // to wavePictureBoxMan before the items below initialize against it.
            IEnumerator controlEnumerator = exWaveView.Controls.GetEnumerator();
            while (controlEnumerator.MoveNext())
            {
                Control ctrl = (Control)controlEnumerator.Current;
                if (ctrl is PictureBox)
                {
                    wavePictureBoxMan.SetPictureBox((PictureBox)ctrl);
                }
            }

            // 各アイテムのデータを初期化
            if (!chMan.InitializeData(wavePictureBoxMan))
            {
                // Every item failure maps to the same code 481, and the items after the failing
                // one are not initialized.
                SetLastError(481);
                return false;
            }

            if (!timeScaleItem.InitializeData(wavePictureBoxMan))
            {
                SetLastError(481);
                return false;
            }

            if (!tmMan.InitializeData(wavePictureBoxMan))
            {
                SetLastError(481);
                return false;
            }

            if (!vmMan.InitializeData(wavePictureBoxMan))
            {
                SetLastError(481);
                return false;
            }

            BitmapManager bitMan = BitmapManager.GetBitmapManager();
            // The trigger item also gets the image list named WaveTriggerEdge from the shared
            // bitmap manager.
            if (!triggerItem.InitializeData(wavePictureBoxMan, bitMan.GetImageList("WaveTriggerEdge")))
            {
                SetLastError(481);
                return false;
            }

            if (!waveCommonItem.InitializeData(wavePictureBoxMan))
            {
                SetLastError(481);
                return false;
            }

            return true;
        }

        #region IModeChangeManager メンバ

        public virtual bool ChangeMode(int mode)
        {
            if (!itemTableByMode.ContainsKey(mode))
            {
                SetLastError(396);
                return false;
            }

            // Each logic of the mode goes through AddLogic in table order; the first failure stops
            // the loop with the error AddLogic set, and the data manager is not switched.
            foreach (KeyValuePair<string, object> kv in itemTableByMode[mode])
            {
                if (!AddLogic(kv.Key, kv.Value))
                {
                    return false;
                }
            }

            // The data manager only follows the mode change when it implements IModeChangeManager;
            // its error is read through ILastError, so it must implement that as well.
            if (dataMan is IModeChangeManager)
            {
                if (!((IModeChangeManager)dataMan).ChangeMode(mode))
                {
                    lastError = ((ILastError)dataMan).LastError;
                    return false;
                }
            }

            return true;
        }

        public bool AddMode(int mode)
        {
            // Adding the same mode twice fails with 302 and leaves the current mode unchanged.
            if (itemTableByMode.ContainsKey(mode))
            {
                SetLastError(302);
                return false;
            }

            this.mode = mode;
            itemTableByMode.Add(mode, new Dictionary<string, object>());

            return true;
        }
        #endregion

        #region エラー処理

        /// <summary>
        /// エラーコードを取得します
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        /// <returns>エラーコード</returns>
        private int GetLastError(int errorCode)
        {
            return errorCode + 268435456 + 15990784;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
        #endregion
    }
}
