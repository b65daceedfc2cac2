/*
 * Drives each batch of streamed items through time extraction, channel waveform pickup, trigger
 * detection and database storage, and passes stop requests and database errors outward. For each
 * item, in order: time is taken first, then waveforms, then the trigger check, then a save if the
 * item is valid, then a snapshot of time and channels if a trigger fired. The channel update event
 * is raised once per batch, after the loop. Effective and address counts build up across batches
 * until UpdateLoadCount hands them to the load and resets them. A storage file-size overflow
 * raises StopRequest, the same event the trigger check can lead to.
 */
using System;
using System.Collections.Generic;

namespace Streaming
{
	internal class WaveDataProcessor
	{
		private readonly ChannelManager channelManager;
		private readonly TriggerManager triggerManager;
		private readonly Time time;
		private readonly Load load;
		/// <summary>
		/// Running totals since the last UpdateLoadCount, summed over every item offered in
		/// between.
		/// </summary>
		private int addressCount;
		private int effectiveCount;
		private StreamingDatabase db;

		public event Action StopRequest;
		public event Action<Message> MessageOccured;

		public WaveDataProcessor(ChannelManager channelManager, TimeManager timeMan, TriggerManager triggerManager,
									Load load, LocalStorage storage)
		{
			this.channelManager = channelManager;
			this.triggerManager = triggerManager;
			this.time = timeMan.GetTime("BasicTime");
			this.load = load;
			db = new StreamingDatabase(channelManager, timeMan, triggerManager, storage);
			db.ErrorOccured += Db_ErrorOccured;
			storage.FileSizeOverFlow += () =>
		{
			if (StopRequest != null)
			{
				StopRequest();
			}
		};
		}

	

		private void Db_ErrorOccured(Message obj)
		{
			if (MessageOccured != null)
			{
				MessageOccured(obj);
			}
		}

		/// <summary>
		/// The result is whatever CheckState reports once StartSequence has run.
		/// </summary>
		internal bool TryStartStreaming()
		{

			db.StartSequence();
			return db.CheckState();
		}

		internal void StopStreaming()
		{
			db.StopSequence();
		}

		internal void OfferWaveDataKeys(IEnumerable<StreamKeyItem> streamKeyItems)
		{
			int effCount;
			int addrCount;
			bool stop = false;
			foreach (var pickedStreamItem in streamKeyItems)
			{
				//Streaming.StreamKeyItemに対して
				//時間を取得
				time.PickupTimeData(pickedStreamItem,out effCount, out addrCount);
				effectiveCount+= effCount ;
				addressCount+= addrCount;
				//波形を取得
				channelManager.PickupWaveData(pickedStreamItem);
				bool trCatched;
				//TriggerManager.CheckCatched()でトリガ検出チェック
				this.triggerManager.CheckCatched(effCount,out trCatched,out stop);
				if (pickedStreamItem.IsValid)
				{
					//DBなう
					db.SaveOneLine();
				}
				//トリガ検出したらスナップショット取る
				if (trCatched)
				{
					time.SnapShot();
					channelManager.SnapShot();
				}
				// StopRequest can fire once per item while the trigger check keeps reporting stop;
				// the loop still finishes the remaining items.
				if (stop && StopRequest!=null) StopRequest();
			}
			//データとれり
			channelManager.RaiseUpdateEvent();
		}

		internal void ClearWaveDatas()
		{
			channelManager.ClearWaveData();
			time.ClearTimeData();
			triggerManager.ResetCondition();
		}


		internal void UpdateLoadCount()
		{

			// The totals are copied and zeroed before UpdateLoad, so counts added afterwards start
			// a fresh window. Example: three items with effective counts 10, 12 and 8 pass 30, and
			// the field is left at 0.
			var _effectiveCount = effectiveCount;
			var _addressCount = addressCount;
			effectiveCount = 0;
			addressCount = 0;
			load.UpdateLoad(_effectiveCount, _addressCount);

		}
	}
}
