/*
 * Specializes the base dialog manager for the electronic-damper information dialog. NewDialog
 * builds the dialog from the inherited resource manager and document plus the view-data manager,
 * loads its texts, and passes it four wait parameters. UpdateDialog refreshes the current view and
 * copies its error on failure.
 */
using System.Windows.Forms;

using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// Dialog manager of the electronic-damper information dialog.
	/// </summary>
	public class ElectroDamperInformationDialogManagerImpl : DialogManagerBaseImpl
	{
		protected ElectroDamperInformationDialogViewDataManagerImpl vdataMan;
		protected ElectroDamperInformationDataManagerImpl dataMan;

		public ElectroDamperInformationDialogManagerImpl(string viewManagerName, ResourceManagerForIPartsView2 resMan,
			ElectroDamperInformationDialogViewDataManagerImpl vdataMan, ElectroDamperInformationDataManagerImpl dataMan)
			: base(viewManagerName, resMan)
		{
			this.vdataMan = vdataMan;
			this.dataMan = dataMan;
		}

		protected override Form NewDialog()
		{
			ElectroDamperInformationDialog dialog = new ElectroDamperInformationDialog(resMan, vdataMan, doc);
			dialog.InitializeResource();
			// viewWaitParam must hold at least four entries. They are passed on positionally.
			dialog.SetViewWaitParameter(viewWaitParam[0], viewWaitParam[1], viewWaitParam[2], viewWaitParam[3]);
			return dialog;
		}

		protected override bool UpdateDialog()
		{
			// The cast relies on view being the dialog created by NewDialog.
			ElectroDamperInformationDialog dialog = (ElectroDamperInformationDialog)view;
			if (!dialog.UpdateView())
			{
				lastError = dialog.LastError;
				return false;
			}
			return true;
		}
	}
}
