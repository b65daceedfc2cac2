/*
 * Resolves a code and subcode pair to the most specific registered item.
 */
namespace MEXE02CommonLib
{
    /// <summary>
    /// サブコード付きのコード表
    /// </summary>
    public class CodeManager2 : CodeManager
    {
        /// <summary>
        /// コードとサブコードの内容。サブコードが登録されていなければコード自体の内容（無ければ null）
        /// </summary>
        public virtual CodeItem GetCodeItem(int code, int subCode)
        {
            CodeItem item = GetCodeItem(code);
            CodeItem2 item2 = item as CodeItem2;
            // Example: with code 0x30 having subcode 1 registered, (0x30, 1) gives the subcode
            // item, (0x30, 2) gives the 0x30 item, and an unknown code gives null. A plain
            // CodeItem entry always gives itself.
            if (item2 != null && item2.SubCodeTable.ContainsKey(subCode))
            {
                return (CodeItem)item2.SubCodeTable[subCode];
            }
            return item;
        }
    }
}
