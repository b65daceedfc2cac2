/*
 * Adds a per-item table of subcode details to CodeItem. The table reference is fixed, but its
 * entries are filled by the parser after construction.
 */
using System.Collections;

namespace MEXE02CommonLib
{
    /// <summary>
    /// サブコード（発生原因の詳細）を持つコードの内容
    /// </summary>
    public class CodeItem2 : CodeItem
    {
        public CodeItem2(int code, string message, string cause, string measures)
            : base(code, message, cause, measures)
        {
        }

        /// <summary>
        /// サブコード→CodeItem
        /// </summary>
        public Hashtable SubCodeTable { get; } = new Hashtable();
    }
}
