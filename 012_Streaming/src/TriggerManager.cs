/*
 * Holds the triggers, keyed by string, together with the trigger mode and the trigger position,
 * and exposes them as one model whose change events UI presenters listen to. Triggers are
 * registered with AddTrigger before Initialize runs, and Initialize enables the first one. After
 * that, EnableTrigger enables the trigger with a given key, disables the rest, and relays edge
 * events only from the enabled one. Mode events are relayed from the TriggerMode passed to the
 * constructor. For each data block, CheckCatched works out whether every enabled trigger caught
 * once, drives the current mode's counters and then clears the catch info.
 */
using MEXE02CommonLib;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Streaming
{
	internal class TriggerManager
		: IInitializableModel, ITriggerLevelChangableModel, ITriggerEdgeChangableModel
	{
		private TriggerMode modes;
		private readonly TriggerPosition position;
		private readonly LocalStorage storage;

		public event Action UpdateRequested;
		public event Action StopCommunicationRequested;

		public event Action TriggerListChanged;
		public event Action TriggerModeListChanged;
		public event Action TriggerModeChanged;
		public event Action TriggerEdgeChanged;
		public event Action TriggerChanged;
		public event Action TriggerEdgeListChanged;
		public event Action TriggerEdgeSelectEnabledChanged;
		public event Action TriggerSourceChangeEnabledChanged;
		public event Action TriggerLevelChangetEnabledChanged;

		TriggerEdgeItem currentTriggerEdge;
		IEnumerable<TriggerEdgeItem> edgeCollection;
		/// <summary>
		/// These stay null until first assigned, and the matching properties throw
		/// InvalidOperationException if read before then.
		/// </summary>
		bool? isTriggerEdgeSelectEnabled, isTriggerSourceChangeEnabled;
		List<Trigger> triggers = new List<Trigger>();
		Dictionary<string, bool> triggerCatchedState = new Dictionary<string, bool>();
		System.Collections.Generic.Queue<bool> triggerCatchedState2 = new Queue<bool>();
		bool latestCatched;
		bool? isTriggerLevelChangetEnabled;

		public void ChangeTriggerEdge(string key, TriggerEdgeItem edge)
		{
			// A key with no matching trigger makes FirstOrDefault return null, so the forwarded
			// call throws NullReferenceException.
			triggers.FirstOrDefault(item => item.Key.Equals(key)).ChangeTriggerEdge(edge);
		}

		public TriggerManager(TriggerMode modes, TriggerPosition position, LocalStorage storage)
		{
			this.modes = modes;
			this.position = position;
			this.storage = storage;

			// The mode's events are re-raised through this object's own TriggerModeChanged and
			// TriggerModeListChanged, so listeners only need the manager.
			modes.TriggerModeChanged += Modes_TriggerModeChanged;
			modes.TriggerModeListChanged += Modes_TriggerModeListChanged;
		}

		public IEnumerable<TriggerModeItem> TriggerModeItems
		{
			get { return modes.ModeList; }
		}

		public TriggerModeItem CurrerntTriggerMode
		{
			get { return modes.CurrentTriggerMode; }
		}

		public TriggerPosition TriggerPosition
		{
			get { return position; }
		}

		public bool IsInitializing
		{
			get;
			private set;
		}

		#region TriggerEdge Change Control

		public bool IsTriggerEdgeChangeEnabled
		{
			get
			{
				if (!isTriggerEdgeSelectEnabled.HasValue) throw new InvalidOperationException();
				return isTriggerEdgeSelectEnabled.Value;
			}
			private set
			{
				// Because a nullable is compared with a bool, the first assignment from null
				// always raises the event, even when the value is false.
				if (isTriggerEdgeSelectEnabled != value)
				{
					isTriggerEdgeSelectEnabled = value;
					if (TriggerEdgeSelectEnabledChanged != null) TriggerEdgeSelectEnabledChanged();
				}
			}
		}

		public void EnableSelectTriggerEdge()
		{
			IsTriggerEdgeChangeEnabled = true;
		}

		public void DisableSelectTriggerEdge()
		{
			IsTriggerEdgeChangeEnabled = false;
		}



		#endregion

		#region TriggerLevel Change Control

		public bool IsTriggerLevelChangeEnabled
		{
			get
			{
				if (!isTriggerLevelChangetEnabled.HasValue) throw new InvalidOperationException();
				return isTriggerLevelChangetEnabled.Value;
			}
			private set
			{
				if (isTriggerLevelChangetEnabled != value)
				{
					isTriggerLevelChangetEnabled = value;
					if (TriggerLevelChangetEnabledChanged != null) TriggerLevelChangetEnabledChanged();
				}
			}
		}

		internal void DisableChangeTriggerLevel()
		{
			IsTriggerLevelChangeEnabled = false;
		}

		internal void EnableChangeTriggerLevel()
		{
			IsTriggerLevelChangeEnabled = true;
		}
		#endregion

		public IEnumerable<TriggerEdgeItem> EdgeCollection
		{
			get { return edgeCollection; }
			private set
			{
				// The event fires on the first assignment and afterwards only when the new list
				// differs element by element, not for a new list holding the same items.
				if (edgeCollection == null || !edgeCollection.SequenceEqual(value))
				{
					edgeCollection = value;
					if (TriggerEdgeListChanged != null) TriggerEdgeListChanged();
				}
			}
		}

		public bool IsTriggerSourceChangeEnabled
		{
			get
			{
				if (!isTriggerSourceChangeEnabled.HasValue) throw new InvalidOperationException();
				return isTriggerSourceChangeEnabled.Value;
			}
			private set
			{
				if (isTriggerSourceChangeEnabled != value)
				{
					isTriggerSourceChangeEnabled = value;
					if (TriggerSourceChangeEnabledChanged != null) TriggerSourceChangeEnabledChanged();
				}
			}
		}

		internal void EnableChangeTriggerSource()
		{
			// Level change is enabled on every trigger, whereas DisableChangeTriggerSource affects
			// only the first enabled trigger.
			triggers.ForEach(item => item.EnableChangeTriggerLevel());
			IsTriggerSourceChangeEnabled = true;
		}

		internal void DisableChangeTriggerSource()
		{
			// Only the first enabled trigger loses level change; disabled triggers keep their
			// current setting.
			var en = triggers.FirstOrDefault(item => item.Enabled);
			if (en != null)
			{
				en.DisableChangeTriggerLevel();
			}
			IsTriggerSourceChangeEnabled = false;
		}

		internal void ResetCondition()
		{
			// Resets the state of the current mode and of every registered trigger.
			modes.CurrentTriggerMode.Reset();
			triggers.ForEach(tr => tr.Reset());
		}

		public TriggerEdgeItem CurrentTriggerEdge
		{
			get
			{
				// The edge is read from the first enabled trigger, so at least one must be
				// enabled, as Initialize arranges.
				return triggers.FirstOrDefault(t => t.Enabled).Edge;
			}
			private set
			{
				if (currentTriggerEdge == null || !currentTriggerEdge.Same(value))
				{
					currentTriggerEdge = value;
					if (TriggerEdgeChanged != null) TriggerEdgeChanged();
				}
			}
		}

		public byte Id
		{
			get { return (byte)254; }
		}

		public bool LatestValue
		{
			get { return latestCatched; }
		}

		public void Initialize()
		{
			// IsInitializing is true while the steps below run and their events fire, and false
			// once they finish.
			IsInitializing = true;

			triggers.ForEach(tri => tri.Initialize());
			// Needs at least one trigger added through AddTrigger, because First throws
			// InvalidOperationException on an empty list. Triggers are initialized before one is
			// enabled, and mode and position come after.
			EnableTrigger(triggers.First().Key);
			modes.Initialize();
			position.Initialize();

			// The edge flag raises its event only on change, but the edge and trigger-list events
			// below fire unconditionally.
			IsTriggerEdgeChangeEnabled = true;
			if (TriggerEdgeChanged != null) TriggerEdgeChanged();
			if (TriggerListChanged != null) TriggerListChanged();

			IsInitializing = false;
		}

		internal void EnableTrigger(string trggerKey)
		{
			// Key equality decides each trigger's fate. The match is enabled and subscribed, and
			// its EdgeList becomes EdgeCollection; every other trigger is disabled and
			// unsubscribed. An unknown key leaves all triggers disabled, yet TriggerChanged still
			// fires.
			foreach (Trigger item in triggers)
			{
				if (item.Key.Equals(trggerKey))
				{
					// Unsubscribing first keeps one subscription when the same key is enabled again.
					item.TriggerEdgeListChanged -= Trig_TriggerEdgeListChanged;
					item.TriggerEdgeChanged -= Trig_TriggerEdgeChanged;
					item.TriggerEdgeListChanged += Trig_TriggerEdgeListChanged;
					item.TriggerEdgeChanged += Trig_TriggerEdgeChanged;
					item.Enable();
					EdgeCollection = item.EdgeList;
				}
				else
				{
					// Removing a handler that was never added is a no-op, so this is allowed for
					// triggers that were never enabled.
					item.TriggerEdgeListChanged -= Trig_TriggerEdgeListChanged;
					item.TriggerEdgeChanged -= Trig_TriggerEdgeChanged;
					item.Disable();
				}
			}
			if (TriggerChanged != null) TriggerChanged();
		}

		private void Trig_TriggerEdgeChanged()
		{
			if (TriggerEdgeChanged != null) TriggerEdgeChanged();
		}

		private void Trig_TriggerEdgeListChanged()
		{
			if (TriggerEdgeListChanged != null) TriggerEdgeListChanged();
		}

		internal void ChangeTriggerMode(TriggerModeItem mode)
		{
			modes.ChangeTriggerMode(mode);
		}

		private void Modes_TriggerModeListChanged()
		{
			if (TriggerModeListChanged != null) TriggerModeListChanged();
		}

		private void Modes_TriggerModeChanged()
		{
			if (TriggerModeChanged != null) TriggerModeChanged();
		}

		public void AddTrigger(Trigger trigger)
		{
			// Keys must be unique; a repeated key throws ArgumentException and leaves the list
			// unchanged.
			if (triggers.Exists(t => t.Key.Equals(trigger.Key)))
		    {
		        throw new ArgumentException("same key error");
		    }
		    triggers.Add(trigger);
		}

		public Trigger GetTrigger(string key)
		{
			// Returns null when no trigger has the key.
			return triggers.FirstOrDefault(tr => tr.Key.Equals(key));
		}

		public void CheckCatched(int dataCount, out bool isUpdateRequested, out bool isStopRequested)
		{
			isUpdateRequested = false;
			isStopRequested = false;

			// This is a lazy query, evaluated again by the loop below.
			var enableTriggerList = triggers.Where(t => t.Enabled);
			// With a data count of zero the mode is not touched and both flags stay false, but
			// catch info is still cleared below.
			if (dataCount != 0)
			{
				// True only when each enabled trigger caught exactly one index. For example, one
				// catch gives true, while zero or two catches give false. With no enabled trigger,
				// All returns true.
				latestCatched = enableTriggerList.All(t => t.CatchedIndex.Count() == 1);
				// The mode's count is decremented for every block with data, caught or not; a
				// catch then adds a wait count taken from the position's LastOf(256).
				modes.CurrentTriggerMode.DecrementCount();
				if (latestCatched)
				{
					var length = position.Position.LastOf(256);
					modes.CurrentTriggerMode.AddNewWaitCount(length);
				}
				// The update and stop flags are read from the mode after both counter steps have
				// run.
				isUpdateRequested = modes.CurrentTriggerMode.PullUpdateRequired();
				isStopRequested = modes.CurrentTriggerMode.PullStopRequired();
			}

			// Clearing after evaluation means each call judges only catches made since the
			// previous call.
			foreach (var item in enableTriggerList)
			{
				item.ClearCatchInfo();
			}
		}

		public IEnumerable<Trigger> EnumerateTrigger()
		{
			// Returns the list itself rather than a copy, so callers see later additions.
			return triggers;
		}


	}
}
