/*
 * Runs the initialize step over several axes: AddLogic must first hand it the "NvLogic", then
 * DoSubFunction(info) passes the axis flags to that logic's Initialize. The result is recorded in
 * lastError, messageSubject and isAllowedToDoNextStep for the caller to read afterwards. The
 * confirming-message table maps the two outcome keys to codes that callers may replace through
 * AddConfirmingMessageCode.
 */
using System.Collections.Generic;

using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// Multi-axis initialize step: resets the parameters in NV of the chosen target axes through
	/// the "NvLogic" (NvMultiAxisLogicV2Impl). The connection is held by the calling function; a
	/// port error stops the following steps.
	/// </summary>
	public class InitializeSubFunctionImpl : ISubFunctionWithInfo, IAddLogic, ILastError, IConfirmingMessageCode2
	{
		protected readonly string SUBFUNC_FAIL = "SubFunctionFail";
		protected readonly string SUBFUNC_COMPLETED = "SubFunctionCompleted";
		protected IProtocolManager protMan;
		protected NvMultiAxisLogicV2Impl nvLgc;
		protected int lastError;
		protected int messageSubject;
		protected bool isAllowedToDoNextStep = true;
		/// <summary>
		/// Both keys start at 0 until AddConfirmingMessageCode sets them; DoSubFunction(info) reads
		/// them with the indexer, so the two keys must stay in the table.
		/// </summary>
		protected Dictionary<string, int> confirmingMessageCodeTable = new Dictionary<string, int>();

		public InitializeSubFunctionImpl(IProtocolManager protMan)
		{
			this.protMan = protMan;
			confirmingMessageCodeTable.Add(SUBFUNC_FAIL, 0);
			confirmingMessageCodeTable.Add(SUBFUNC_COMPLETED, 0);
		}

		public virtual bool DoSubFunction(List<bool> info)
		{
			lastError = 0;
			// Short-circuits when no logic was added, so a missing NvLogic reads as a plain
			// failure and Initialize is never called on null.
			bool ret = nvLgc != null && nvLgc.Initialize(info);
			if (!ret)
			{
				// Without a logic there is no LastError to copy, so a code of this class's own is
				// used, built like the others here from a minor number plus the same two offsets.
				lastError = nvLgc != null ? nvLgc.LastError : 805 + 0x18000000 + 0x045D0000;
			}
			messageSubject = confirmingMessageCodeTable[ret ? SUBFUNC_COMPLETED : SUBFUNC_FAIL];
			// Only a port error stops the following steps; any other failure still lets them run.
			isAllowedToDoNextStep = ret || !protMan.CheckPortError(lastError);
			return ret;
		}

		/// <summary>Needs the chosen axes; without them there is nothing to initialize.</summary>
		public virtual bool DoSubFunction()
		{
			// Always fails and leaves messageSubject and isAllowedToDoNextStep as the last
			// DoSubFunction(info) call set them.
			lastError = 0x489 + 0x18000000 + 0x045D0000;
			return false;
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
			if (key == "NvLogic" && o is NvMultiAxisLogicV2Impl)
			{
				nvLgc = (NvMultiAxisLogicV2Impl)o;
				return true;
			}
			lastError = 800 + 0x18000000 + 0x045D0000;
			return false;
		}

		public virtual bool CheckSetLogic()
		{
			return nvLgc != null;
		}

		public virtual bool AddConfirmingMessageCode(string messageKey, int messageCode)
		{
			// The indexer both replaces an existing key and adds a new one, so this never fails.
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
	}
}
