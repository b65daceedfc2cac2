/*
 * Holds the block of 16-bit I/O values returned by an extended I/O command. The block is sized
 * from the formatter's response size and read and written through a bounds-checked nullable
 * indexer.
 */
namespace VTCommonLib
{
    using MEXE02CommonLib;
    using System;

    public class IoExCommandData : CommandData
    {
        protected short[] resIoData;

        public IoExCommandData(ICommandProtocolFormatter pf, byte cmdHeader, byte cmd, byte opt, byte resHeader) : base(pf, cmdHeader, cmd, opt, resHeader)
        {
            // Four bytes of the reply are not I/O data and each value takes two bytes, so a
            // 36-byte response gives 16 slots.
            this.resIoData = new short[(pf.GetResponseSize() - 4) / 2];
        }

        private int GetLastError(int errorCode)
        {
            // Composes error codes with this class's offset: 0x1415 becomes 0x14191415.
            return (errorCode + 0x14000000) + 0x190000;
        }

        private void SetLastError(int errorCode)
        {
            this.lastError = this.GetLastError(errorCode);
        }

        /// <summary>
        /// Reads outside the array return null instead of throwing. Writes outside it, or with a
        /// null value, are silently ignored.
        /// </summary>
        public Nullable<short> this[int i]
        {
            get
            {
                if ((i < 0) || (i > (this.resIoData.Length - 1)))
                {
                    return null;
                }
                return new Nullable<short>(this.resIoData[i]);
            }
            set
            {
                if (((i >= 0) && (i <= (this.resIoData.Length - 1))) && value.HasValue)
                {
                    this.resIoData[i] = value.Value;
                }
            }
        }
    }
}
