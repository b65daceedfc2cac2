/*
 * Adds per-mode cell enable states to GridEditViewDataManager: each mode number maps to its own
 * table of logic key to bool. AddMode creates a mode and makes it current, AddCellEnable fills the
 * current mode, and ChangeMode switches to a mode and copies its values onto every cell in the
 * logic table.
 */
using System.Collections;
using MEXE02CommonLib;

namespace EditLib
{
    public class ExGridEditViewDataManager : GridEditViewDataManager
    {
        private Hashtable modeCellEnableTable = new Hashtable();
        private Hashtable cellEnableTable;

        public ExGridEditViewDataManager(IEditDataManager dataMan)
            : base(dataMan)
        {
        }

        /// <summary>
        /// Needs an earlier AddMode or ChangeMode to set the current table; a key already present
        /// in that mode gives code 480.
        /// </summary>
        public bool AddCellEnable(string logicKey, bool isEnable)
        {
            if (cellEnableTable.ContainsKey(logicKey))
            {
                SetLastError(480);
                return false;
            }
            this.cellEnableTable.Add(logicKey, isEnable);

            return true;
        }

        public bool AddMode(int mode)
        {
            lastError = 0;

            if (modeCellEnableTable.ContainsKey(mode))
            {
                SetLastError(4114);
                return false;
            }
            this.modeCellEnableTable.Add(mode, new Hashtable());

            this.cellEnableTable = (Hashtable)modeCellEnableTable[mode];

            return true;
        }

        private bool ChangeCellEnable()
        {
            bool ret = true;

            IDictionaryEnumerator iDictionaryEnumerator = this.cellLogicTable.GetEnumerator();
            while (iDictionaryEnumerator.MoveNext())
            {
                string key = (string)iDictionaryEnumerator.Key;
                CellInfo cellInfo= (CellInfo)iDictionaryEnumerator.Value;
                // Every key in the cell logic table needs an entry in the current mode; a missing
                // key yields null, which the bool unboxing cannot take.
                bool enAble = (bool)cellEnableTable[key];
                cellInfo.Enable = enAble;
            }

            return ret;
        }

        public bool ChangeMode(int mode)
        {
            lastError = 0;

            // With no mode registered the call succeeds without touching any cell.
            if (modeCellEnableTable.Count == 0)
            {
                return true;
            }

            if (!modeCellEnableTable.ContainsKey(mode))
            {
                SetLastError(4115);
                return false;
            }

            this.cellEnableTable = (Hashtable)modeCellEnableTable[mode];

            return ChangeCellEnable();
        }

        private int GetLastError(int errorCode)
        {
            return errorCode + 134217728 + 196608;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
