/*
 * Runs an alarm reset through the attached AlarmLogicImpl and, if the reset fails, reports a
 * message to the shared ErrorMessageManager. A parser creates it with a command data manager, and
 * AddLogic then supplies the alarm logic. CheckSetLogic confirms the logic is set, since
 * DoFunction uses alarmLgc without checking it. AddSwapMessageCode fills a table that replaces the
 * code shown in the failure message.
 */
using System.Collections;
namespace VT1Lib
{
	using MEXE02CommonLib;
	public class AlarmResetFunctionImpl : IFunction, IAddLogic, ILastError, ISwapMessageCode
	{
		protected int lastError = 0;
		protected AlarmLogicImpl alarmLgc = null;
		protected CmdDataManagerImpl dataMan = null;
		protected Hashtable swapMessageCodeTbl = new Hashtable();
		private bool breakOperation = false;
		protected ErrorMessageManager errMesManager = ErrorMessageManager.GetErrorMessageManager();

		public AlarmResetFunctionImpl(CmdDataManagerImpl dataMan)
		{
			this.dataMan = dataMan;
		}

		public bool AddLogic(string key, object o)
		{
			alarmLgc = (AlarmLogicImpl)o;
			return true;
		}

		public bool BreakOperation
		{
			get {
				return breakOperation;
			}
			set {
				breakOperation = value;
			}
		}

		public bool CheckSetLogic()
		{
			bool ret = true;
			if (alarmLgc == null) {
				SetLastError(800);
				ret = false;
			}
			return ret;
		}

		public virtual bool DoFunction()
		{
			bool ret = alarmLgc.ResetCode();
			if (!ret) {
				lastError = alarmLgc.LastError;
				if (!((DataManagerBaseImpl)dataMan).CheckPortError(lastError)) {
					// Port errors skip the message. Otherwise the low 16 bits select the swap
					// entry; for example, 402785056 & 0xffff = 800. A match turns lastError into
					// the replacement code plus this class's offset.
					int orgMesCode = alarmLgc.LastError & 0xffff;
					if (swapMessageCodeTbl.ContainsKey(orgMesCode)) {
						SetLastError((int)swapMessageCodeTbl[orgMesCode]);
					}
					errMesManager.SetError(GetLastError(5670), lastError, System.Windows.Forms.MessageBoxButtons.OK);
					// Only the message carries the swapped code; after it, LastError holds the
					// logic's raw error again.
					lastError = alarmLgc.LastError;
				}
			}
			return ret;
		}

		public int LastError
		{
			get {
				return lastError;
			}
		}

		public bool AddSwapMessageCode(int orgCode, int newCode)
		{
			if (swapMessageCodeTbl.ContainsKey(orgCode)) {
				SetLastError(801);
				return false;
			}
			swapMessageCodeTbl.Add(orgCode, newCode);
			return true;
		}

		private int GetLastError(int errorCode)
		{
			return errorCode + 402653184 + 131072;
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
