using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// Also records a sub-cause code for each grid row so the selected row's code can be looked up.
    /// </summary>
    public class CommuErrorHistoryViewDataManager : HistoryViewDataManager
    {
        protected Hashtable historySubCodeTbl = new Hashtable();
        public CommuErrorHistoryViewDataManager(CmdDataManagerImpl dataMan)
            : base(dataMan)
        {
        }

        /// <summary>表示している行のサブ発生原因コードを取得する</summary>
        /// <returns>発生原因コード（0の場合は未解析）</returns>
        public virtual int GetSelectedHistorySubCode()
        {
            // Reads the row currently selected in the grid.
            int row = msFlexGrid.Row;
            int subCode = 0;
            if (historySubCodeTbl.Count > 0)
            {
                // Returns 0 only when the table is empty. If it holds codes but none for this row,
                // the null unbox throws.
                subCode = (int)historySubCodeTbl[row];
            }
            return subCode;
        }

        /// <summary>
        /// Replaces any earlier code for the row, because Hashtable.Add throws on an existing key.
        /// </summary>
        public virtual void AddHistorySubCode(int row, int subCode)
        {
            if (historySubCodeTbl.Contains(row))
            {
                historySubCodeTbl.Remove(row);
            }
            historySubCodeTbl.Add(row, subCode);
        }
        private int GetLastError(int errorCode)
        {
            return errorCode + 402653184 + 48234496;
        }
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
