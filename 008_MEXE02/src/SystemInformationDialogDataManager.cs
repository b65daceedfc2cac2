/*
 * Maps control names to initialize logic and update logic for the system information dialog.
 * InitializeView and UpdateView find the logic registered under the control's Name and run it,
 * while the two Add methods fill the tables. The tables are independent, so one name can have both
 * kinds. LastError reflects only the most recent call.
 */
using System.Windows.Forms;
using System.Collections;
using MEXE02CommonLib;

namespace MEXE02
{
	/// <summary>
	/// SystemInformationDialogDataManager の概要の説明です。
	/// </summary>
	public class SystemInformationDialogDataManager
	{
		private SystemInformationDataManager dataMan;
		private Hashtable initializeLgcTable = new Hashtable();
		private Hashtable updateLgcTable = new Hashtable();
		private int lastError = 0;

		public SystemInformationDialogDataManager(SystemInformationDataManager dataMan)
		{
			this.dataMan = dataMan;
		}

		public bool UpdateView(Control ctrl)
		{
			bool result = true;
			lastError = 0;
			IUpdateLogic updateLgc = (IUpdateLogic)updateLgcTable[ctrl.Name];
			// A control with no registered logic counts as success. The Hashtable indexer yields
			// null for an unknown key, so the method returns true with LastError 0.
			if(updateLgc != null)
			{
				result = updateLgc.Update(ctrl);
				if(!result)
					lastError = updateLgc.LastError;
			}
			return result;
		}

		public bool InitializeView(Control ctrl) 
		{
			bool result = true;
			lastError = 0;
			IInitializeLogic initializeLgc = (IInitializeLogic)initializeLgcTable[ctrl.Name];
			if(initializeLgc != null)
			{
				result = initializeLgc.Initialize(ctrl);
				if(!result)
					lastError = initializeLgc.LastError;
			}
			return result;
		}

		public bool AddInitializeLogic(string ctrlName, IInitializeLogic initializeLgc)
		{
			lastError = 0;
			// A duplicate name is rejected with code 480, and the first registration stays in
			// place.
			if(initializeLgcTable.ContainsKey(ctrlName))
			{
				SetLastError(480);
				return false;
			}
			initializeLgcTable.Add(ctrlName, initializeLgc);
			return true;
		}

		public bool AddUpdateLogic(string ctrlName, IUpdateLogic updateLgc)
		{
			lastError = 0;
			if(updateLgcTable.ContainsKey(ctrlName))
			{
				SetLastError(480);
				return false;
			}
			updateLgcTable.Add(ctrlName, updateLgc);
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
			return (errorCode + (0x04 * 0x1000000) + (0x1E * 0x10000));
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
		
	}
}
