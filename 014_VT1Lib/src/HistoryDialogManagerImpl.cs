/*
 * Builds and refreshes a HistoryDialog for DialogManagerBaseImpl. NewDialog creates the dialog,
 * applies its resources and passes the four viewWaitParam values in order as cycle, count, margin
 * and maximum count. UpdateDialog rereads the shown dialog.
 */
using System.Windows.Forms;

using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// Dialog manager of the alarm-history dialog (HistoryDialog).
	/// </summary>
	public class HistoryDialogManagerImpl : DialogManagerBaseImpl
	{
		protected HistoryDialogDataManager vdataMan;
		protected CmdDataManagerImpl dataMan;

		public HistoryDialogManagerImpl(string viewManagerName, ResourceManager resMan, HistoryDialogDataManager vdataMan, CmdDataManagerImpl dataMan)
			: base(viewManagerName, resMan)
		{
			this.vdataMan = vdataMan;
			this.dataMan = dataMan;
		}

		protected override Form NewDialog()
		{
			HistoryDialog dialog = new HistoryDialog(resMan, vdataMan);
			dialog.InitializeResource();
			dialog.SetViewWaitParameter(viewWaitParam[0], viewWaitParam[1], viewWaitParam[2], viewWaitParam[3]);
			return dialog;
		}

		protected override bool UpdateDialog()
		{
			HistoryDialog dialog = (HistoryDialog)view;
			if (!dialog.UpdateView())
			{
				// The dialog's error is copied so the manager reports the same code.
				lastError = dialog.LastError;
				return false;
			}
			return true;
		}
	}
}
