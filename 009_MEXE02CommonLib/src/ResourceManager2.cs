/*
 * Keeps a second table of every resource as first added, so InitializeResource can rebuild the
 * live table from it after callers have changed it.
 */
using System.Collections;

namespace MEXE02CommonLib
{
    /// <summary>
    /// 初期状態に戻せるリソース管理。定義されたリソースを初期値として保持します。
    /// </summary>
    public class ResourceManager2 : ResourceManager
    {
        protected Hashtable initResourceTable = new Hashtable();

        public ResourceManager2()
        {
        }

        public override bool AddResource(string keyName, object resource)
        {
            if (!base.AddResource(keyName, resource))
            {
                return false;
            }
            // Reached only after the base add succeeded, so a rejected or duplicate key never
            // enters the defaults. The same object sits in both tables until the first reset
            // copies it.
            initResourceTable.Add(keyName, resource);
            return true;
        }

        /// <summary>
        /// リソーステーブルを定義時の内容に戻します（テーブル自体は同じインスタンスのまま）。
        /// </summary>
        public virtual bool InitializeResource()
        {
            lastError = 0;
            // Clearing, rather than replacing, keeps every holder of ResourceTable pointing at the
            // restored contents.
            resourceTable.Clear();
            foreach (DictionaryEntry entry in initResourceTable)
            {
                // Each entry is deep-copied, so edits after a reset change only the copy and a
                // second reset restores the defaults again. Values that are not tables are shared
                // as they are.
                resourceTable.Add(entry.Key, Copy(entry.Value));
            }
            return true;
        }

        /// <summary>
        /// Nested tables (a container's children) are copied, so texts written into them later leave the defaults as defined.
        /// </summary>
        private static object Copy(object resource)
        {
            Hashtable table = resource as Hashtable;
            if (table == null)
            {
                return resource;
            }
            Hashtable copy = new Hashtable();
            foreach (DictionaryEntry entry in table)
            {
                copy.Add(entry.Key, Copy(entry.Value));
            }
            return copy;
        }
    }
}
