using System.Collections;
using MEXE02CommonLib;
using AxMSFlexGridLib;

namespace VT1Lib
{
    /// <summary>
    /// Communication-error history with typed values (type UINT08 … SINT32, see the base) and sub codes: a
    /// subcodemessage row shows the message of its main code (maincode: the main code's command
    /// key) refined by the sub code, and the sub code of each row goes to the view data manager.
    /// </summary>
    public class CommuErrorHistoryViewLogic : CommuErrorViewLogic
    {
        /// <summary>
        /// command key → RowColInfo of the sub-code message cell.
        /// </summary>
        protected Hashtable subCodeMessageTbl = new Hashtable();

        /// <summary>
        /// sub-code command key → main-code command key.
        /// </summary>
        protected Hashtable mainCodeTbl = new Hashtable();

        public CommuErrorHistoryViewLogic(CmdDataManagerImpl dataMan, CodeManager codeMan, CommuErrorHistoryViewDataManager vdataMan)
            : base(dataMan, codeMan, vdataMan)
        {
        }

        public virtual bool AddHistoryTable(string cmdKey, int row, int col, int decimalplaces, string format, string type)
        {
            return AddTable(historyTbl, cmdKey, row, col, decimalplaces, format, type);
        }

        public virtual bool AddSubCodeMessageTable(string cmdKey, int row, int col, string mainCode)
        {
            if (!AddTable(subCodeMessageTbl, cmdKey, row, col, 0, "", ""))
            {
                return false;
            }
            mainCodeTbl[cmdKey] = mainCode;
            return true;
        }

        public override bool Update(object ctrl)
        {
            if (!base.Update(ctrl))
            {
                return false;
            }
            AxMSFlexGrid grid = (AxMSFlexGrid)ctrl;
            foreach (string key in subCodeMessageTbl.Keys)
            {
                RowColInfo info = (RowColInfo)subCodeMessageTbl[key];
                int subCode = dataMan.GetValue(key);
                int mainCode = dataMan.GetValue((string)mainCodeTbl[key]);
                if (dataMan.LastError != 0)
                {
                    lastError = dataMan.LastError;
                    return false;
                }
                CodeManager2 codeMan2 = codeMan as CodeManager2;
                CodeItem item = codeMan2 != null ? codeMan2.GetCodeItem(mainCode, subCode) : null;
                ((CommuErrorHistoryViewDataManager)vdataMan).AddHistorySubCode(info.row, subCode);
                grid.set_TextMatrix(info.row, info.col, item != null ? item.Message : "");
            }
            return true;
        }
    }
}
