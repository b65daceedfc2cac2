/*
 * Adds to the history view data a table from grid row to information code, so the code for the row
 * currently selected in msFlexGrid can be read back.
 */
using System;
using System.Collections;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// 履歴モニタ画面のビューデータマネージャ
    /// 履歴モニタに加えて、履歴テーブルセット用の履歴情報に対応しています。
    /// </summary>
    public class InformationViewDataManager : HistoryViewDataManager, IViewDataManager2
    {
        /// <summary>
        /// Keys are boxed int rows and values are boxed int codes; GetInformation unboxes them with
        /// an int cast.
        /// </summary>
        protected Hashtable historyInformationTbl = new Hashtable();
        public InformationViewDataManager(CmdDataManagerImpl dataMan) : base(dataMan) { }
        public virtual int GetInformation()
        {
            int row = msFlexGrid.Row;
            int informationCode = 0;
            // A row with no entry gives 0.
            if (historyInformationTbl.Count > 0 && historyInformationTbl.Contains(row))
            {
                informationCode = (int)(historyInformationTbl[row]);
            }
            return informationCode;
        }
        public virtual void AddHistoryInformation(int row, int value)
        {
            if (historyInformationTbl.Contains(row))
            {
                // Removing first lets the call replace an earlier code, because Hashtable.Add
                // throws ArgumentException for a key that already exists.
                historyInformationTbl.Remove(row);
            }
            historyInformationTbl.Add(row, value);
        }
        private int GetLastError(int errorCode) { return errorCode + 0x19EA0000; }
        private void SetLastError(int errorCode) { lastError = GetLastError(errorCode); }
    }
}
