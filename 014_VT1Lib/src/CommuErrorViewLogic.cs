using System;
using System.Collections;
using System.Windows.Forms;
using MEXE02CommonLib;
using AxMSFlexGridLib;

namespace VT1Lib
{
    /// <summary>
    /// Shows the communication-error history in a grid: each history command's value in its cell
    /// (codemessage: col/row), and the message of the code in the message cell (colmessage /
    /// rowmessage). The code item of each row goes to the view data manager, for the row the user
    /// selects.
    /// </summary>
    public class CommuErrorViewLogic : IInitializeLogic, IUpdateLogic, ILastError
    {
        protected CmdDataManagerImpl dataMan;
        protected CodeManager codeMan;
        protected HistoryViewDataManager vdataMan;
        protected int lastError = 0;

        /// <summary>
        /// command key → RowColInfo of the value cell.
        /// </summary>
        protected Hashtable historyTbl = new Hashtable();

        /// <summary>
        /// command key → RowColInfo of the message cell.
        /// </summary>
        protected Hashtable codeMessageTbl = new Hashtable();

        public CommuErrorViewLogic(CmdDataManagerImpl dataMan, CodeManager codeMan, HistoryViewDataManager vdataMan)
        {
            this.dataMan = dataMan;
            this.codeMan = codeMan;
            this.vdataMan = vdataMan;
        }

        public virtual bool Initialize(Control ctrl)
        {
            return Update(ctrl);
        }

        public bool Finalize()
        {
            return true;
        }

        public virtual bool Update(object ctrl)
        {
            lastError = 0;
            AxMSFlexGrid grid = (AxMSFlexGrid)ctrl;
            foreach (string key in historyTbl.Keys)
            {
                RowColInfo info = (RowColInfo)historyTbl[key];
                int value = dataMan.GetValue(key);
                if (dataMan.LastError != 0)
                {
                    lastError = dataMan.LastError;
                    return false;
                }
                string viewData = ConvertToViewData(ToType(value, info.type), info.decimalplaces, info.format);
                if (lastError != 0)
                {
                    return false;
                }
                grid.set_TextMatrix(info.row, info.col, viewData);
            }
            foreach (string key in codeMessageTbl.Keys)
            {
                RowColInfo info = (RowColInfo)codeMessageTbl[key];
                int value = dataMan.GetValue(key);
                if (dataMan.LastError != 0)
                {
                    lastError = dataMan.LastError;
                    return false;
                }
                CodeItem item = codeMan.GetCodeItem(value);
                vdataMan.AddHistoryCodeItem(info.row, item);
                grid.set_TextMatrix(info.row, info.col, item != null ? item.Message : "");
            }
            SelectFirstRow(grid);
            return true;
        }

        /// <summary>
        /// Selects row 1 again (through row 2 when it is already selected), so that the grid
        /// reports a row change and the details of the newest entry are shown.
        /// </summary>
        protected void SelectFirstRow(AxMSFlexGrid grid)
        {
            grid.Redraw = false;
            if (grid.Row == 1)
            {
                grid.Row = 2;
            }
            grid.Row = 1;
            grid.ColSel = grid.Cols - 1;
            grid.Redraw = true;
        }

        /// <summary>
        /// The value taken as its data type (e.g. SINT16: the low 16 bits, signed); no type: as is.
        /// </summary>
        protected static long ToType(int val, string type)
        {
            switch (type)
            {
                case "UINT08": return (byte)val;
                case "SINT08": return (sbyte)val;
                case "UINT16": return (ushort)val;
                case "SINT16": return (short)val;
                case "UINT32": return (uint)val;
                default: return val;
            }
        }

        /// <summary>
        /// A value as shown: with a format string as formatted, otherwise with decimalplaces
        /// digits after the separator. On failure returns "" and sets lastError.
        /// </summary>
        protected virtual string ConvertToViewData(long val, int decimalplaces, string format)
        {
            try
            {
                if (format != null && format != "")
                {
                    return val.ToString(format);
                }
                return (val / Math.Pow(10, decimalplaces)).ToString("F" + decimalplaces.ToString());
            }
            catch
            {
                SetLastError(2562);
                return "";
            }
        }

        public virtual bool AddHistoryTable(string cmdKey, int row, int col, int decimalplaces, string format)
        {
            return AddTable(historyTbl, cmdKey, row, col, decimalplaces, format, "");
        }

        public virtual bool AddCodeMessageTable(string cmdKey, int row, int col)
        {
            return AddTable(codeMessageTbl, cmdKey, row, col, 0, "", "");
        }

        protected bool AddTable(Hashtable table, string cmdKey, int row, int col, int decimalplaces, string format, string type)
        {
            if (table.Contains(cmdKey))
            {
                SetLastError(833);
                return false;
            }
            RowColInfo info = new RowColInfo();
            info.row = row;
            info.col = col;
            info.decimalplaces = decimalplaces;
            info.format = format;
            info.type = type;
            table.Add(cmdKey, info);
            return true;
        }

        public int LastError
        {
            get { return lastError; }
        }

        protected struct RowColInfo
        {
            public int row;
            public int col;
            public int decimalplaces;
            public string format;
            public string type;
        }

        private int GetLastError(int errorCode)
        {
            return errorCode + 0x18000000 + (118 << 16);
        }
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
