using System.Collections;
using MEXE02CommonLib;

namespace WaveLib
{
	/// <summary>
	/// Copies the view's sampling settings into the wave data manager before sampling: the signal
	/// of every channel (CH1, CH2, ... as long as the view has them), N, and the trigger mode,
	/// channel, edge, position and level.
	/// </summary>
	public class WaveCmdSetLogic : ILastError
	{
		protected IWaveDataManager dataMan;
		protected WaveViewDataManager vdataMan;
		protected int lastError = 0;

		public WaveCmdSetLogic(IWaveDataManager dataMan, WaveViewDataManager vdataMan)
		{
			this.dataMan = dataMan;
			this.vdataMan = vdataMan;
		}

		public virtual bool SetWaveCmd()
		{
			lastError = 0;
			ArrayList chNames = new ArrayList();
			ArrayList signalIds = new ArrayList();
			for (int i = 1; vdataMan.GetChItem("CH" + i) != null; i++)
			{
				string chName = "CH" + i;
				int signalId = vdataMan.GetChSignalId(chName);
				if (signalId == -1)
				{
					SetLastError(4788);
					return false;
				}
				chNames.Add(chName);
				signalIds.Add(signalId);
			}
			dataMan.SetChSignal((string[])chNames.ToArray(typeof(string)), (int[])signalIds.ToArray(typeof(int)));
			dataMan.SetN(vdataMan.GetN());

			string trgCh = vdataMan.GetTriggerCh();
			dataMan.SetTriggerData(vdataMan.GetTriggerMode(), trgCh, vdataMan.GetTriggerEdge(trgCh),
				(short)vdataMan.GetTriggerPositionX(), (int)GetTriggerLevel(trgCh));
			return true;
		}

		/// <summary>
		/// The level is the signal value at the level mark.
		/// </summary>
		protected virtual decimal GetTriggerLevel(string chName)
		{
			return vdataMan.ConvertToYValue(chName, vdataMan.GetTriggerLevelY(chName));
		}

		public virtual int LastError
		{
			get { return lastError; }
		}

		private int GetLastError(int errorCode)
		{
			return errorCode + 268435456 + 4653056;
		}

		protected void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}

	/// <summary>
	/// WaveCmdSetLogic for ExWaveViewDataManager, whose stored trigger level already includes the
	/// channel's baseline value.
	/// </summary>
	public class WaveCmdSetLogic2 : WaveCmdSetLogic
	{
		public WaveCmdSetLogic2(IWaveDataManager dataMan, ExWaveViewDataManager vdataMan)
			: base(dataMan, vdataMan)
		{
		}

		protected override decimal GetTriggerLevel(string chName)
		{
			return ((ExWaveViewDataManager)vdataMan).GetTriggerLevelValue(chName);
		}
	}
}
