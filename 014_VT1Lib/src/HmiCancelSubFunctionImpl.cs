/*
 * Performs the cancel step itself. DoSubFunction requests online mode, sends the HMI cancel with
 * AccessKey to the axes flagged in the axis bank's target list through the NV logic, and then
 * requests offline. Finish then sets MessageSubject from the confirming-message table and
 * IsAllowedToDoNextStep from the result. AccessKey must be set before DoSubFunction runs, and the
 * NV logic must be registered with AddLogic.
 */
using System.Collections.Generic;

using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// Multi-axis HMI cancel: goes online, sends the HMI cancel with the access key (AccessKey,
	/// set by the dialog function) to every target axis through the "NvLogic"
	/// (NvMultiAxisLogicV2Impl), and goes offline again.
	/// </summary>
	public class HmiCancelSubFunctionImpl : ISubFunction, IAddLogic, ILastError, IConfirmingMessageCode2
	{
		protected readonly string SUBFUNC_FAIL = "SubFunctionFail";
		protected readonly string SUBFUNC_COMPLETED = "SubFunctionCompleted";
		protected IOnlineModeManager onlineModeMan;
		protected AxisBankInfoManagerImpl axisBankMan;
		protected NvMultiAxisLogicV2Impl nvLgc;
		protected int lastError;
		protected int messageSubject;
		protected bool isAllowedToDoNextStep = true;
		protected Dictionary<string, int> confirmingMessageCodeTable = new Dictionary<string, int>();

		public HmiCancelSubFunctionImpl(IOnlineModeManager onlineModeMan, AxisBankInfoManagerImpl axisBankMan)
		{
			this.onlineModeMan = onlineModeMan;
			this.axisBankMan = axisBankMan;
			// Both message keys start at zero so that Finish always finds them.
			// AddConfirmingMessageCode overwrites these presets.
			confirmingMessageCodeTable.Add(SUBFUNC_FAIL, 0);
			confirmingMessageCodeTable.Add(SUBFUNC_COMPLETED, 0);
			AccessKey = "";
		}

		/// <summary>The access key typed in the HMI cancel dialog.</summary>
		public string AccessKey { get; set; }

		public virtual bool DoSubFunction()
		{
			lastError = 0;
			if (!onlineModeMan.RequestOnline())
			{
				lastError = ((ILastError)onlineModeMan).LastError;
				// When going online fails, nothing is sent and no offline request is made.
				return Finish(false);
			}
			bool ret = CancelTargetAxes();
			// Offline is requested even after a failed cancel. Its own failure is reported only
			// when the cancel had succeeded, so the first error is kept.
			if (!onlineModeMan.RequestOffline(false) && ret)
			{
				lastError = ((ILastError)onlineModeMan).LastError;
				ret = false;
			}
			return Finish(ret);
		}

		/// <summary>Sends the cancel to each target axis (per-axis "HMICancel" commands of the NV logic).</summary>
		protected virtual bool CancelTargetAxes()
		{
			List<bool> targets = axisBankMan.GetTargetAxis();
			if (targets == null)
			{
				// A null list from GetTargetAxis counts as failure and takes the axis bank's
				// error.
				lastError = axisBankMan.LastError;
				return false;
			}
			if (!nvLgc.HMICancel(AccessKey, targets))
			{
				lastError = nvLgc.LastError;
				return false;
			}
			return true;
		}

		protected virtual bool Finish(bool ret)
		{
			// With no codes configured, MessageSubject stays zero, which the dialog function's
			// ShowMessage leaves out of the message.
			messageSubject = confirmingMessageCodeTable[ret ? SUBFUNC_COMPLETED : SUBFUNC_FAIL];
			isAllowedToDoNextStep = ret;
			return ret;
		}

		public virtual bool DoFunction()
		{
			return DoSubFunction();
		}

		public virtual int MessageSubject
		{
			get { return messageSubject; }
		}

		public virtual bool IsAllowedToDoNextStep
		{
			get { return isAllowedToDoNextStep; }
		}

		public virtual bool BreakOperation { get; set; }

		public virtual bool AddLogic(string key, object o)
		{
			lastError = 0;
			if (key == "NvLogic" && o is NvMultiAxisLogicV2Impl)
			{
				nvLgc = (NvMultiAxisLogicV2Impl)o;
				return true;
			}
			SetLastError(800);
			return false;
		}

		public virtual bool CheckSetLogic()
		{
			lastError = 0;
			if (nvLgc == null)
			{
				SetLastError(805);
				return false;
			}
			return true;
		}

		public virtual bool AddConfirmingMessageCode(string messageKey, int messageCode)
		{
			confirmingMessageCodeTable[messageKey] = messageCode;
			return true;
		}

		public virtual int LastError
		{
			get { return lastError; }
		}

		public virtual void MemoryRelease()
		{
			new MEXE02CommonLib.MemoryRelease().MemRelease(this);
		}

		private void SetLastError(int errorCode)
		{
			// The local code plus a fixed base for this class.
			lastError = errorCode + 0x18000000 + 0x045B0000;
		}
	}
}
