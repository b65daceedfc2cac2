/*
 * Tracks, per grid row, whether all enabled cells still hold their default values. IsDefault
 * computes the answer once by scanning columns 0 through ColMax and caches it in rowDefTable.
 * UpdateIsDefault recomputes the answer after an edit and then refreshes the row's other cells.
 * ClearIsDefault empties the cache, so every row is rescanned on its next query, and ColMax must
 * be set before the first query because it bounds both scans.
 */
using MEXE02CommonLib;
using AxMSFlexGridLib;
using System.Collections;

namespace EditLib
{
    public class RowController : ILastError
    {
        int colMax;
        /// <summary>
        /// Maps a row index to its cached bool; a row with no entry has not been scanned yet.
        /// </summary>
        Hashtable rowDefTable = new Hashtable();
        GridEditViewDataManager vdataMan;
        protected int lastError;

        public RowController(GridEditViewDataManager vdataMan)
        {
            this.vdataMan = vdataMan;
        }

        public int LastError
        {
            get { return lastError; }
        }

        public void ClearIsDefault()
        {
            //全部の行の初期値フラグをクリアする。
            rowDefTable.Clear();
        }

        public bool IsDefault(int row)
        {
            bool isDefault = true;

            object isDefObj = rowDefTable[row];
            if(isDefObj is bool)
            {
                isDefault = (bool)isDefObj;
            }
            else
            {
                // ColMax is inclusive: with ColMax 2, columns 0, 1 and 2 are read. Empty
                // positions, non-CellInfo objects and disabled cells are skipped, so a row with
                // none of them counts as default.
                for (int col = 0; col <= colMax; col++)
                {
                    object obj = vdataMan.GetCellObject(col, row);
                    if(obj is CellInfo)
                    {
                        if(((CellInfo)obj).Enable)
                        {
                            isDefault &= ((CellInfo)obj).IsDefault;
                        }
                    }
                }

                // Add is reached only when the row had no bool entry, so the key is new.
                rowDefTable.Add(row, isDefault);
            }

            return isDefault;
        }

        /// <summary>
        /// The edited column uses the isDefault passed in by the caller, so its new state counts
        /// before the cell itself is read. Like IsDefault, this check skips disabled cells.
        /// </summary>
        public void UpdateIsDefault(int row, int col, bool isDefault, AxMSFlexGrid axMSFlexGrid)
        {
            bool target_isDefault = isDefault;
            for (int c = 0; c <= colMax; c++)
            {
                if(c != col)
                {
                    object obj = vdataMan.GetCellObject(c, row);
                    if (obj is CellInfo && ((CellInfo)obj).Enable)
                    {
                        target_isDefault &= ((CellInfo)obj).IsDefault;
                    }
                }
            }

            // Overwrites or creates the cached entry, so a later IsDefault returns this value
            // without rescanning.
            if (rowDefTable.ContainsKey(row))
            {
                rowDefTable[row] = target_isDefault;
            }
            else
            {
                rowDefTable.Add(row, target_isDefault);
            }

            // Unlike the scan above, this loop redraws every CellInfo except the edited one,
            // whether enabled or not.
            for (int c = 0; c <= colMax; c++)
            {
                if (c != col)
                {
                    object obj = vdataMan.GetCellObject(c, row);
                    if (obj is CellInfo)
                    {
                        ((CellInfo)obj).Update(axMSFlexGrid);
                    }
                }
            }
        }

        public int ColMax
        {
            set { colMax = value; }
        }

        private int GetLastError(int errorCode)
        {
            return errorCode + 134217728 + 2228224;
        }
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
