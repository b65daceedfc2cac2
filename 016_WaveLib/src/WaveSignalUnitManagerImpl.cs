/*
 * Stores one unit item for each signal type and id pair, searched linearly. Adding a duplicate
 * pair is refused with MEXEERR_WS_DUPLICATE. The two getters return the unit or the level unit.
 * For a missing pair they return null and set MEXEERR_WS_NOUNIT, moved into this class's range.
 */
using System.Collections.Generic;

using MEXE02CommonLib;

namespace WaveLib
{
	public class WaveSignalUnitManagerImpl : ILastError
	{
		protected List<WaveSignalUnitItem> signalUnitItemList = new List<WaveSignalUnitItem>();
		protected int lastError;

		protected WaveSignalUnitItem GetSignalUnitItem(string signalType, int id)
		{
			return signalUnitItemList.Find(n => n.SignalType == signalType && n.Id == id);
		}

		public bool AddSignalUnitItem(WaveSignalUnitItem waveSignalUnitItem)
		{
			if (GetSignalUnitItem(waveSignalUnitItem.SignalType, waveSignalUnitItem.Id) != null) {
				SetLastError((int)WAVE_ERROR.MEXEERR_WS_DUPLICATE);
				return false;
			}
			signalUnitItemList.Add(waveSignalUnitItem);
			return true;
		}

		public string GetUnit(string signalType, int id)
		{
			WaveSignalUnitItem signal = GetSignalUnitItem(signalType, id);
			// An unknown pair returns null and sets LastError, so callers should check for null
			// before using the text.
			if (signal == null) {
				SetLastError((int)WAVE_ERROR.MEXEERR_WS_NOUNIT);
				return null;
			}

			return signal.Unit;
		}

		public string GetLevelUnit(string signalType, int id)
		{
			WaveSignalUnitItem signal = GetSignalUnitItem(signalType, id);
			if (signal == null) {
				SetLastError((int)WAVE_ERROR.MEXEERR_WS_NOUNIT);
				return null;
			}

			return signal.LevelUnit;
		}

		public int LastError
		{
			get { return lastError; }
		}

		#region private メンバ
		private int GetLastError(int errorCode)
		{
			// Example: a local code of 2 becomes 2 + 0x10000000 + 0x00F20000 = 0x10F20002.
			return errorCode + 0x10000000 + 0x00F20000;
		}

		private void SetLastError(int errorCode)
		{
			this.lastError = GetLastError(errorCode);
		}
		#endregion
	}
}
