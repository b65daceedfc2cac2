/*
 * Checks the axes before an HMI cancel and tells the caller, through IsAllowedToDoNextStep,
 * whether to go on. DoSubFunction reads the target-axis flags from the axis bank. It stops with
 * the no-target message when no flag is set, and otherwise has the HMI status logic read from the
 * drive. Only a successful read allows the next step. The status logic must be registered with
 * AddLogic first.
 */
using System.Collections.Generic;

using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// Step before an HMI cancel: checks that there is a target axis and that every target axis
	/// answers the HMI status command ("HmiStatusLogic", a CmdReadMultiLogic). When no axis is a
	/// target the next steps are skipped.
	/// </summary>
	public class HmiStatusConfirmingSubFunctionImpl : ISubFunction, IAddLogic, ILastError, IConfirmingMessageCode2
	{
		protected readonly string SUBFUNC_FAIL = "SubFunctionFail";
		protected readonly string SUBFUNC_NOTARGET = "SubFunctionNoTarget";
		protected AxisBankInfoManagerImpl axisBankMan;
		protected CmdReadMultiLogic statusLgc;
		protected int lastError;
		protected int messageSubject;
		protected bool isAllowedToDoNextStep = true;
		protected Dictionary<string, int> confirmingMessageCodeTable = new Dictionary<string, int>();

		public HmiStatusConfirmingSubFunctionImpl(AxisBankInfoManagerImpl axisBankMan)
		{
			this.axisBankMan = axisBankMan;
			confirmingMessageCodeTable.Add(SUBFUNC_FAIL, 0);
			confirmingMessageCodeTable.Add(SUBFUNC_NOTARGET, 0);
		}

		public virtual bool DoSubFunction()
		{
			lastError = 0;
			messageSubject = 0;
			// All three values are reset at the start, so a failed or skipped run never keeps the
			// previous run's permission or message.
			isAllowedToDoNextStep = false;
			List<bool> targets = axisBankMan.GetTargetAxis();
			if (targets == null)
			{
				lastError = axisBankMan.LastError;
				messageSubject = confirmingMessageCodeTable[SUBFUNC_FAIL];
				return false;
			}
			// Having no target is not a failure. The method returns true with lastError zero but
			// blocks the next step, so the caller shows the no-target message and stops.
			if (!targets.Contains(true))
			{
				messageSubject = confirmingMessageCodeTable[SUBFUNC_NOTARGET];
				return true;
			}
			if (!statusLgc.ReadData())
			{
				lastError = statusLgc.LastError;
				messageSubject = confirmingMessageCodeTable[SUBFUNC_FAIL];
				return false;
			}
			// On success MessageSubject stays zero.
			isAllowedToDoNextStep = true;
			return true;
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
			if (key == "HmiStatusLogic" && o is CmdReadMultiLogic)
			{
				statusLgc = (CmdReadMultiLogic)o;
				return true;
			}
			SetLastError(800);
			return false;
		}

		public virtual bool CheckSetLogic()
		{
			lastError = 0;
			if (statusLgc == null)
			{
				SetLastError(805);
				return false;
			}
			return true;
		}

		public virtual bool AddConfirmingMessageCode(string messageKey, int messageCode)
		{
			// A configured code replaces the zero preset for that key.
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
			lastError = errorCode + 0x18000000 + 0x045A0000;
		}
	}
}
