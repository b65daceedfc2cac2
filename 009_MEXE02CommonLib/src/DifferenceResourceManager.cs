/*
 * Exposes the inherited resourceTable as per-model tables. ContainsKey reports whether a model key
 * exists, and GetModelResource returns that entry only when it is a Hashtable, otherwise null.
 */
using System.Collections;

namespace MEXE02CommonLib
{
    /// <summary>
    /// 機種（モデル）ごとのリソース表を持つ差分リソース管理。
    /// 機種のキー（ID の16進文字列など）でリソース表（Hashtable）を引けます。
    /// </summary>
    public class DifferenceResourceManager : ExResourceManager2
    {
        public DifferenceResourceManager()
        {
        }

        public virtual bool ContainsKey(string key)
        {
            return resourceTable.ContainsKey(key);
        }

        /// <summary>
        /// 機種のリソース表（無ければ null）
        /// </summary>
        public virtual Hashtable GetModelResource(string key)
        {
            return resourceTable[key] as Hashtable;
        }
    }
}
