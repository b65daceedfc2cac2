using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// Information history in a grid: the history values as CommuErrorViewLogic shows them, each
    /// with its code manager's message in the column after it, and each row's value kept as that
    /// row's information code (shown for the selected row by CodeInformationViewLogicImpl).
    /// </summary>
    public class InformationViewLogic : CommuErrorViewLogic
    {
        public InformationViewLogic(CmdDataManagerImpl dataMan, CodeManager codeMan, InformationViewDataManager vdataMan)
            : base(dataMan, codeMan, vdataMan)
        {
        }

        public override bool AddHistoryTable(string cmdKey, int row, int col, int decimalplaces, string format)
        {
            return base.AddHistoryTable(cmdKey, row, col, decimalplaces, format) && AddCodeMessageTable(cmdKey, row, col + 1);
        }

        public override bool Update(object ctrl)
        {
            if (!base.Update(ctrl))
            {
                return false;
            }
            foreach (string key in historyTbl.Keys)
            {
                int value = dataMan.GetValue(key);
                if (dataMan.LastError != 0)
                {
                    lastError = dataMan.LastError;
                    return false;
                }
                ((InformationViewDataManager)vdataMan).AddHistoryInformation(((RowColInfo)historyTbl[key]).row, value);
            }
            return true;
        }
    }
}
