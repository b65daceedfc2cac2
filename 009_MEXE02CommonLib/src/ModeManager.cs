/*
 * Keeps the latest value of each data ID that decides the mode and joins them into one key string.
 * ChangeMode stores values, and ModeKey reads them back as that key.
 */
using System.Collections;
using System.Text;

namespace MEXE02CommonLib
{
    /// <summary>
    /// モード管理（モードを決めるデータIDとその値を保持します）。ドキュメントプロパティ "ModeManager"。
    /// </summary>
    public class ModeManager : ILastError
    {
        /// <summary>
        /// SortedList keeps the IDs in ascending order, so the same set of values always gives the
        /// same key whatever order ChangeMode was called in.
        /// </summary>
        private SortedList modeTable = new SortedList();
        private int lastError = 0;

        public ModeManager()
        {
        }

        /// <summary>
        /// モードを決めるデータIDの値が変わったときに呼ばれます。
        /// </summary>
        public bool ChangeMode(int gid, int data)
        {
            lastError = 0;
            // Indexer assignment adds a new ID or replaces its old value, so repeated calls for
            // one ID keep only the latest value.
            modeTable[gid] = data;
            return true;
        }

        /// <summary>
        /// 現在のモードを表すキー文字列（例 "_16=1"）。モード未設定なら空文字列。
        /// </summary>
        public string ModeKey
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                foreach (DictionaryEntry entry in modeTable)
                {
                    // Two entries, 16 = 1 and 3 = 0, give "_3=0_16=1".
                    sb.Append("_").Append(entry.Key).Append("=").Append(entry.Value);
                }
                return sb.ToString();
            }
        }

        public int LastError
        {
            get { return lastError; }
        }
    }
}
