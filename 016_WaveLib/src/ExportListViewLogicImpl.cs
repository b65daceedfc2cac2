/*
 * Fills a ListView with one item per key of the data manager's RegModelTable. A key is kept only
 * when its mapped value names a group that the shared FavoriteManager reports as existing.
 * Initialize does all the work. Update, ReadRegistry and Finalize just return true, WriteRegistry
 * also resets lastError, and AddRegistryItem keeps the first item it is given.
 */
using System.Collections;
using System.Windows.Forms;
using MEXE02CommonLib;

namespace WaveLib
{
    public class ExportListViewLogicImpl : IRegistryLogic, ILastError, IInitializeLogic, IUpdateLogic
    {



        protected int lastError;

        protected FavoriteManager favMan = FavoriteManager.GetFavoriteManager();

        protected RegistryItem regItem;

        protected WaveFavoriteImportExportDataManager dataMan;

        public ExportListViewLogicImpl(WaveFavoriteImportExportDataManager dataMan)
        {
            this.dataMan = dataMan;
        }

        /// <summary>
        /// The control must be a ListView, or the cast throws. The list is cleared first, so each
        /// call rebuilds it from the current table.
        /// </summary>
        public virtual bool Initialize(Control ctrl)
        {
            ((ListView)ctrl).Items.Clear();
            Hashtable regModelTable = this.dataMan.RegModelTable;
            foreach (var key in regModelTable.Keys)
            {
                // Each value is cast to string as a group name, and each key is cast to string as
                // the item key and text, so non-string entries throw. Items whose group is missing
                // are left out. Added items get an empty image key.
                if (this.favMan.CheckGroupExist((string)regModelTable[key]) && !((ListView)ctrl).Items.ContainsKey((string)key))
                {
                    ((ListView)ctrl).Items.Add((string)key, (string)key, "");
                }
            }
            return true;
        }

        public virtual bool Finalize()
        {
            return true;
        }

        /// <summary>
        /// Only the first item is kept; later calls still return true but leave it unchanged.
        /// </summary>
        public virtual bool AddRegistryItem(RegistryItem regItem)
        {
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
            this.lastError = 0;
            return true;
        }

        public bool Update(object ctrl)
        {
            return true;
        }

        public int LastError
        {
            get
            {
                return lastError;
            }
        }

        /// <summary>
        /// Adds two fixed constants to a local code; for example, 290 gives 290 + 268435456 +
        /// 14221312 = 282657058.
        /// </summary>
        private int GetLastError(int errorCode)
        {
            return errorCode + 268435456 + 14221312;
        }

        private void SetLastError(int errorCode)
        {
            this.lastError = this.GetLastError(errorCode);
        }
    }
}
