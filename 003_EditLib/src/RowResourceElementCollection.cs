/*
 * Ordered list of row resource elements that RowResource applies to its row. UpdateAllResource
 * runs the elements in insertion order and reports the first failure through LastError.
 */
using System.Collections.Generic;
using MEXE02CommonLib;

namespace EditLib
{
    public class RowResourceElementCollection : ILastError, IMemoryRelease
    {
        int lastError;
        List<RowResourceElement> collection;

        public RowResourceElementCollection()
        {
            ClearLastError();
            collection = new List<RowResourceElement>();
        }

        public bool Add(RowResourceElement element)
        {
            ClearLastError();
            // Duplicates are kept, and the call returns true in every case.
            collection.Add(element);
            return true;
        }

        public bool UpdateAllResource(Row row, IRowContainer target)
        {
            // An empty list returns true; otherwise the elements after the first failing one are
            // skipped.
            ClearLastError();
            //全てのResourceを更新する
            foreach (RowResourceElement ii in collection)
            {
                if (!ii.UpdateResource(row, target))
                {
                    lastError = ii.LastError;
                    return false;
                }
            }
            return true;
        }

        public void MemoryRelease()
        {
            new MemoryRelease().MemRelease(this);
        }

        public int LastError
        {
            get { return lastError; }
        }

        private void ClearLastError()
        {
            lastError = 0;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }

        private int GetLastError(int errorCode)
        {
            return errorCode + 134217728 + 6553600;
        }
    }
}
