/*
 * Turns the sample values held by a wave data manager into on-screen Y pixel positions for each
 * channel's line, and reports the manager's status to the view data manager.
 * `ChLineUpdateViewLogic3ParserImpl` builds an instance from XML and hands in both managers.
 * `Update` is the entry point: it passes the status on and only recomputes plot data when the
 * status is 0. Failures are not returned to the caller. They are recorded as an error code that
 * `LastError` exposes and each recompute resets.
 */
using System;

using System.Collections;
using System.Windows.Forms;
using System.Drawing;

using MEXE02CommonLib;

namespace WaveLib
{
    public class ChLineUpdateViewLogic3Impl : IUpdateLogic, ILastError
    {
        private IWaveDataManager dataMan = null;

        private WaveViewDataManager vdataMan = null;

        private int lastError = 0;

        /// <summary>
        /// Never read or written elsewhere in this class.
        /// </summary>
        private Hashtable statusTable = new Hashtable();

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="dataMan"></param>
        /// <param name="vdataMan"></param>
        public ChLineUpdateViewLogic3Impl(IWaveDataManager dataMan, WaveViewDataManager vdataMan)
        {
            this.dataMan = dataMan;
            this.vdataMan = vdataMan;
        }

        /// <summary>
        /// 更新処理
        /// </summary>
        /// <param name="ctrl">PictureBox</param>
        public bool Update(Object ctrl)
        {
            bool result = true;
            
            // The status is pushed to the view as a string on every call. Any nonzero status
            // leaves the existing plot arrays untouched. The method returns true either way, so
            // callers must read `LastError` to detect a failed recompute.
            int status = dataMan.GetStatus();
            
            vdataMan.SetStatus(status.ToString());

            if (status == 0)
            {
                UpdateWaveData();
            }

            return result;
        }

        /// <summary>
        /// 終了時のエラーコード取得
        /// </summary>
        public int LastError
        {
            get
            {
                return this.lastError;
            }
        }

        /// <summary>
        /// 波形データ更新処理
        /// </summary>
        private bool UpdateWaveData()
        {
            // Cleared at the start so `LastError` reflects only the latest recompute.
            this.lastError = 0;

            int[] dataYs = null;
            Hashtable hashTbl = dataMan.GetWaveDatas();
            if (hashTbl == null)
            {
                // Without a sample table nothing is drawn, and `LastError` gets code 548 combined
                // with the library and class codes.
                SetLastError(548);
                return false;
            }

            // Iterates the view's trigger channel table. Each item's channel name is the key used
            // for the samples, the scale, the ground point and the plot item.
            IDictionaryEnumerator ide = vdataMan.GetTriggerChItemTbl().GetEnumerator();
            while (ide.MoveNext())
            {// CH1～CH4、およびEXT
                TriggerChItem chItem = ((TriggerChItem)(ide.Value));
                String key = chItem.ChName;
                decimal chScale = vdataMan.GetChScale(key);
                decimal[] dataTemps = null;
                Point pGnd = vdataMan.GetChGnd(key);

                dataTemps = (decimal[])hashTbl[key];
                // Channels with no entry in the sample table are skipped and keep their previous Y
                // values.
                if (dataTemps != null)
                {// インスタンスが生成されている
                    ChItem chItem2 = vdataMan.GetChItem(key);
                    dataYs = chItem2.GetWaveDataY();
                    // Plot arrays are created lazily on first use, so later updates write into the
                    // same array.
                    if (dataYs == null)
                    {// プロット配列が生成されていない場合は生成しておく
                        chItem2.CreatePlotDatas();
                        dataYs = chItem2.GetWaveDataY();
                    }

                    // 代表値計算ロジック
                    if (key == "CH1" || key == "CH2")
                    {
                        for (int cnt = 0; cnt < dataTemps.Length; cnt++)
                        {
                            // Scales a sample by division height over channel scale. For example,
                            // 0.5 × 50 / 1 = 25 pixels. Clamping to the int range keeps the later
                            // decimal-to-int cast from throwing `OverflowException`.
                            decimal tempDecimal = (dataTemps[cnt] * vdataMan.DivHeight) / chScale;
                            // 上下限チェック
                            if (tempDecimal > int.MaxValue)
                            {
                                tempDecimal = int.MaxValue;
                            }
                            else if(tempDecimal < int.MinValue)
                            {
                                tempDecimal = int.MinValue;
                            }
                            // Screen Y grows downward, so positive values are subtracted from the
                            // ground Y. With ground 200 and offset 25, the point lands at 175,
                            // above the ground line.
                            int tempInt = pGnd.Y - (((int)(tempDecimal))); // #SCT change
                            dataYs[cnt] = tempInt;
                        }
                    }
                    else
                    {// 今の対応
                        for (int cnt = 0; cnt < dataTemps.Length; cnt++)
                        {
                            int tempInt = pGnd.Y - (int)((dataTemps[cnt] * vdataMan.DivHeight) / chScale); // #SCT change
                            dataYs[cnt] = tempInt;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// エラーコードを取得する。
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        private int GetLastError(int errorCode)
        {
            // The final code is the sum of the local code, the library code and the class code.
            return (errorCode + (int)LibraryCode.WAVELIB_DLL + (int)ClassCode.CHLINEUPDATEVIEWLOGIC3IMPL);
        }

        /// <summary>
        /// エラーコードを設定する。
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
