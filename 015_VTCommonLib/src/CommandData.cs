/*
 * Two command holders. CommandData2 pairs a packet formatter with a list of address map keys.
 * CommandData carries one request for CommandProtocolFormatterImpl: the header, command and option
 * bytes from CommandDataBase, plus a 32-bit request value that GetWriteCommand copies byte by byte
 * into the packet. It also holds a reply option and a 32-bit reply value, which ProcessResponse
 * fills from the received bytes. Both 32-bit values can be read as a whole, as 16-bit halves or as
 * single bytes through overlapping structs.
 */
using System.Collections;
using System.Runtime.InteropServices;
using MEXE02CommonLib;

namespace VTCommonLib
{
    /// <summary>
    /// コマンドデータ２クラス
    /// </summary>
    public class CommandData2
    {
        /// <summary>
        /// パケットフォーマッタ
        /// </summary>
        protected PacketFormatterBaseImpl pf;
        /// <summary>
        /// アドレスマップキー配列
        /// </summary>
        protected ArrayList addressMapKeyArray;

        public CommandData2(PacketFormatterBaseImpl pf)
        {
            this.pf = pf;
        }

        public virtual PacketFormatterBaseImpl PacketFormatter
        {
            get { return pf; }
        }

        public virtual bool AddAddressMapKey(string mapAddressKey)
        {
            if (addressMapKeyArray == null)
            {
                addressMapKeyArray = new ArrayList();
            }
            // Keys are appended in call order and duplicates are kept. The method always returns
            // true.
            addressMapKeyArray.Add(mapAddressKey);

            return true;
        }

        public virtual ArrayList GetMapAddressKeyArray()
        {
            // Returns the stored list itself, so changes the caller makes to it show up in this
            // object.
            return addressMapKeyArray;
        }
    }


    /// <summary>
    /// コマンドデータクラス
    /// </summary>
    public class CommandData
        : CommandDataBase
        , ICommandData
    {
        protected readonly ICommandProtocolFormatter pf;

        [StructLayout(LayoutKind.Explicit)]
            protected struct ComData
        {
                /// <summary>
                /// All fields share the same four bytes. On a little-endian machine, data =
                /// 0x0A0B0C0D reads as data0 = 0x0D, data1 = 0x0C, data2 = 0x0B, data3 = 0x0A,
                /// data01 = 0x0C0D and data23 = 0x0A0B.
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
        
        protected ComData cmdData;
        protected ComData resData;
        /// <summary>
        /// ProcessResponse sets this from reply byte 2. It is kept apart from CmdOpt, which stays
        /// the request's option.
        /// </summary>
        protected byte resOpt;

        public CommandData(ICommandProtocolFormatter pf, byte cmdHeader, byte cmd, byte opt, byte resHeader)
            : base(cmdHeader, cmd, opt, resHeader)
        {
            this.pf = pf;
        }
        
        public virtual ICommandProtocolFormatter Protocol
        {
            get { return pf; }
        }

        public virtual int CmdData
        {
            get { return cmdData.data; }
            set { cmdData.data = value; }
        }
        
        public virtual short CmdData01
        {
            get { return cmdData.data01; }
            set { cmdData.data01 = value; }
        }

        public virtual short CmdData23
        {
            get { return cmdData.data23; }
            set { cmdData.data23 = value; }
        }
        
        public virtual byte CmdData0
        {
            get { return cmdData.data0; }
            set { cmdData.data0 = value; }
        }
        
        public virtual byte CmdData1
        {
            get { return cmdData.data1; }
            set { cmdData.data1 = value; }
        }

        public virtual byte CmdData2
        {
            get { return cmdData.data2; }
            set { cmdData.data2 = value; }
        }

        public virtual byte CmdData3
        {
            get { return cmdData.data3; }
            set { cmdData.data3 = value; }
        }

        public virtual byte CmdOpt
        {
            // Shares storage with the base Opt, which is the byte at offset 0 of Gid.
            get { return Opt; }
            set { Opt = value; }
        }

        public virtual int ResData
        {
            get { return resData.data; }
            set { resData.data = value; }
        }
        
        public virtual short ResData01
        {
            get { return resData.data01; }
            set { resData.data01 = value; }
        }

        public virtual short ResData23
        {
            get { return resData.data23; }
            set { resData.data23 = value; }
        }

        public virtual byte ResData0
        {
            get { return resData.data0; }
            set { resData.data0 = value; }
        }
        
        public virtual byte ResData1
        {
            get { return resData.data1; }
            set { resData.data1 = value; }
        }

        public virtual byte ResData2
        {
            get { return resData.data2; }
            set { resData.data2 = value; }
        }

        public virtual byte ResData3
        {
            get { return resData.data3; }
            set { resData.data3 = value; }
        }

        public virtual byte ResOpt
        {
            get { return resOpt; }
            set { resOpt = value; }
        }
    }
}
