/*
 * Holds at most one RowResource per row and applies them all to a row container in insertion
 * order.
 */
using System.Collections.Generic;
using MEXE02CommonLib;

namespace EditLib
{
    public class RowResourceCollection : ILastError, IMemoryRelease
    {
        int lastError;
        List<RowResource> collection = new List<RowResource>();

        public RowResourceCollection()
        {
            ClearLastError();
            collection = new List<RowResource>();
        }

        /// <summary>
        /// Exists calls IsSameRow on each stored item, so a duplicate row is found by Row.Same, not
        /// by reference. A duplicate is rejected with 512 + 134217728 + 6422528 = 140640768.
        /// </summary>
        public bool AddRowResource(RowResource rowResource)
        {
            //collectionに同じRowのRowResourceが無いか調べる
            if (collection.Exists( item => 
            {
                return item.IsSameRow(rowResource);
            } ))
            {
                //あった場合にはエラー
                SetLastError(512);
                return false;
            }

            //無い場合には追加
            collection.Add(rowResource);
            return true;
        }

        public bool UpdateRowResource(IRowContainer target)
        {
            // Stops at the first failing resource and takes its error, so later rows are not
            // applied. LastError is not cleared on success, so it is meaningful only after a false
            // return.
            foreach (RowResource ii in collection)
            {
                if (!ii.UpdateRowResource(target))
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
            return errorCode + 134217728 + 6422528;
        }
    }
}
