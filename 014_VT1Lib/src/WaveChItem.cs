/*
 * Holds one waveform channel: its name, type, command key, an optional WaveSignalItem, and a
 * decimal buffer sized to the sampling cycle.
 */
namespace VT1Lib
{
	public class WaveChItem
	{
		private readonly string chName;
		private readonly string cmdKey;
		private decimal[] datas;
		private WaveSignalItem item;
		private readonly string type;

		public WaveChItem(string chName, string type, string key, string samplingCycle)
		{
			this.chName = chName;
			this.type = type;
			this.cmdKey = key;
			// samplingCycle must be a decimal integer string. Non-numeric text throws
			// FormatException, null gives a zero-length array, and a negative count throws
			// OverflowException.
			this.datas = new decimal[System.Convert.ToInt32(samplingCycle)];
		}

		public string ChName
		{
			get { return this.chName; }
		}

		public decimal[] GetDatas()
		{
			// The array itself is returned, so callers fill and read the channel's samples in
			// place.
			return this.datas;
		}

		public WaveSignalItem Item
		{
			get { return this.item; }
			set { this.item = value; }
		}

		public string Key
		{
			get { return this.cmdKey; }
		}

		public string Type
		{
			get { return this.type; }
		}
	}
}
