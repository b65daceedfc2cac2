/*
 * Supplies list view behaviour for the import screen: Initialize fills the list with the model
 * names whose registered paths appear in the imported path table held by FavoriteManager. The
 * registry and update members report success without further work, except that the first registry
 * item is kept. The data manager is supplied at construction and is the source of the model table.
 */
using System.Collections;
using System.Windows.Forms;

using AxMSFlexGridLib;

using MEXE02CommonLib;

namespace WaveLib
{
	public class ImportListViewLogicImpl : IRegistryLogic, ILastError, IInitializeLogic, IUpdateLogic
	{
		private const int MEXERR_NOERROR = 0;
		private const int MEXERR_LEVEL_ERROR = 0x10000000;
		private const int MEXERR_FACILITY_MEXE02 = 0xCF0000;

		protected int lastError;
		protected RegistryItem regItem;
		protected WaveFavoriteImportExportDataManager dataMan;

		protected FavoriteManager favMan = FavoriteManager.GetFavoriteManager();

		public ImportListViewLogicImpl(WaveFavoriteImportExportDataManager dataMan)
		{
			this.dataMan = dataMan;
		}

		#region IInitializeLogic ÉÅÉìÉo

		/// <summary>
		/// Clears the list first, so repeated calls rebuild it rather than append to it.
		/// </summary>
		public virtual bool Initialize(Control ctrl)
		{
			((ListView)ctrl).Items.Clear();

			// Maps model names to path strings; the value is cast to string before the lookup
			// below.
			Hashtable ht = dataMan.RegModelTable;

			foreach (string key in ht.Keys)
			{
				// Only models whose path is a key of the imported table are listed, so models
				// missing from the loaded file are left out.
				if (favMan.ImportPathTable.ContainsKey((string)ht[key]))
				{
					// The model name serves as both item key and text; a name already listed is
					// skipped.
					if (!((ListView)ctrl).Items.ContainsKey(key))
					{
						((ListView)ctrl).Items.Add(key, key, "");
					}
				}
			}

			return true;
		}

		public virtual bool Finalize()
		{
			return true;
		}

		#endregion

		#region IRegistryLogic ÉÅÉìÉo

		public virtual bool AddRegistryItem(RegistryItem regItem)
		{
			// Only the first item is kept; later calls are accepted but ignored.
			if (this.regItem == null)
			{
				this.regItem = regItem;
			}

			return true;
		}

		public virtual bool ReadRegistry()
		{
			return true;
		}

		public virtual bool WriteRegistry()
		{
			lastError = MEXERR_NOERROR;

			return true;
		}

		#endregion

		#region IUpdateLogic ÉÅÉìÉo

		public virtual bool Update(object ctrl)
		{
			return true;
		}

		#endregion

		public virtual int LastError
		{
			get { return lastError; }
		}

		private int GetLastError(int errorCode)
		{
			int lastError;

			lastError = errorCode + MEXERR_LEVEL_ERROR + MEXERR_FACILITY_MEXE02;

			return lastError;
		}

		private void SetLastError(int errorCode)
		{
			lastError = GetLastError(errorCode);
		}
	}
}
