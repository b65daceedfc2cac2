/*
 * Row resource that applies a fixed height to a row through the row container. On failure it
 * copies the container's error, so the container must also implement ILastError for the cast to
 * succeed.
 */
using MEXE02CommonLib;

namespace EditLib
{
    public class RowHeightResource : RowResourceElement
    {
        private Scale height;

        public RowHeightResource(Scale height)
        {
            this.height = height;
        }

        public override bool UpdateResource(Row row, IRowContainer target)
        {
            if (!target.UpdateRowHeight(row, height))
            {
                lastError = ((ILastError)target).LastError;
                return false;
            }
            return true;
        }
    }
}
