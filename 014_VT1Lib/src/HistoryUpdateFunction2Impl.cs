using MEXE02CommonLib;
using System.Collections;
using System.Windows.Forms;


namespace VT1Lib {
	/// <summary>
	/// Runs a history read between a suspend write and a resume write; the logic objects come in
	/// through AddLogic and the error remaps through AddSwapMessageCode.
	/// </summary>
	public class HistoryUpdateFunction2Impl : IFunction, IAddLogic, ILastError, ISwapMessageCode {
		const string SUSPEND	= "HistoryRenewalSuspend";
		const string RESUMED	= "HistoryRenewalResumed";

		private bool breakOperation;
		private int lastError;

		private ICodeLogic codeLgc;

		private CmdDataManagerImpl dataMan;
		private Hashtable suspendResumedLgcTbl = new Hashtable();
		protected Hashtable swapMessageCodeTbl = new Hashtable();

		ErrorMessageManager errMesManager = ErrorMessageManager.GetErrorMessageManager();

		public HistoryUpdateFunction2Impl( CmdDataManagerImpl dataMan ) {
			this.dataMan = dataMan;
		}

		#region IFunction

		/// <summary>
		/// set operation break on next loop or not
		/// </summary>
		public bool BreakOperation {
			get { return breakOperation; }
			set { breakOperation = value; }
		}

		public bool DoFunction() {
			bool ret = false;
			lastError = 0;

			// mouse shape wait
			Cursor.Current = Cursors.WaitCursor;

			// ”sióÁíÉríPÇÃÉRÉ}ÉìÉhÉçÉWÉbÉN
			CmdWriteLogic cmdLgc = (CmdWriteLogic)suspendResumedLgcTbl[SUSPEND];
			// If the suspend write fails the method returns at once, so no read is tried and no
			// resume is sent. A function set up without a suspend logic writes nothing here.
			ret = ( cmdLgc == null ) || CmdWrite( cmdLgc );
			if( !ret ) {
				return ret;
			}

			// read history
			ret = codeLgc.ReadHistory();
			if( !ret ) {
				lastError = codeLgc.LastError;
			}
			else {
				IViewManager dspMan = dataMan.ViewManager;
				if( dspMan == null ) {
					SetLastError(5394);
					ret = false;
				}
				else {
					// A manager that implements IViewManager2 gets the history-specific refresh;
					// any other manager gets the general UpdateView.
					if( dspMan is IViewManager2 ) {
						// Ê≈êVÉfÅ[É^ÇÃåƒÇ—èoÇµÇ≈ÅAï\é¶Çâ«Ç›çûÇ›
						ret = ((IViewManager2)dspMan).UpdateViewHistory();
					}
					else {
						// Ê≈êVÉfÅ[É^ÇÃåƒÇ—èoÇµÇ≈ÅAï\é¶Çâ«Ç›çûÇ›
						ret = dspMan.UpdateView();
					}
					if( !ret ) {
						lastError = dspMan.LastError;
					}
				}
			}

			// é∏îsÇµÇΩÇÁÅAØBÇÈÇÒÇ%Ç™%›
			if (!ret && !dataMan.CheckPortError(lastError)) {
				// With no remap entry the dialog shows the generic code, with the raw error passed
				// beside it.
				int newErrorCode = 5671;
				// Only the low 16 bits are used as the key, so codes that differ only in the high
				// half share one remap.
				if (swapMessageCodeTbl.ContainsKey(lastError & 0xFFFF)) {
					newErrorCode = GetLastError((int)swapMessageCodeTbl[lastError & 0xFFFF]);
				}
				errMesManager.SetError(newErrorCode, lastError, MessageBoxButtons.OK);
			}

			// ”sióÁíÉríPÇÃÉRÉ}ÉìÉhÉçÉWÉbÉN
			cmdLgc = (CmdWriteLogic)suspendResumedLgcTbl[RESUMED];
			// The resume write runs after both success and failure, so the method's result is the
			// resume result and a failed read can still return true; with no resume logic set it is
			// the read and refresh result.
			if( cmdLgc != null ) {
				ret = CmdWrite( cmdLgc );
			}

			// mouse shape reset
			Cursor.Current = Cursors.Default;

			return ret;
		}

		private bool CmdWrite( CmdWriteLogic cmdLgc ) {
			// Port errors are left to the data manager's check and raise no dialog here.
			bool ret = cmdLgc.WriteCmd();
			if( !ret ) {
				lastError = cmdLgc.LastError;
				if( !dataMan.CheckPortError( lastError ) ) {
					int newErrorCode = lastError;
					if (swapMessageCodeTbl.ContainsKey(lastError & 0xFFFF)) {
						newErrorCode = GetLastError((int)swapMessageCodeTbl[lastError & 0xFFFF]);
					}
					// As in DoFunction: the remapped code (or the raw error) first and the raw
					// error second.
					errMesManager.SetError(newErrorCode, lastError, MessageBoxButtons.OK);
				}
			}
			return ret;
		}

		#endregion

		#region IAddLogic

		/// <summary>
		/// _ìÆÉçÉWÉbÉNÇêÆóùÇ∑ÇÈÇΩÇﬂÇÃñÇéÆ
		/// </summary>
		/// <param name="key">äÓñ{ÉâÉWÉbÉNÅHÅAî≈ñàÇ…íuÇ´Ç©ÇÌÇÈÇÈ</param>
		/// <param name="o">â¡Ç¶ÇÈÉIÉuÉWÉFÉNÉgÉåÉtÉ@ÉåÉìÉX</param>
		/// <returns>É`ÉFÉbÉNåãâ -> true: OK / false: åxçê</returns>
		public bool AddLogic(string key, object o) {
			// A later ICodeLogic replaces an earlier one; any other object type is accepted and
			// ignored.
			if (o is ICodeLogic) {
				codeLgc = (ICodeLogic)o;
			}
			else if (o is CmdWriteLogic) {
				// A duplicate key makes Hashtable.Add throw rather than return false.
				this.suspendResumedLgcTbl.Add(key, o );
				return true;
			}
			return true;
		}

		/// <summary>
		/// éÆìoò^ÇîOÇÃÇΩÇﬂLÇ¢Ç›ÇÈ
		/// </summary>
		public bool CheckSetLogic() {
			bool ret = true;
			// DoFunction needs codeLgc, so parsing fails unless one was added.
			if (codeLgc == null) {
				SetLastError(800);
				ret = false;
			}
			return ret;
		}

		#endregion

		#region ILastError

		public int LastError {
			get { return lastError; }
		}

		#endregion

		public bool AddSwapMessageCode(int orgCode, int newCode) {
			// The first mapping for a code wins; a second one is rejected with an error.
			if (swapMessageCodeTbl.ContainsKey(orgCode)) {
				SetLastError(801);
				return false;
			}
			swapMessageCodeTbl.Add(orgCode, newCode);
			return true;
		}

		private int GetLastError(int errorCode) {
			// For example, code 800 gives 800 + 0x18000000 + 0x02F00000, i.e. 0x1AF00320.
			return errorCode + 0x18000000 + 0x02F00000;
		}
		private void SetLastError(int errorCode) {
			lastError = GetLastError(errorCode);
		}
	}
}
