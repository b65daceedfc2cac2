using System;

using MEXE02CommonLib;

namespace VT1Lib
{
	/// <summary>
	/// View data manager of the data-selection dialog: holds the enable/disable logics of its
	/// controls; each logic reads its own data manager.
	/// </summary>
	public class DataSelectDialogViewDataManagerImpl : CmdViewDataManager
	{
		public DataSelectDialogViewDataManagerImpl()
			: base(null)
		{
		}
	}
}
