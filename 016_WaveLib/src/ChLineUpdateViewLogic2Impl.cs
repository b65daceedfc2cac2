/*
 * Converts raw channel samples from the wave data manager into screen Y coordinates stored in each
 * channel's plot buffer. Update first passes the data manager's status to the view data manager as
 * text. It refreshes the buffers only when that status is 0.
 */
using MEXE02CommonLib;
using System.Collections;
using System.Drawing;


namespace WaveLib
{
    /// <summary>
    /// ChLineUpdateViewLogic2Impl の概要の説明です。
    /// ChLineUpdateViewLogicImpl に、DAQと連動して動画像停止用のステータスセットを追加
    /// </summary>
    public class ChLineUpdateViewLogic2Impl : IUpdateLogic , ILastError
    {
        private IWaveDataManager dataMan;
        private WaveViewDataManager vdataMan;
        private int lastError;

        private Hashtable statusTable = new Hashtable();

        public ChLineUpdateViewLogic2Impl(IWaveDataManager dataMan, WaveViewDataManager vdataMan)
        {
            this.dataMan = dataMan;
            this.vdataMan = vdataMan;
        }

        /// <summary>
        /// 表示内容の更新を行う
        /// </summary>
        /// <returns>処理の正否</returns>
        public bool Update(object ctrl)
        {
			bool status = true;
						
			int waveStatus =  dataMan.GetStatus();
			vdataMan.SetStatus(waveStatus.ToString());
			if(waveStatus == 0 )
			{
				this.UpdateWaveData();
			}		

			// Always returns true; a failed refresh shows only through LastError.
			return status;
        }

        /// <summary>
        /// 最新のエラーコードを取得する
        /// </summary>
        /// <returns>エラーコード</returns>
        public int LastError
        {
            get { return this.lastError; }
        }

		/// <summary>
		/// 波形を更新する
		/// </summary>
		/// <returns>波形更新の正否</returns>
		private bool UpdateWaveData()
		{
			this.lastError = 0;

			// 差分データの配列のインスタンスを取得
			Hashtable datasTable = dataMan.GetWaveDatas();
			if(datasTable == null )
			{
				SetLastError(548);
				return false;
			}

			int[] yPlotDatas;

            // Chを回しながら更新処理を行う
			// チャンネルを回す
			IDictionaryEnumerator chItemTblEnumurator = vdataMan.GetTriggerChItemTbl().GetEnumerator();
			while(chItemTblEnumurator.MoveNext() )
			{
				string chName = ((TriggerChItem)chItemTblEnumurator.Value).ChName;
				decimal scale = vdataMan.GetChScale(chName );

				Point gnd = vdataMan.GetChGnd(chName);

				decimal[] yBuf;
				
				// 配列のインスタンスを取得
				yBuf = (decimal[]) datasTable[chName];
				if(yBuf != null)
				{
					// 格納先の配列の初期化
					ChItem chItem = vdataMan.GetChItem(chName);
					// A cleared item gets its buffer back here. A yBuf longer than that buffer,
					// which is sized by the sampling cycle, throws IndexOutOfRangeException.
					yPlotDatas = chItem.GetWaveDataY();
					if(yPlotDatas == null )
					{
						chItem.CreatePlotDatas();
						yPlotDatas = chItem.GetWaveDataY();
					}
                    // CH1～CH4は反転データなので、太さ調整用の反転計算をしない
                    if (chName == "CH1" || chName == "CH2" || chName == "CH3" || chName == "CH4")
                    {
    					// yノイズ除去を行ったり反転を行ったりしない。
                        // 格納する
                        for (int i = 0; i < yBuf.Length; i++)
                        {
							// The offset is value times division height over scale: 500 with
							// DivHeight 50 and scale 1000 gives 25, so with ground Y 170 the point
							// lands at 145. A zero scale throws DivideByZeroException. CH1 to CH4
							// clamp the offset to the int range before the cast truncates it
							// toward zero.
							decimal temp = (yBuf[i] * (decimal)vdataMan.DivHeight/ scale );
							if(temp > int.MaxValue )
							{
								temp = (decimal)int.MaxValue;
							}
							else if (temp < int.MinValue )
							{
								temp = (decimal)int.MinValue;
							}
							int t = gnd.Y - (int)temp;
							yPlotDatas[i] = t;
            }
					}
					else
					{
						// yノイズ除去を行ったり反転を行ったりしない。
						// 格納する
						for(int i = 0 ; i < yBuf.Length ; i++)
						{
							// Same formula without clamping; an offset outside the int range makes
							// the decimal-to-int cast throw OverflowException.
							int yy =  gnd.Y - (int)(yBuf[i]*(decimal)vdataMan.DivHeight/scale);
							yPlotDatas[i] = yy;
						}
					}
						
				}
			}	// while

			return true;
		}

        private int GetLastError(int errorCode)
        {
            return errorCode + 268435456 + 5832704;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }

    }
}
