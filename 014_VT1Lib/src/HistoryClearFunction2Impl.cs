/*
 * DoFunction brackets the clear with the two CmdWriteLogic entries registered under SUSPEND and
 * RESUMED, and does its work through the ICodeLogic passed to AddLogic. CheckSetLogic confirms
 * that all three are present. Once suspend succeeds, the history is reset, read back and the view
 * refreshed, and resume is written whether or not those steps worked. Every step records its
 * failure in the shared lastError.
 */
using System.Collections;
using System.Windows.Forms;

using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// Clears the drive's alarm history: suspends history renewal ("HistoryRenewalSuspend"),
	/// resets the history through the ICodeLogic, reads it back, refreshes the view and resumes
	/// renewal ("HistoryRenewalResumed").
	/// </summary>
	public class HistoryClearFunction2Impl : IFunction, IAddLogic, ILastError, ISwapMessageCode
	{
		const string SUSPEND = "HistoryRenewalSuspend";
		const string RESUMED = "HistoryRenewalResumed";

		private bool breakOperation;
		private int lastError;
		private ICodeLogic codeLgc;
		private CmdDataManagerImpl dataMan;
		private Hashtable suspendResumedLgcTbl = new Hashtable();
		protected Hashtable swapMessageCodeTbl = new Hashtable();
		ErrorMessageManager errMesManager = ErrorMessageManager.GetErrorMessageManager();

		public HistoryClearFunction2Impl(CmdDataManagerImpl dataMan)
		{
			this.dataMan = dataMan;
		}

		public bool BreakOperation
		{
			get { return breakOperation; }
			set { breakOperation = value; }
		}

		public bool DoFunction()
		{
			lastError = 0;
			Cursor.Current = Cursors.WaitCursor;
			// If suspend fails, nothing is reset and resume is not sent; CmdWrite has already
			// reported the error. This relies on CheckSetLogic having succeeded, since a missing
			// entry casts to null.
			if (!CmdWrite((CmdWriteLogic)suspendResumedLgcTbl[SUSPEND]))
			{
				Cursor.Current = Cursors.Default;
				return false;
			}
			// The && means ReadHistory runs only after ResetHistory succeeds.
			bool ret = codeLgc.ResetHistory() && codeLgc.ReadHistory();
			if (!ret)
			{
				lastError = codeLgc.LastError;
			}
			else
			{
				IViewManager dspMan = dataMan.ViewManager;
				if (dspMan == null)
				{
					SetLastError(5394);
					ret = false;
				}
				else
				{
					// A manager that is an IViewManager2 refreshes only the history view; any
					// other manager refreshes the whole view.
					ret = (dspMan is IViewManager2) ? ((IViewManager2)dspMan).UpdateViewHistory() : dspMan.UpdateView();
					if (!ret)
					{
						lastError = dspMan.LastError;
					}
				}
			}
			// A message is raised only when CheckPortError returns false for the code.
			if (!ret && !dataMan.CheckPortError(lastError))
			{
				errMesManager.SetError(SwapCode(GetLastError(5672)), lastError, MessageBoxButtons.OK);
			}
			// Resume runs even after a failed clear. If resume fails, its error replaces lastError
			// and the result is false.
			bool resumed = CmdWrite((CmdWriteLogic)suspendResumedLgcTbl[RESUMED]);
			Cursor.Current = Cursors.Default;
			return ret && resumed;
		}

		private bool CmdWrite(CmdWriteLogic cmdLgc)
		{
			if (cmdLgc.WriteCmd())
			{
				return true;
			}
			lastError = cmdLgc.LastError;
			if (!dataMan.CheckPortError(lastError))
			{
				errMesManager.SetError(SwapCode(lastError), lastError, MessageBoxButtons.OK);
			}
			return false;
		}

		/// <summary>The message configured for the low 16 bits of code, or code itself.</summary>
		private int SwapCode(int code)
		{
			if (swapMessageCodeTbl.ContainsKey(lastError & 0xFFFF))
			{
				return GetLastError((int)swapMessageCodeTbl[lastError & 0xFFFF]);
			}
			return code;
		}

		public bool AddLogic(string key, object o)
		{
			if (o is ICodeLogic)
			{
				codeLgc = (ICodeLogic)o;
				return true;
			}
			// A second ICodeLogic replaces the first, and a CmdWriteLogic under a key already held
			// is refused with 800.
			if (o is CmdWriteLogic && !suspendResumedLgcTbl.ContainsKey(key))
			{
				suspendResumedLgcTbl.Add(key, o);
				return true;
			}
			SetLastError(800);
			return false;
		}

		public bool CheckSetLogic()
		{
			if (codeLgc == null || !suspendResumedLgcTbl.ContainsKey(SUSPEND) || !suspendResumedLgcTbl.ContainsKey(RESUMED))
			{
				SetLastError(800);
				return false;
			}
			return true;
		}

		public int LastError
		{
			get { return lastError; }
		}

		public bool AddSwapMessageCode(int orgCode, int newCode)
		{
			if (swapMessageCodeTbl.ContainsKey(orgCode))
			{
				SetLastError(801);
				return false;
			}
			swapMessageCodeTbl.Add(orgCode, newCode);
			return true;
		}

		private int GetLastError(int errorCode)
		{
			// For example, 800 (0x320) becomes 0x1C4B0320.
			return errorCode + 0x18000000 + 0x044B0000;
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
