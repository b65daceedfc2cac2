/*
 * Switches a control's Enabled state from one monitored value compared with a threshold; reversal
 * inverts the result. Initialize only applies the default state and reads no data. Every Update
 * reads the value afresh.
 */
using System;
using System.Windows.Forms;

using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// Enables a control while the monitored value (cmdKey) is at least the threshold (reversed:
	/// below it). Initialize sets the default state.
	/// </summary>
	public class EnableDisableViewLogicImpl : IInitializeLogic, IUpdateLogic
	{
		protected string cmdKey;
		protected int threshold;
		protected CmdDataManagerImpl dataMan;
		protected bool reversal;
		protected bool defEnabled;
		protected int lastError;

		public EnableDisableViewLogicImpl(string cmdKey, int threshold, CmdDataManagerImpl dataMan, bool reversal, bool defEnabled)
		{
			this.cmdKey = cmdKey;
			this.threshold = threshold;
			this.dataMan = dataMan;
			this.reversal = reversal;
			this.defEnabled = defEnabled;
		}

		public virtual bool Initialize(Control ctrl)
		{
			lastError = 0;
			ctrl.Enabled = defEnabled;
			return true;
		}

		public virtual bool Finalize()
		{
			return true;
		}

		public virtual bool Update(object ctrl)
		{
			lastError = 0;
			int value = dataMan.GetValue(cmdKey);
			// If the read fails, the control keeps its current state and the data manager's error
			// is passed on.
			if (dataMan.LastError != 0)
			{
				lastError = dataMan.LastError;
				return false;
			}
			// With threshold 5, a value of 5 enables the control and 4 disables it. With reversal
			// set, the result is the other way round.
			bool enabled = value >= threshold;
			((Control)ctrl).Enabled = reversal ? !enabled : enabled;
			return true;
		}

		public int LastError
		{
			get { return lastError; }
		}
	}
}
