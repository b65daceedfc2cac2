/*
 * Resource manager that also keeps ordered heading texts for fixed columns and rows, plus a table
 * mapping context menu item names to display texts. Headings are addressed by the order in which
 * they were added, and FixedCols and FixedRows are the list sizes. Errors are offset by 0x8D0000.
 */
using System.Collections;

namespace MEXE02CommonLib
{
    /// <summary>
    /// 履歴表示用リソース管理（固定列・固定行の見出しとコンテキストメニュー項目を持ちます）
    /// </summary>
    public class HistoryResourceManager : ResourceManager
    {
        protected ArrayList fixedCols = new ArrayList();
        protected ArrayList fixedRows = new ArrayList();
        protected Hashtable contextInfo = new Hashtable();

        public HistoryResourceManager()
        {
        }

        public virtual void AddFixedCol(string text)
        {
            fixedCols.Add(text);
        }

        public virtual void AddFixedRow(string text)
        {
            fixedRows.Add(text);
        }

        /// <summary>
        /// コンテキストメニュー項目（項目名→表示文字列）を追加します（重複は失敗）。
        /// </summary>
        public virtual bool AddContextInfo(string itemName, string text)
        {
            lastError = 0;
            // itemName must not be null, because Hashtable.ContainsKey throws on null. A repeated
            // name fails with 0x12E, stored as 0x8D012E.
            if (contextInfo.ContainsKey(itemName))
            {
                SetLastError(0x12E);
                return false;
            }
            contextInfo.Add(itemName, text);
            return true;
        }

        public virtual int FixedCols
        {
            get { return fixedCols.Count; }
        }

        public virtual int FixedRows
        {
            get { return fixedRows.Count; }
        }

        /// <summary>
        /// 固定列の見出し（範囲外は空文字列）
        /// </summary>
        public virtual string GetFixedCol(int col)
        {
            // With three headings, indexes 0 to 2 return text, while -1 or 3 return an empty
            // string instead of throwing.
            return (col >= 0 && col < fixedCols.Count) ? (string)fixedCols[col] : "";
        }

        /// <summary>
        /// 固定行の見出し（範囲外は空文字列）
        /// </summary>
        public virtual string GetFixedRow(int row)
        {
            return (row >= 0 && row < fixedRows.Count) ? (string)fixedRows[row] : "";
        }

        public virtual ArrayList GetFixedRows()
        {
            // Returns the live list, not a copy, so changes made by the caller alter FixedRows and
            // GetFixedRow. GetContextInfo also returns its live table.
            return fixedRows;
        }

        public virtual Hashtable GetContextInfo()
        {
            return contextInfo;
        }

        private int GetLastError(int errorCode)
        {
            return errorCode + 0x8D0000;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
