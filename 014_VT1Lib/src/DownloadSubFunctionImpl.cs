/*
 * Carries out one download step. The caller's bank table (bank number to data ids) is turned into
 * Data objects and written through the download logic while its progress dialog is shown. AddLogic
 * must supply the logic first; CheckSetLogic reports whether that has happened. The outcome is
 * published as messageSubject and isAllowedToDoNextStep, which Finish sets together. The message
 * codes come from confirmingMessageCodeTable: 0 by default, replaceable through
 * AddConfirmingMessageCode. The parameterless DoSubFunction and DoFunction always fail with an
 * error code.
 */
using System.Collections.Generic;
using System.Windows.Forms;

using MEXE02CommonLib;
using VTCommonLib;

namespace VT1Lib
{
	/// <summary>
	/// Multi-axis download step: writes the data of each target bank (bank -> addresses, from
	/// the partial communication function) through the "DownloadLogic"
	/// (DownloadMultiBankLogicV2Impl) and waits for its progress dialog. The connection is held
	/// by the calling function.
	/// </summary>
	public class DownloadSubFunctionImpl : ISubFunctionWithDataId, IAddLogic, ILastError, IConfirmingMessageCode2
	{
		/// <summary>
		/// These three strings are the keys that DoSubFunction and Finish read from
		/// confirmingMessageCodeTable.
		/// </summary>
		protected readonly string SUBFUNC_FAIL = "SubFunctionFail";
		protected readonly string SUBFUNC_COMPLETED = "SubFunctionCompleted";
		protected readonly string SUBFUNC_CANCELLED = "SubFunctionCancelled";
		protected IDataManager dataMan;
		protected IProtocolManager protocolMan;
		protected IDocument doc;
		protected DownloadMultiBankLogicV2Impl dwlLgc;
		protected int lastError;
		protected int messageSubject;
		protected bool isAllowedToDoNextStep = true;
		protected Dictionary<string, int> confirmingMessageCodeTable = new Dictionary<string, int>();

		public DownloadSubFunctionImpl(IDataManager dataMan, IProtocolManager protocolMan, IDocument doc)
		{
			this.dataMan = dataMan;
			this.protocolMan = protocolMan;
			this.doc = doc;
			confirmingMessageCodeTable.Add(SUBFUNC_FAIL, 0);
			confirmingMessageCodeTable.Add(SUBFUNC_COMPLETED, 0);
			confirmingMessageCodeTable.Add(SUBFUNC_CANCELLED, 0);
		}

		public virtual bool DoSubFunction(Dictionary<int, int[]> data, List<bool> info)
		{
			lastError = 0;
			// Each bank maps to an array of Data in the same order as its ids.
			Dictionary<int, Data[]> datas = new Dictionary<int, Data[]>();
			foreach (KeyValuePair<int, int[]> bank in data)
			{
				Data[] bankDatas = new Data[bank.Value.Length];
				for (int i = 0; i < bank.Value.Length; i++)
				{
					bankDatas[i] = dataMan.GetData(bank.Value[i]);
					// One unresolved id stops the whole step before anything is sent. Banks
					// already resolved are dropped.
					if (bankDatas[i] == null)
					{
						lastError = dataMan.LastError;
						return Finish(false);
					}
				}
				datas.Add(bank.Key, bankDatas);
			}
			// dwlLgc must have been set through AddLogic before this call.
			if (!dwlLgc.Download(datas))
			{
				lastError = dwlLgc.LastError;
				return Finish(false);
			}
			DialogResult result = dwlLgc.GetDialog().ShowDialog(ErrorMessageManager.GetErrorMessageManager().OwnerWindow);
			// The write command is cleared after the dialog closes, whatever its result, and
			// before the result is examined.
			dwlLgc.ClearWriteMultiCommand();
			if (result == DialogResult.Cancel)
			{
				// Cancel skips Finish. It returns false with lastError still 0, sets the cancelled
				// message code and blocks the next step.
				messageSubject = confirmingMessageCodeTable[SUBFUNC_CANCELLED];
				isAllowedToDoNextStep = false;
				return false;
			}
			// Any result other than OK or Cancel, such as Abort, counts as a failure, with the
			// error taken from the logic.
			if (result != DialogResult.OK)
			{
				lastError = dwlLgc.LastError;
				return Finish(false);
			}
			return Finish(true);
		}

		protected virtual bool Finish(bool ret)
		{
			messageSubject = confirmingMessageCodeTable[ret ? SUBFUNC_COMPLETED : SUBFUNC_FAIL];
			isAllowedToDoNextStep = ret;
			return ret;
		}

		/// <summary>Needs the bank table; without it there is nothing to download.</summary>
		public virtual bool DoSubFunction()
		{
			// A fixed base is added to the local code: 0x489 becomes 0x1C500000 + 0x489 =
			// 0x1C500489.
			SetLastError(0x489);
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
			lastError = 0;
			// Only the exact key "DownloadLogic" paired with a DownloadMultiBankLogicV2Impl is
			// accepted. Anything else fails with code 800 and leaves dwlLgc unchanged.
			if (key == "DownloadLogic" && o is DownloadMultiBankLogicV2Impl)
			{
				dwlLgc = (DownloadMultiBankLogicV2Impl)o;
				return true;
			}
			SetLastError(800);
			return false;
		}

		public virtual bool CheckSetLogic()
		{
			lastError = 0;
			if (dwlLgc == null)
			{
				SetLastError(805);
				return false;
			}
			return true;
		}

		public virtual bool AddConfirmingMessageCode(string messageKey, int messageCode)
		{
			lastError = 0;
			// The indexer replaces an existing code or adds a new key. Only the three keys above
			// are ever read.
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
			lastError = errorCode + 0x18000000 + 0x04500000;
		}
	}
}
