/*
 * Abstract base for one change applied to a row through a row container. Subclasses implement
 * UpdateResource and store the reason in lastError when they return false.
 */
using MEXE02CommonLib;
using AxMSFlexGridLib;
using System.Windows.Forms;

namespace EditLib
{
    public abstract class RowResourceElement : ILastError, IMemoryRelease
    {
        protected int lastError;

        public RowResourceElement()
        {
            lastError = 0;
        }

        public abstract bool UpdateResource(Row row, IRowContainer target);

        public void MemoryRelease()
        {
            new MemoryRelease().MemRelease(this);
        }

        public int LastError
        {
            get { return lastError; }
        }
    }
}
