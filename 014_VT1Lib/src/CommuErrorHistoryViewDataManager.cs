/*
 * A history view data manager that also keeps a sub code for each grid row. AddHistorySubCode
 * fills it, and GetSelectedHistorySubCode reads it back for the grid's current row. A row with no
 * stored code reads as 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using MEXE02CommonLib;

namespace VT1Lib
{
    public class CommuErrorHistoryViewDataManager : HistoryViewDataManager
    {
        /// <summary>
        /// Maps a grid row index (int) to its sub code (int).
        /// </summary>
        protected Hashtable historySubCodeTbl = new Hashtable();
        public CommuErrorHistoryViewDataManager(CmdDataManagerImpl dataMan)
            : base(dataMan)
        {
        }

        /// <summary>表示している行のサブ発生原因コードを取得する</summary>
        /// <returns>発生原因コード（0の場合は未解析）</returns>
        public virtual int GetSelectedHistorySubCode()
        {
            // msFlexGrid comes from the base class, and its Row is the row currently selected.
            int row = msFlexGrid.Row;
            int subCode = 0;
            if (historySubCodeTbl.Count > 0 && historySubCodeTbl.Contains(row))
            {
                // Returns 0 when the table is empty or holds no code for this row.
                subCode = (int)historySubCodeTbl[row];
            }
            return subCode;
        }

        public virtual void AddHistorySubCode(int row, int subCode)
        {
            // Overwrites any earlier value for the row. For example, (3,5) then (3,7) leaves 7 for
            // row 3. The Remove keeps Hashtable.Add from throwing on a repeated key.
            if (historySubCodeTbl.Contains(row))
            {
                historySubCodeTbl.Remove(row);
            }
            historySubCodeTbl.Add(row, subCode);
        }
        private int GetLastError(int errorCode)
        {
            // Maps a local error code into this class's range by adding two fixed constants.
            return errorCode + 402653184 + 48234496;
        }
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
