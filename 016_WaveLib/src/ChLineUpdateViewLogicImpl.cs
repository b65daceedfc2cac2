/*
 * Refreshes each trigger channel's plot buffer from raw samples whenever the wave data manager
 * reports status 0, after passing that status to the view data manager as text. The conversion
 * depends on the channel: CH1 and CH2 are scaled and clamped, while all other channels use the raw
 * value per division with no scale.
 */
using MEXE02CommonLib;
using System.Collections;
using System.Drawing;


namespace WaveLib
{
    /// <summary>
    /// ChLineUpdateViewLogicImpl の概要の説明です。
    /// </summary>
    public class ChLineUpdateViewLogicImpl : IUpdateLogic , ILastError
    {
        private IWaveDataManager dataMan;
        private WaveViewDataManager vdataMan;
        private int lastError;

        private Hashtable statusTable = new Hashtable();

        public ChLineUpdateViewLogicImpl(IWaveDataManager dataMan, WaveViewDataManager vdataMan)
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

			// Always true; read LastError to learn whether the refresh found no data table.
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
				// The table's values must be TriggerChItem; the cast throws otherwise.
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
					yPlotDatas = chItem.GetWaveDataY();
					// Reattaches the preallocated buffer after ClearWaveData; more samples than
					// that buffer holds throws IndexOutOfRangeException.
					if(yPlotDatas == null )
					{
						chItem.CreatePlotDatas();
						yPlotDatas = chItem.GetWaveDataY();
					}
					if(chName == "CH1" || chName == "CH2" )
					{
						// yノイズ除去を行ったり反転を行ったりしない。
						// 格納する
						for(int i = 0 ; i < yBuf.Length ; i++)
						{
							// Value 500, DivHeight 50 and scale 1000 give an offset of 25 and Y =
							// gnd.Y - 25; a zero scale throws DivideByZeroException.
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
							// Here a value of 1 rises one full division, 50 pixels above ground
							// for DivHeight 50. With no clamping, an offset beyond the int range
							// throws OverflowException.
							int yy =  gnd.Y - (int)(yBuf[i]*(decimal)vdataMan.DivHeight);
							yPlotDatas[i] = yy;
						}
					}
						
				}
			}	// while

			return true;
		}

        private int GetLastError(int errorCode)
        {
            return errorCode + 268435456 + 327680;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }

    }
}
