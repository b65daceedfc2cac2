/*
 * Provides data management for system information. It keeps the application and the port manager
 * taken from it at construction. It resolves its view manager by name on first use and holds
 * whatever search result table a caller last set.
 */
using System.Collections;
using MEXE02CommonLib;

namespace MEXE02
{
	/// <summary>
	/// SystemInformationDataManager の概要の説明です。
	/// </summary>
	public class SystemInformationDataManager : DataManagerBaseImpl
	{
		protected IApplication app;
		protected IPortManager portMan;

		protected Hashtable searchTable;

		public SystemInformationDataManager(IApplication app)
		{
			this.app = app;
			portMan = app.PortManager;
		}

		public override bool CheckPortError(int errorCode)
		{
			return portMan.CheckPortError(errorCode);
		}

		public override IViewManager ViewManager
		{
			get
			{
				// The lookup by viewManagerName runs on first access and its result is cached. A
				// null result leaves viewMan null, so the lookup repeats on the next access.
				if(viewMan == null)
					viewMan = (IViewManager)app.GetProperty(viewManagerName);
				return viewMan;
			}
		}

		public virtual void SetSearchResult(Hashtable searchTable)
		{
			this.searchTable = searchTable;
		}
    
		public virtual Hashtable GetSearchResult()
		{
			return this.searchTable;
		}

		private int GetLastError(int errorCode)
		{
			return (errorCode + (0x04 * 0x1000000) + (0x1B * 0x10000));
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
