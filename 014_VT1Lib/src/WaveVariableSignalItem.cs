using System;

namespace VT1Lib
{
	/// <summary>
	/// ウエーブシグナルの情報を管理する
	/// </summary>
	public class WaveVariableSignalItem : WaveSignalItem
	{		
		/// <summary>
		/// Range and Units are stored only; no conversion is done in this class.
		/// </summary>
		private int         range = 0;		
		private double      units;

		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="id">アドレスID</param>
        /// <param name="units">単位</param>
        /// <param name="range">レンジ</param>
		public WaveVariableSignalItem(int id, double units, int range) : base(id)
		{
            this.units = units;
            this.range = range;
		}

		/// <summary>
		/// レンジ
		/// </summary>
		public int Range
		{
			get{return range;}
			set{range = value;}
		}

		/// <summary>
		/// 絶対値の単位
		/// </summary>
		public double Units
		{
			get{return units;}
			set { units = value; }
		}
	}
}
