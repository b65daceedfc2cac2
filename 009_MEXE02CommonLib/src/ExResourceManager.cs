/*
 * Keeps, per integer mode, a table of resources that ChangeMode copies over the inherited
 * resourceTable. AddModeResource fills these tables and creates a mode's table on its first key.
 * ChangeMode writes one mode's entries over the current values and resets nothing, so a key set by
 * an earlier mode stays until a later mode replaces it.
 */
using System.Collections;

namespace MEXE02CommonLib
{
    /// <summary>
    /// モード（コード値）ごとの差分リソースを持つリソース管理。
    /// ChangeMode で現在のリソースにそのモードの差分を重ねます（初期状態へは戻しません）。
    /// </summary>
    public class ExResourceManager : ResourceManager
    {
        /// <summary>
        /// Maps a boxed mode code to a Hashtable of key name to resource.
        /// </summary>
        protected Hashtable modeResourceTable = new Hashtable();

        public ExResourceManager()
        {
        }

        /// <summary>
        /// モードの差分リソースを追加します（同じモード内のキー重複は失敗）。
        /// </summary>
        public virtual bool AddModeResource(int mode, string keyName, object resource)
        {
            lastError = 0;
            Hashtable table = (Hashtable)modeResourceTable[mode];
            if (table == null)
            {
                table = new Hashtable();
                modeResourceTable.Add(mode, table);
            }
            // The null test must come before ContainsKey, which throws on a null key, and the
            // duplicate test keeps Add from throwing. Error 0x12E is stored as 0x93012E.
            if (keyName == null || table.ContainsKey(keyName))
            {
                SetLastError(0x12E);
                return false;
            }
            table.Add(keyName, resource);
            return true;
        }

        /// <summary>
        /// 指定モードの差分を重ねます。差分の無いモードは失敗。
        /// </summary>
        public virtual bool ChangeMode(int mode)
        {
            lastError = 0;
            Hashtable table = (Hashtable)modeResourceTable[mode];
            if (table == null)
            {
                SetLastError(0x185);
                return false;
            }
            foreach (DictionaryEntry entry in table)
            {
                // Example: the base has A=x, mode 1 sets A=y and B=z, and mode 2 sets only B=w.
                // ChangeMode(1) followed by ChangeMode(2) leaves A=y and B=w.
                resourceTable[entry.Key] = entry.Value;
            }
            return true;
        }

        private int GetLastError(int errorCode)
        {
            return errorCode + 0x930000;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
