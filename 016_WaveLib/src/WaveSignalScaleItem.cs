/*
 * Holds the scale labels for one signal, identified by signal type and id. Swap lookups work only
 * when the given ScaleItems is a ScaleItemsWithSwapData. Otherwise GetSwapScaleList returns null.
 */
using System.Collections.Generic;

namespace WaveLib
{
	public class WaveSignalScaleItem
	{
		protected string signalType;
		protected int id;
		private ScaleItems scaleItems;

		public WaveSignalScaleItem(string signalType, int id, ScaleItems scaleItems)
		{
			this.signalType = signalType;
			this.id = id;
			this.scaleItems = scaleItems;
		}
		public string SignalType
		{
			get {return signalType;}
		}
		public int Id
		{
			get {return id;}
		}

		public List<string> GetScaleList()
		{
			return scaleItems.GetScaleList();
		}

		public Dictionary<string, string> GetSwapScaleList()
		{
			if (!(scaleItems is ScaleItemsWithSwapData)) {
				return null;
			}
			return ((ScaleItemsWithSwapData)scaleItems).GetSwapScaleList();
		}
	}
}
