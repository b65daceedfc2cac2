/*
 * Holds a register command's response as an array of 8-byte records, each of which can be read as
 * one long, two ints, four shorts or eight bytes over the same memory. The array length is set in
 * the constructor from the formatter's response size and is not changed afterwards. The indexer
 * reads and writes records by value and ignores indexes outside the array.
 */
using System.Runtime.InteropServices;
using MEXE02CommonLib;

namespace VTCommonLib
{
    public class RegisterExCommandData : CommandData
    {
        /// <summary>
        /// Every field group starts at offset 0, so writing data changes all the narrower views at
        /// once; byteData0 and axisAxis_r, for example, are the same byte. The largest offset plus
        /// size is 8, which gives a record size of 8 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        public struct RegisterExComData
        {
            [FieldOffset(0)]
            public byte axisAxis_r;
            [FieldOffset(1)]
            public byte trigStatus;
            [FieldOffset(2)]
            public short cmdCmd_r;
            [FieldOffset(4)]
            public int dataData_r;

            [FieldOffset(0)]
            public long data;

            [FieldOffset(0)]
            public int intData0;
            [FieldOffset(4)]
            public int intData1;

            [FieldOffset(0)]
            public short shortData0;
            [FieldOffset(2)]
            public short shortData1;
            [FieldOffset(4)]
            public short shortData2;
            [FieldOffset(6)]
            public short shortData3;

            [FieldOffset(0)]
            public byte byteData0;
            [FieldOffset(1)]
            public byte byteData1;
            [FieldOffset(2)]
            public byte byteData2;
            [FieldOffset(3)]
            public byte byteData3;
            [FieldOffset(4)]
            public byte byteData4;
            [FieldOffset(5)]
            public byte byteData5;
            [FieldOffset(6)]
            public byte byteData6;
            [FieldOffset(7)]
            public byte byteData7;
        }
        protected RegisterExComData[] registerData;

        public RegisterExCommandData(ICommandProtocolFormatter pf, byte cmdHeader, byte cmd, byte opt, byte resHeader)
            : base(pf, cmdHeader, cmd, opt, resHeader)
        {
            // Four bytes are excluded before dividing by the record size of 8, so a response size
            // of 132 gives (132 - 4) / 8 = 16 records; integer division drops any partial record.
            registerData = new RegisterExComData[(pf.GetResponseSize() - 4) / Marshal.SizeOf(new RegisterExComData())];
        }

        /// <summary>
        /// The getter returns a copy, because the struct is a value type, so a changed record must
        /// be written back through the setter. The setter ignores an index outside the array and a
        /// null value.
        /// </summary>
        public RegisterExComData? this[int i]
        {
            get
            {
                if (i < 0 || i > registerData.Length - 1)
                {
                    return null;
                }
                return registerData[i];
            }
            set
            {
                if (i < 0 || i > registerData.Length - 1 || value == null)
                {
                    return;
                }
                registerData[i] = (RegisterExComData)value;
            }
        }

        private int GetLastError(int errorCode)
        {
            return errorCode + 335544320 + 1769472;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
