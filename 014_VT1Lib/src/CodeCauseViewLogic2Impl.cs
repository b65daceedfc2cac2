/*
 * Initialize logic that copies the cause text of the history code item currently selected in the
 * history view data manager into the given control.
 */
namespace VT1Lib
{
	using MEXE02CommonLib;
	using System.Windows.Forms;

	public class CodeCauseViewLogic2Impl : IInitializeLogic, ILastError
	{
		protected int lastError;

		private HistoryViewDataManager vdataMan = null;
		private MEXE02CommonLib.CodeManager codeMan = null;

		// --------------------------------

		public CodeCauseViewLogic2Impl(HistoryViewDataManager vdataMan, CodeManager codeMan)
		{
			this.vdataMan = vdataMan;
			this.codeMan = codeMan;
		}

		public bool Finalize()
		{
			// Always returns false.
			return false;
		}

		public virtual bool Initialize(Control ctrl)
		{
			// When nothing is selected the control keeps its text and the call still succeeds.
			CodeItem codeItem = vdataMan.GetSelectedHistoryCodeItem();
			if (codeItem != null)
			{
				ctrl.Text = codeItem.Cause;
				return true;
			}

			return true;
		}

		public int LastError
		{
			get
			{
				return lastError;
			}
		}
		private int GetLastError(int errorCode)
		{
			return (errorCode + 402653184 + 32374784);
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
