using System.Collections;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// Resource manager of screens built from IPartsView2 parts: besides the texts of the controls
    /// it keeps, per part name, the initial settings a part reads in InitResource.
    /// </summary>
    public class ResourceManagerForIPartsView2 : ResourceManager, IInitResourceData
    {
        protected Hashtable initResourceTable = new Hashtable();

        public virtual bool AddInitResource(string keyName, object initResource)
        {
            lastError = 0;
            if (keyName == null || keyName.Equals("") || !(initResource is Hashtable) || initResourceTable.ContainsKey(keyName))
            {
                SetLastError(302);
                return false;
            }
            initResourceTable.Add(keyName, initResource);
            return true;
        }

        /// <summary>
        /// The initial settings of a part, or null when it has none.
        /// </summary>
        public virtual Hashtable GetInitResource(string keyName)
        {
            return initResourceTable[keyName] as Hashtable;
        }

        public virtual Hashtable InitResouceTable
        {
            get { return initResourceTable; }
            set { initResourceTable = value; }
        }

        private int GetLastError(int errorCode)
        {
            return errorCode + 0x18000000 + (126 << 16);
        }
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
