/*
 * Lookup table from code number to CodeItem, filled by a parser and read afterwards.
 */
using System.Collections;

namespace MEXE02CommonLib
{
    /// <summary>
    /// コード表（コード→CodeItem）
    /// </summary>
    public class CodeManager : ILastError
    {
        protected Hashtable codeTable = new Hashtable();
        protected int lastError = 0;

        public CodeManager()
        {
        }

        /// <summary>
        /// コードを追加します（重複は失敗）。
        /// </summary>
        public virtual bool AddCodeItem(CodeItem item)
        {
            lastError = 0;
            // Duplicate codes are rejected rather than overwritten, with 0x12E plus this class's
            // offset, giving 0x8F012E.
            if (codeTable.ContainsKey(item.Code))
            {
                SetLastError(0x12E);
                return false;
            }
            codeTable.Add(item.Code, item);
            return true;
        }

        /// <summary>
        /// コードの内容（無ければ null）
        /// </summary>
        public virtual CodeItem GetCodeItem(int code)
        {
            // The Hashtable indexer returns null for an unknown code, so the lookup never throws.
            return (CodeItem)codeTable[code];
        }

        public int LastError
        {
            get { return lastError; }
        }

        private int GetLastError(int errorCode)
        {
            return errorCode + 0x8F0000;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
