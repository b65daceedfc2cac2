/*
 * Runs the electro-damper information dialog through an ElectroDamperInformationDialogManagerImpl,
 * which AddLogic must supply and CheckSetLogic confirms before DoFunction. DoFunction rebuilds the
 * dialog on each call and reports a failure from ShowMyDialog through ErrorMessageManager. Error
 * codes carry the 0x1A980000 offset.
 */
using System.Windows.Forms;
using MEXE02CommonLib;

namespace VT1Lib
{
	public class ElectroDamperInformationFunctionImpl : IFunctionEx, IFunction, IAddLogic, ILastError, IMemoryRelease
	{
		protected bool breakOperation;

		protected int lastError;


		protected ElectroDamperInformationDialogManagerImpl dlgMan;

		private Form formDlg;
		protected CmdReadMultiLogic cmdReadLogic;
		protected ErrorMessageManager errMan = ErrorMessageManager.GetErrorMessageManager();

		/// <summary>
		/// Only its Title is set in this class, through SetDialogTitle.
		/// </summary>
		protected SaveFileDialog favoriteExportDialog = new SaveFileDialog();

		public ElectroDamperInformationFunctionImpl()
		{
		}

		public virtual void Cancel()
		{
			if (this.formDlg != null)
			{
				this.formDlg.Hide();
			}
		}

		public virtual void ErrorStop(int code)
		{
			this.formDlg.Hide();
		}

		public virtual bool SetDialogTitle(string text)
		{
			this.favoriteExportDialog.Title = text;
			return true;
		}

		public virtual bool AddLogic(string key, object o)
		{
			bool result;
			if (key == "" || o == null)
			{
				this.SetLastError(800);
				result = false;
			}
			else
			{
				// Only a dialog manager is accepted. The key is not stored, and a later call
				// replaces the earlier manager.
				if (o is ElectroDamperInformationDialogManagerImpl)
				{
					this.dlgMan = (ElectroDamperInformationDialogManagerImpl)o;
				}
				else
				{
					this.SetLastError(800);
					result = false;
					return result;
				}
				result = true;
			}
			return result;
		}

		public virtual bool BreakOperation
		{
			get
			{
				return this.breakOperation;
			}
			set
			{
				this.breakOperation = value;
			}
		}

		public virtual bool CheckSetLogic()
		{
			bool result;
			if (this.dlgMan == null)
			{
				this.SetLastError(800);
				result = false;
			}
			else
			{
				result = true;
			}
			return result;
		}

		public virtual bool DoFunction()
		{
			this.lastError = 0;
			// The manager's old view is deleted while IsCurrentView is false, and the flag is set
			// back before the new dialog is created.
			this.dlgMan.IsCurrentView = false;
			this.formDlg = null;
			this.dlgMan.DeleteView();
			this.dlgMan.IsCurrentView = true;
			// formDlg was cleared just above, so this always builds a new dialog.
			if (this.formDlg == null)
			{
				this.formDlg = this.dlgMan.CreateDialog();
			}
			bool shown = this.dlgMan.ShowMyDialog();
			bool result;
			// ShowMyDialog returning false with LastError 0 still counts as success; only false
			// together with a code is reported.
			if (!shown && this.dlgMan.LastError == 0)
			{
				result = true;
			}
			else if (!shown)
			{
				this.lastError = this.dlgMan.LastError;
				this.ErrorProcess();
				result = false;
			}
			else
			{
				result = true;
			}
			return result;
		}

		protected virtual bool ErrorProcess()
		{
			bool result;
			if (this.lastError != 0)
			{
				// The message shown is always code 5393 with this class's offset, whatever value
				// lastError holds.
				this.errMan.SetError(this.GetLastError(5393), MessageBoxButtons.OK);
				result = false;
			}
			else
			{
				result = true;
			}
			return result;
		}

		public int LastError
		{
			get
			{
				return this.lastError;
			}
		}

		private int GetLastError(int errorCode)
		{
			return errorCode + 0x18000000 + 0x2980000;
		}

		private void SetLastError(int errorCode)
		{
			this.lastError = this.GetLastError(errorCode);
		}

		public virtual void MemoryRelease()
		{
			MemoryRelease memoryRelease = new MemoryRelease();
			memoryRelease.MemRelease(this);
		}
	}
}
