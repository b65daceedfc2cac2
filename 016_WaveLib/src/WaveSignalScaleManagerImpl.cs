/*
 * Stores scale definitions in two lists. One holds per-signal items, unique by signal type and id.
 * The other holds common items, unique by signal type alone. Lookups try the per-signal item first
 * and fall back to the common item for that type. Only the add methods set LastError, and only for
 * duplicates. Lookups that find nothing return null and leave LastError unchanged. Both lists are
 * searched linearly.
 */
using System.Collections.Generic;

using MEXE02CommonLib;

namespace WaveLib
{
	public class WaveSignalScaleManagerImpl : ILastError
	{
		protected List<WaveSignalScaleItem> signalScaleItemList = new List<WaveSignalScaleItem>();
		protected List<WaveSignalScaleItem> commonScaleItemList = new List<WaveSignalScaleItem>();
		protected int lastError;

		protected WaveSignalScaleItem GetSignalScaleItem(string signalType, int id)
		{
			return signalScaleItemList.Find(n => n.SignalType == signalType && n.Id == id);
		}

		protected WaveSignalScaleItem GetCommonScaleItem(string signalType)
		{
			return commonScaleItemList.Find(n => n.SignalType == signalType);
		}

		public bool AddSignalScaleItem(WaveSignalScaleItem waveSignalScaleItem)
		{
			// A second item with the same type and id is refused, and the first one stays.
			if (GetSignalScaleItem(waveSignalScaleItem.SignalType, waveSignalScaleItem.Id) != null) {
				SetLastError((int)WAVE_ERROR.MEXEERR_WS_DUPLICATE);
				return false;
			}
			signalScaleItemList.Add(waveSignalScaleItem);
			return true;
		}

		public bool AddCommonScaleItem(WaveSignalScaleItem waveSignalScaleItem)
		{
			// Common items are matched on type only, so their id plays no part in duplicate
			// checks.
			if (commonScaleItemList.Find(n => n.SignalType == waveSignalScaleItem.SignalType) != null) {
				SetLastError((int)WAVE_ERROR.MEXEERR_WS_DUPLICATE);
				return false;
			}
			commonScaleItemList.Add(waveSignalScaleItem);
			return true;
		}

		/// <summary>
		/// A signal with no item of its own gets the common list for its type. For example,
		/// ("IoParam", 7) with only a common "IoParam" entry returns that common list.
		/// </summary>
		public List<string> GetScaleList(string signalType, int id)
		{
			WaveSignalScaleItem signal = GetSignalScaleItem(signalType, id);
			if (signal == null) {
				signal = GetCommonScaleItem(signalType);
			}

			if (signal == null) {
				return null;
			}
			return signal.GetScaleList();
		}

		public string GetSwapScale(string signalType, int id, string scale)
		{
			WaveSignalScaleItem signal = GetSignalScaleItem(signalType, id);
			// A per-signal item without a swap table also falls back to the common item, so a
			// specific scale list can still use common swap data.
			if (signal == null || signal.GetSwapScaleList() == null) {
				signal = GetCommonScaleItem(signalType);
				if (signal == null) {
					return null;
				}
			}
			Dictionary<string, string> swapList = signal.GetSwapScaleList();
			if (swapList == null) { return null; }

			// Keys are matched exactly, and an unknown scale gives null instead of an exception.
			if (!swapList.ContainsKey(scale)) { return null; }

			return swapList[scale];
		}

		public int LastError
		{
			get { return lastError; }
		}

		#region private メンバ
		private int GetLastError(int errorCode)
		{
			return errorCode + 0x10000000 + 0x00EE0000;
		}

		private void SetLastError(int errorCode)
		{
			this.lastError = GetLastError(errorCode);
		}
		#endregion
	}
}
