using System.Collections;

namespace MEXE02CommonLib
{
    /// <summary>
    /// Resource manager that also holds the initial resources IPartsView2 parts read in
    /// InitResource (a Hashtable per part name, from "initresdef" elements).
    /// </summary>
    public class ResourceManagerForIPartsView2 : ResourceManager, IInitResourceData
    {
        protected Hashtable initResouceTable = new Hashtable();

        public ResourceManagerForIPartsView2() : base()
        {
        }

        /// <summary>
        /// Adds the initial resource of a part (a duplicate key fails).
        /// </summary>
        public virtual bool AddInitResource(string keyName, object initResource)
        {
            lastError = 0;
            if (keyName == null || initResouceTable.ContainsKey(keyName))
            {
                SetLastError(0x12E);
                return false;
            }
            initResouceTable.Add(keyName, initResource);
            return true;
        }

        /// <summary>
        /// The initial resource of a part, or null when it has none.
        /// </summary>
        public virtual Hashtable GetInitResource(string keyName)
        {
            if (keyName == null)
            {
                return null;
            }
            return initResouceTable[keyName] as Hashtable;
        }

        public virtual Hashtable InitResouceTable
        {
            get { return initResouceTable; }
            set { initResouceTable = value; }
        }

        private int GetLastError(int errorCode)
        {
            return errorCode + 0x8C0000;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
