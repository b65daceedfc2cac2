/*
 * Drives a streaming session through the protocol. It first sends the setup commands, then the
 * control commands with the start flag set. Each successful control response starts a round of
 * streaming commands, whose responses are decoded and passed to the wave data processor. A round
 * ends after one response per streaming command, and then either the next round starts or the
 * session stops. Outstanding send IDs share one FIFO queue. Changing IsRunning locks or unlocks
 * the channel and trigger settings.
 */
using System;
using System.Collections.Generic;
using VTCommonLib;
using MEXE02CommonLib;
using System.Collections;
using System.Windows.Forms;


namespace Streaming
{
	internal class StreamingModel : IInitializableModel
	{
		public enum PerformanceMode
		{
			Normal, High, Low
		}

		public event Action StreamingOverflow;
		public event Action RunToggled;
		public event Action ParformanceModeChanged;
		public event Action<Message> MessageOccured;

		private PerformanceMode performanceMode;
		/// <summary>
		/// Sampling value per performance mode. The constructor fills Low 80, Normal 40, High 20,
		/// and SetSamplingFrequencyInfo rebuilds the table.
		/// </summary>
		private Dictionary<PerformanceMode, int> samplingFrequencyValueTable = new Dictionary<PerformanceMode, int>();
		private string startControlAddress = "streamControl";
		private string stateAddress ="waveState";
		private string samplingFrequencyAddress = "waveSampleTm";
		/// <summary>
		/// Outstanding send IDs in request order. Each response handler dequeues the oldest ID, so
		/// responses must arrive in that same order.
		/// </summary>
		private Queue<SendDataIdItem> sendDataIdItems = new Queue<SendDataIdItem>();
		private ProtocolManager2Impl protocol;
		private bool isRunning;

		private readonly WaveDataProcessor dataProcessor;
		private readonly ChannelManager channelManager;
		private readonly TriggerManager triggerManager;
		private readonly BasicDataManager errorNotifyTarger;
		private readonly RecordManager recordManager;
		private string[] streamCommand;
		private string[] setupCommand;
		private string[] controlCommand;
		private string[] checkCommand;
		private string checkAddress;
		/// <summary>
		/// Responses still expected in the current streaming round. It is reset to
		/// streamCommand.Length at start and after each round.
		/// </summary>
		private int count;

		public StreamingModel(ProtocolManager2Impl protocol,
			WaveDataProcessor store,
			ChannelManager channelManager, TriggerManager triggerManager,
			BasicDataManager errorNotifyTarger,
			RecordManager recordManager)
		{
			this.protocol = protocol;
			dataProcessor = store;
			this.channelManager = channelManager;
			this.triggerManager = triggerManager;
			this.errorNotifyTarger = errorNotifyTarger;
			this.recordManager = recordManager;

			store.StopRequest += new Action(Store_StopRequest);
			store.MessageOccured += new Action<Message>(Store_MessageOccured);

			samplingFrequencyValueTable.Add(PerformanceMode.Low, 80);
			samplingFrequencyValueTable.Add(PerformanceMode.Normal, 40);
			samplingFrequencyValueTable.Add(PerformanceMode.High, 20);

			RunToggled += new Action(StreamingModel_RunToggled);
		}

		private void Store_MessageOccured(Message obj)
		{
			if (MessageOccured != null)
			{
				MessageOccured(obj);
			}
			// Any processor message also ends a running session, after subscribers have seen it.
			if (isRunning)
			{
				StopStreaming();
			}
		}

		void StreamingModel_RunToggled()
		{
			// While running, signal and trigger settings are locked. They are unlocked again when
			// running stops.
			if (isRunning)
			{
				channelManager.DisableChangeSignal();
				triggerManager.DisableSelectTriggerEdge();
				triggerManager.DisableChangeTriggerSource();
				triggerManager.DisableChangeTriggerLevel();
			}
			else
			{
				channelManager.EnableChangeSignal();
				triggerManager.EnableSelectTriggerEdge();
				triggerManager.EnableChangeTriggerSource();
				triggerManager.EnableChangeTriggerLevel();
			}
		}

		internal void ConfirmStop()
		{
			if (isRunning)
			{
				// Subscribers see the message first. The session stops only if IsContinue still
				// reads true afterwards.
				var message = new Message(12886, true);
				if (MessageOccured != null)
				{
					MessageOccured(message);
				}
				if (message.IsContinue)
				{
					StopStreaming();
				}
			}
		}

		void Store_StopRequest()
		{
			StopStreaming();
		}

		
		internal void SetSamplingFrequencyInfo(string addressKey, int v)
		{
			samplingFrequencyAddress = addressKey;
			samplingFrequencyValueTable.Clear();
			samplingFrequencyValueTable.Add(PerformanceMode.Normal, v);
			// High halves the Normal value and Low doubles it: v 40 gives High 20 and Low 80. With
			// integer division, v 25 gives High 12.
			samplingFrequencyValueTable.Add(PerformanceMode.High, v / 2);
			samplingFrequencyValueTable.Add(PerformanceMode.Low, v * 2);
		}

		public void SetCheckWaveStateCommand(string checkCommand, string addressMapKey)
		{
			this.checkCommand = new[] { checkCommand } ;
			checkAddress = addressMapKey;
		}

		public void SetStreamCommand(string[] streamingCommand)
		{
			streamCommand = streamingCommand;
		}

		public void SetSetupCommand(string[] setupcommand )
		{
			setupCommand = setupcommand;
		}

		public void SetControlCommand(string[] controlCommand)
		{
			this.controlCommand = controlCommand;
		}

		public PerformanceMode Performance
		{
			get { return performanceMode; }
			set
			{
				if (performanceMode != value)
				{
					performanceMode = value;
					if (ParformanceModeChanged != null)
					{
						ParformanceModeChanged();
					}
				}
			}
		}

		public void ChangeToNormalPerformanceMode()
		{
			Performance = PerformanceMode.Normal;
		}

		public void ChangeToHighPerformanceMode()
		{
			Performance = PerformanceMode.High;
		}

		public void ChangeToLowPerformanceMode()
		{
			Performance = PerformanceMode.Low;
		}

		public bool IsRunning
		{
			get { return isRunning; }
			set
			{
				// Only a real change raises RunToggled, so setting the same value again leaves the
				// controls alone.
				if (isRunning != value)
				{
					isRunning = value;
					if (RunToggled != null)
					{
						RunToggled();
					}
				}
			}
		}

		/// <summary>
		/// True only while Initialize raises RunToggled, so handlers can tell that call apart from
		/// a real change.
		/// </summary>
		public bool IsInitializing { get; private set; }

		internal void SendChannelSettings()
		{
			// The current mode's sampling value is stored in its address item before the setup
			// commands are written.
			protocol.GetAddressItem(samplingFrequencyAddress).Data = samplingFrequencyValueTable[performanceMode];
			var id = protocol.WriteMulti(setupCommand, SetCommandRequestResponse);
			sendDataIdItems.Enqueue(id);
		}

		internal void StartStreaming()
		{
			// If the path check fails, a message is reported and the method returns with nothing
			// changed and IsRunning still false.
			if (!recordManager.CheckPathLength())
			{
				if (MessageOccured != null)
				{
					var message = new Message(12974, false);
					MessageOccured(message);
				}
				return;
			}

			dataProcessor.ClearWaveDatas();
			protocol.GetAddressItem(startControlAddress).Data = 1;
			// IsRunning is set before the processor starts, so the settings are already locked
			// during the start.
			IsRunning = true;
			// A failed start unlocks the settings again.
			if (!dataProcessor.TryStartStreaming())
			{
				IsRunning = false;
				return;
			}			
			count = streamCommand.Length;
			// This control write's response, handled by StartCommandRequestResponse, begins the
			// first streaming round.
			SendDataIdItem id = protocol.WriteMulti(controlCommand, StartCommandRequestResponse);
			sendDataIdItems.Enqueue(id);
		}

		internal void StopStreaming()
		{
			if (!isRunning)
			{
				return;
			}

			lock (sendDataIdItems)
			{
				// Every outstanding send ID is handed to DeleteSendData under the queue lock.
				foreach (var id in sendDataIdItems)
				{
					protocol.DeleteSendData(id);
				}
			}

			// The start flag returns to 0 and the control commands are written again. The ID of
			// this write is not queued.
			protocol.GetAddressItem(startControlAddress).Data = 0;
			protocol.WriteMulti(controlCommand, StopCommandRequestResponse);
			IsRunning = false;
			dataProcessor.StopStreaming();
			recordManager.StopRecord();
			recordManager.MoveRecordToUserDirectory();
		}

		private void SetCommandRequestResponse(int result)
		{
			// A nonzero result is reported, but the setup ID is dequeued and deleted either way.
			if (result != 0)
			{
				if (MessageOccured != null)
				{
					MessageOccured(new Message(result, false));
				}
			}
			SendDataIdItem id;
			lock (sendDataIdItems) id = sendDataIdItems.Dequeue();
			protocol.DeleteSendData(id);
			return;
		}

		private void StopCommandRequestResponse(int result)
		{
			SendDataIdItem id = null;
			// Dequeues only if an entry remains, since StopStreaming does not queue its own write.
			lock (sendDataIdItems) if (sendDataIdItems.Count > 0) id = sendDataIdItems.Dequeue();
			if (id != null)
			{
				protocol.DeleteSendData(id);
			}
			if (result != 0)
			{
				if (MessageOccured != null)
				{
					MessageOccured(new Message(result, false));
				}
			}
		}

		private void StartCommandRequestResponse(int result)
		{
			SendDataIdItem id;
			// Removes the control write's ID. On a nonzero result, the error is reported and no
			// streaming round begins.
			lock (sendDataIdItems) id = sendDataIdItems.Dequeue();
			protocol.DeleteSendData(id);
			if (result != 0)
			{
				if (MessageOccured != null)
				{
					MessageOccured(new Message(result, false));
				}
				return;
			}

			// Each streaming command's result goes to StreamingCommandRequestResponse, and its raw
			// bytes go to StreamingSaveResponseData.
			SendDataIdItem sendIdItem = protocol.WriteStreaming(streamCommand, StreamingCommandRequestResponse, StreamingSaveResponseData);
			lock (sendDataIdItems) sendDataIdItems.Enqueue(sendIdItem);
		}

		private void StreamingCommandRequestResponse(int result)
		{
			// A failed response is reported and the view is told to stop on error. The counter and
			// queued ID stay as they are.
			if (result != 0)
			{
				if (MessageOccured != null)
				{
					MessageOccured(new Message(result, false));
				}
				((DataManagerBaseImpl)errorNotifyTarger).ViewManager.ErrorStop();
				return;
			}
			// With three streaming commands, count falls from 3 to 0, so the third successful
			// response closes the round.
			count--;
			if (count <= 0)
			{
				SendDataIdItem responseId;
				lock (sendDataIdItems) responseId = sendDataIdItems.Dequeue();
				protocol.DeleteSendData(responseId);
				var stateItem = protocol.GetAddressItem(stateAddress);
				// After each round the state address is read. The value 16 stops the session and
				// raises message 12970.
				if (stateItem.Data == 16)
				{
					StopStreaming();
					if (MessageOccured != null)
					{
						MessageOccured(new Message(12970, false));
					}
					return;
				}
				
				// Otherwise the load count advances and the next round is issued, so rounds repeat
				// until a stop.
				dataProcessor.UpdateLoadCount();
				count = streamCommand.Length;
				SendDataIdItem sendIdItem = protocol.WriteStreaming(streamCommand, StreamingCommandRequestResponse, StreamingSaveResponseData);
				lock (sendDataIdItems) sendDataIdItems.Enqueue(sendIdItem);
				return;
			}
		}

		void StreamingSaveResponseData(int result, string cmdKey, byte[] response )
		{
			var cmdData = (StreamingCommandData)protocol.GetCommandData2(cmdKey);
			var formatter = cmdData.PacketFormatter;
			var addressArray = cmdData.GetMapAddressKeyArray();
			var responseArray = new ArrayList();

			foreach (string name in addressArray)
			{
				var address = protocol.GetAddressItem(name);
				responseArray.Add(address);
			}
			// The command key's address-map keys are resolved to address items in order. The
			// formatter fills those items from the response bytes, and then the command's stream
			// key items go to the processor.
			formatter.ExtractData(response, responseArray);

			IEnumerable<StreamKeyItem> data = cmdData.GetStreamKeyItems();
			dataProcessor.OfferWaveDataKeys(data);
		}

		public void Initialize()
		{
			// RunToggled is raised once with IsInitializing true, so the controls match the
			// current run state at startup.
			IsInitializing = true;
			if (RunToggled != null)
			{
				RunToggled();
			}
			IsInitializing = false;
		}
	}
}
