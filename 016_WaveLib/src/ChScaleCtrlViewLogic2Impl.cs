/*
 * Extends the single-channel scale logic to a '|'-separated group of channels that share one scale
 * control. The first channel in the list supplies the scale list, the initial selection and the
 * value saved to the registry. SetValue pushes a new scale to every channel in order. ReadRegistry
 * is inherited and calls the virtual SetValue, so a restored scale is also applied to the whole
 * group. Initialize also records the largest numeric scale entry, which requires the data manager
 * to be an ExWaveViewDataManager.
 */
using System;
using System.Collections.Generic;
using MEXE02CommonLib;
using System.Windows.Forms;

namespace WaveLib
{
    public class ChScaleCtrlViewLogic2Impl : ChScaleCtrlViewLogicImpl
    {
        protected string[] chNameList;

        //------------------------------------------
        public ChScaleCtrlViewLogic2Impl(string chName, WaveViewDataManager vdataMan)
            : base(chName, vdataMan)
        {
            // A name with no '|' yields a one-element list, so a single channel still works.
            chNameList = chName.Split('|');
        }

        //------------------------------------------
        public override bool Initialize(Control ctrl)
        {
            lastError = 0;
            vdataMan.GetChSignalType(chNameList[0].ToString());
            string[] chs = chName.Split('|');
            // 文字列からチャンネルの取得した波形の種類から読み込み可能なスケールリストを取得
            List<string> scaleList = vdataMan.GetChSignalScaleList(chs[0]);
            if (scaleList == null)
            {
                SetLastError(0x12B0);
                return false;
            }

            ((DomainUpDown)ctrl).Items.Clear();
            string initScale = vdataMan.GetChScaleForView(chs[0]);

            // つぎに現在値を探す
            int index = scaleList.FindIndex(delegate(string n) { return (n == initScale); });
            // Unlike the base class, a current scale missing from the list is an error, not a
            // fallback to the first entry; the control has already been cleared and stays empty.
            if (index == -1)
            {
                // 見つからなかったらエラー
                SetLastError(0x12B0);
                return false;
            }


            foreach (String temp in scaleList)
            {
                ((DomainUpDown)ctrl).Items.Add(temp);
            }

            // Entries that don't parse as decimal are skipped and max starts at 0, so items "0.5",
            // "2", "x" give 2, and with no positive numeric entry it stays 0. The result is stored
            // against the full joined channel name.
            decimal max = 0;
            for (int i = 0; i < ((DomainUpDown)ctrl).Items.Count; i++)
            {
                decimal work;
                if (decimal.TryParse(((DomainUpDown)ctrl).Items[i].ToString(), out work))
                {
                    if (work > max) max = work;
                }
            }
            ((ExWaveViewDataManager)vdataMan).SetChGhScaleMaxValue(chName, max);

            ((DomainUpDown)ctrl).SelectedIndex = index;
            return true;
        }

        //------------------------------------------
        public override bool SetValue(string viewData)
        {
            lastError = 0;
            if (string.IsNullOrEmpty(viewData))
            {
                SetLastError(0x1303);
                return false;
            }

            bool result = true;
            // Channels are updated in list order and the loop stops at the first failure; channels
            // before it keep the new scale, and the data manager's error code is reported.
            foreach (string ch in chNameList)
            {
                result = vdataMan.SetChScale(ch, viewData);
                if (!result)
                {
                    lastError = vdataMan.LastError;
                    break;
                }
            }
            return result;
        }

        //------------------------------------------
        public override bool WriteRegistry()
        {
            lastError = 0;
            string scale = vdataMan.GetChScaleForView(chNameList[0]);
            // An empty or null scale for the first channel leaves the stored value untouched but
            // still reports success.
            if (scale != null && !scale.Equals(""))
            {
                regMan.AddRegistryValue(regItem.Group, regItem.Key, scale);
            }
            return true;
        }

        #region デバッグ用定義
        private int GetLastError(int errorCode)
        {
            // Codes set here carry this class's offset (0x1303 becomes 0x105C1303), while codes
            // set by inherited base methods keep the base offset.
            return ((errorCode + 0x10000000) + 0x5C0000);
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
        #endregion
    }
}
