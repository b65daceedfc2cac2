/*
 * Holds one named location as a bank number and an address, together with a 32-bit value. The
 * value can be read or written as a whole, as two 16-bit halves or as four bytes, through an
 * overlapping struct. The combined address is fixed at construction, and the value is the only
 * state that changes.
 */
using System.Runtime.InteropServices;

namespace VTCommonLib
{
    /// <summary>
    /// Addressアイテムクラス
    /// </summary>
    public class AddressItem
    {
            /// <summary>
            /// バンク
            /// </summary>
            protected byte bank;
            /// <summary>
            /// アドレス
            /// </summary>
            protected int address;
            /// <summary>
            /// フルアドレス
            /// </summary>
            protected int fullAddress;
            /// <summary>
            /// データ
            /// </summary>
            [StructLayout(LayoutKind.Explicit)]
            protected struct DataStruct
            {
                /// <summary>
                /// All seven fields overlay the same four bytes. On a little-endian machine, data =
                /// 0x12345678 reads as data01 = 0x5678, data23 = 0x1234, data0 = 0x78 and data3 =
                /// 0x12.
                /// </summary>
                [FieldOffset(0)]
                public int data;
                [FieldOffset(0)]
                public short data01;
                [FieldOffset(2)]
                public short data23;
                [FieldOffset(0)]
                public byte data0;
                [FieldOffset(1)]
                public byte data1;
                [FieldOffset(2)]
                public byte data2;
                [FieldOffset(3)]
                public byte data3;
            }

            /// <summary>
            /// Zero until Data or one of the part setters is called. Writing a part leaves the
            /// other bytes as they were.
            /// </summary>
            protected DataStruct dataStruct;
            protected string name = "";

        public AddressItem(string name, byte bank, int address)
        {
            this.name = name;
            this.bank = bank;
            this.address = address;
            // Bank goes in bits 16 to 23 and the address below it, e.g. bank 0x02 and address
            // 0x1234 give 0x021234. An address wider than 16 bits ORs into the bank bits.
            fullAddress = (bank << 16) | address;
        }

        public virtual string Name
        {
            get { return name; }
        }

        public virtual byte Bank
        {
            get { return bank; }
        }
        
      public virtual int Address
      {
          get { return address; }
      }
        
        public virtual int FullAddress
        {
            get { return fullAddress; }
        }
        
        public virtual int Data
        {
            get { return dataStruct.data; }
            set { dataStruct.data = value; }
        }
        
        public virtual short Data01
        {
            get { return dataStruct.data01; }
            set { dataStruct.data01 = value; }
        }

        public virtual short Data23
        {
            get { return dataStruct.data23; }
            set { dataStruct.data23 = value; }
        }

        public virtual byte Data0
        {
            get { return dataStruct.data0; }
            set { dataStruct.data0 = value; }
        }
        
        public virtual byte Data1
        {
            get { return dataStruct.data1; }
            set { dataStruct.data1 = value; }
        }
        
        public virtual byte Data2
        {
            get { return dataStruct.data2; }
            set { dataStruct.data2 = value; }
        }
        
        public virtual byte Data3
        {
            get { return dataStruct.data3; }
            set { dataStruct.data3 = value; }
        }
    }
}
