/*
 * Binds one Row to a list of resource elements and applies them all to a row container in one
 * call. AddResource and UpdateRowResource clear LastError first and, on failure, copy the error up
 * from the element collection, so LastError describes the latest of those calls.
 */
using MEXE02CommonLib;

namespace EditLib
{
    public class RowResource : ILastError, IMemoryRelease
    {
        int lastError;
        Row row;
        RowResourceElementCollection collection;

        public RowResource(Row row)
        {
            lastError = 0;
            this.row = row;
            this.collection = new RowResourceElementCollection();
        }

        public bool IsSameRow(RowResource rowResource)
        {
            // Compares through Row.Same rather than by reference; RowResourceCollection relies on
            // this to reject a second resource for the same row.
            return row.Same(rowResource.row);
        }

        public bool AddResource(RowResourceElement resource)
        {
            ClearLastError();

            if (!collection.Add(resource))
            {
                lastError = collection.LastError;
                return false;
            }

            return true;
        }

        public bool UpdateRowResource(IRowContainer target)
        {
            ClearLastError();

            // Elements are applied in the order they were added, stopping at the first one that
            // fails.
            if (!collection.UpdateAllResource(row, target))
            {
                lastError = collection.LastError;
                return false;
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
            return errorCode + 134217728 + 6356992;
        }
    }
}
