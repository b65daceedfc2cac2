/*
 * Holds the table of channel items for one drawing area and initializes all of them against a
 * picture box manager. The table reference is supplied through ChItemTable, and the channel
 * manager parsers pass in a table they keep filling after that assignment.
 */
using System.Drawing;
using System.Collections;
using MEXE02CommonLib;

namespace WaveLib
{
    /// <summary>
    /// ChManager の概要の説明です。
    /// </summary>
    public class ChManager : ILastError
    {
        protected int lastError;
        private DrawDefaultInfo drawInfo;
        private int[][] xPoints;

        // チャンネルデータテーブル
        private Hashtable chItemTable = new Hashtable();

        public ChManager(DrawDefaultInfo drawInfo)
        {
            this.drawInfo = drawInfo;
        }

        public int LastError
        {
            get { return this.lastError; }
        }

		public void ClearWaveData()
		{
			this.xPoints = null;
		}

		public Point[] GetWaveData(string chName )
		{
			return null;
		}

        /// <summary>
        /// 初期化を行う
        /// 表示文字列レイアウトの座標の取得
        /// 基準座標の生成
        /// データポイントの生成
        /// </summary>
        /// <returns>処理の正否</returns>
        public bool InitializeData(WavePictureBoxManager picMan)
        {
            bool result = true;
            IDictionaryEnumerator de = this.chItemTable.GetEnumerator();
            // Every item is initialized even after one fails, and the result is false if any did;
            // an empty table gives true. Hashtable order is unspecified, so items must not depend
            // on one another's order.
            while (de.MoveNext())
            {
                if (((ChItem)de.Value).InitializeData(picMan) == false)
                {
                    result = false;
                }
            }

            return result;
        }

        public Hashtable ChItemTable
        {
            get { return this.chItemTable; }
            set { this.chItemTable = value; }
        }

        private int GetLastError(int errorCode)
        {
            return errorCode + 268435456 + 458752;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
