/*
 * Writes text read from the driver into cells of an MSFlexGrid. Each table entry names command
 * keys whose int values are packed into one byte array, four bytes per key in key order. The
 * entry's encoding turns that array into the cell text. Entries are registered with
 * AddGridEditStringTable. Update then writes every entry in turn and stops at the first read
 * failure, which leaves the later cells unchanged.
 */
using System;
using System.Collections.Generic;
using System.Text;
using AxMSFlexGridLib;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// Shows texts the driver keeps in commands (4 bytes each, in order) in cells of a history
    /// grid (gridstr: commandky "a|b|…", col, row, encoding; default UTF-16).
    /// </summary>
    public class GridEditMonitorViewLogic : IUpdateLogic, ILastError
    {
        protected CmdDataManagerImpl dataMan;
        protected HistoryViewDataManager vdataMan;
        protected int lastError = 0;

        protected class GridEditStringItem
        {
            public string[] cmdKeys;
            public int row;
            public int col;
            public Encoding encoding;
        }

        protected List<GridEditStringItem> gridEditStringTable = new List<GridEditStringItem>();

        public GridEditMonitorViewLogic(CmdDataManagerImpl dataMan, HistoryViewDataManager vdataMan)
        {
            this.dataMan = dataMan;
            this.vdataMan = vdataMan;
        }

        public bool AddGridEditStringTable(string[] cmdKeys, int row, int col, string encoding)
        {
            GridEditStringItem item = new GridEditStringItem();
            item.cmdKeys = cmdKeys;
            item.row = row;
            item.col = col;
            try
            {
                // An empty encoding name means UTF-16. A name that Encoding.GetEncoding rejects
                // fails with code 290, and the entry is not added.
                item.encoding = Encoding.GetEncoding(encoding.Equals("") ? "utf-16" : encoding);
            }
            catch
            {
                SetLastError(290);
                return false;
            }
            gridEditStringTable.Add(item);
            return true;
        }

        public virtual bool Update(object ctrl)
        {
            lastError = 0;
            AxMSFlexGrid grid = (AxMSFlexGrid)ctrl;
            foreach (GridEditStringItem item in gridEditStringTable)
            {
                // Two keys give an 8-byte buffer, which UTF-16 decodes to at most four characters.
                byte[] bytes = new byte[item.cmdKeys.Length * 4];
                for (int i = 0; i < item.cmdKeys.Length; i++)
                {
                    int value = dataMan.GetValue(item.cmdKeys[i]);
                    if (dataMan.LastError != 0)
                    {
                        lastError = dataMan.LastError;
                        return false;
                    }
                    // BitConverter.GetBytes follows the machine byte order. On a little-endian
                    // machine the lowest byte of each value comes first in the text.
                    Array.Copy(BitConverter.GetBytes(value), 0, bytes, i * 4, 4);
                }
                // NUL characters are removed before the text is written, so zero bytes do not
                // reach the cell.
                grid.set_TextMatrix(item.row, item.col, item.encoding.GetString(bytes).Replace("\0", ""));
            }
            return true;
        }

        public int LastError
        {
            get { return lastError; }
        }

        private int GetLastError(int errorCode)
        {
            // Same scheme as the other classes: the local code plus a fixed base for this class.
            return errorCode + 0x18000000 + (51 << 16);
        }
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
