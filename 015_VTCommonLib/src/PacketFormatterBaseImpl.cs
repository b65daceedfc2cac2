/*
 * Provides the shared frame layout for addressed read and write packets: a two-byte length, a
 * command byte, a payload, and a trailing XOR check byte that makes the whole frame XOR to zero.
 * Subclasses build their payload and call MakePacket, set resSize for ResponseSize, and check
 * replies with CheckPacketError, GetPacketId and resCodeTable. Errors are kept in lastError and
 * exposed through LastError.
 */
namespace VTCommonLib
{
    using MEXE02CommonLib;
    using System;
    using System.Collections;

    public abstract class PacketFormatterBaseImpl : ILastError
    {
        /// <summary>
        /// Frame offsets: a command starts with its length at offset 0 and its command byte at
        /// offset 2. A reply has its length at 0, the command echo at 2, and data or ack bytes from
        /// 3.
        /// </summary>
        protected readonly int COMMAND_PKTLEN = 0;
        protected readonly int COMMAND_PKTLEN_LEN = 2;
        protected readonly int COMMAND_CMD = 2;
        protected readonly int RESPONSE_PKTLEN = 0;
        protected readonly int RESPONSE_PKTLEN_LEN = 2;
        protected readonly int RESPONSE_CMD = 2;
        protected readonly int RESPONSE_DATA = 3;
        protected readonly int RESPONSE_DATA_LEN = 4;
        protected readonly int RESPONSE_ACKNACK = 3;
        protected readonly int RESPONSE_ACKNACK_LEN = 1;
        /// <summary>
        /// Two length bytes, the command byte, the packet id and the check byte.
        /// </summary>
        protected readonly int RESPONSE_BASE_SIZE = 5;
        protected byte command;
        /// <summary>
        /// The expected reply length, set by each GetSendPacket.
        /// </summary>
        protected int resSize;
        protected int lastError;
        /// <summary>
        /// Keys are boxed bytes, so lookups must use a byte; an int key with the same value would
        /// not match.
        /// </summary>
        protected Hashtable resCodeTable = new Hashtable();

        public PacketFormatterBaseImpl(byte command)
        {
            this.command = command;
            this.resCodeTable.Add((byte) 0, (MEXE02CommonLib.MEXE02_ERROR)0);
            this.resCodeTable.Add((byte) 1, VTCOMMON_ERROR.COMMUNI_RESPONSE_PRMIDERROR);
            this.resCodeTable.Add((byte) 2, VTCOMMON_ERROR.COMMUNI_RESPONSE_DATAERROR);
            this.resCodeTable.Add((byte) 6, VTCOMMON_ERROR.COMMUNI_RESPONSE_NVMEMORYERROR);
            this.resCodeTable.Add((byte) 0x88, VTCOMMON_ERROR.COMMUNI_RESPONSE_CMDERR);
            this.resCodeTable.Add((byte) 0x89, VTCOMMON_ERROR.COMMUNI_RESPONSE_USERINTERFACE);
            this.resCodeTable.Add((byte) 0x8a, VTCOMMON_ERROR.COMMUNI_RESPONSE_EXENVMEM);
            this.resCodeTable.Add((byte) 140, VTCOMMON_ERROR.COMMUNI_RESPONSE_SETOUTRANGE);
            this.resCodeTable.Add((byte) 0x8d, VTCOMMON_ERROR.COMMUNI_RESPONSE_EXECMDERR);
        }

        private int GetLastError(int errorCode)
        {
            // Example: 0x1401 + 0x14000000 + 0x270000 = 0x14271401.
            return (errorCode + 0x14000000) + 0x270000;
        }

        public virtual bool CheckPacketError(byte[] response)
        {
            if (response[this.RESPONSE_CMD] != this.command)
            {
                this.SetLastError(0x1401);
                return false;
            }
            if (this.CalcBcc(response) != 0)
            {
                this.SetLastError(0x1400);
                return false;
            }
            return true;
        }

        public abstract Nullable<byte> ExtractData(byte[] response, ArrayList addressItems);
        public abstract byte[] GetSendPacket(byte packetId, ArrayList addressItems);
        public virtual ArrayList GetResultList(byte[] response)
        {
            // Returns null unless a subclass overrides it, so callers in this class do not walk
            // ack bytes.
            return null;
        }

        protected virtual byte GetPacketId(byte[] response)
        {
            // The reply's own length field locates the packet id just before the check byte: a
            // length of 9 reads byte 7.
            int index = BitConverter.ToInt16(response, this.RESPONSE_PKTLEN);
            return response[index - 2];
        }

        protected virtual byte[] MakePacket(ArrayList arrayList)
        {
            // Adds two length bytes and one check byte around the payload, so a 9-byte payload
            // gives a 12-byte frame.
            byte[] data = new byte[arrayList.Count + 3];
            // The length counts the whole frame. Its first two bytes are written in host byte
            // order.
            byte[] bytes = BitConverter.GetBytes(data.Length);
            data[this.COMMAND_PKTLEN] = bytes[0];
            data[this.COMMAND_PKTLEN + 1] = bytes[1];
            if (arrayList != null)
            {
                for (int i = 0; i < arrayList.Count; i++)
                {
                    data[this.COMMAND_PKTLEN_LEN + i] = (byte) arrayList[i];
                }
            }
            // The check byte is still zero when CalcBcc runs, so it becomes the XOR of all other
            // bytes and the full frame XORs to zero. CheckPacketError tests for exactly that.
            data[data.Length - 1] = this.CalcBcc(data);
            return data;
        }

        protected virtual byte CalcBcc(byte[] data)
        {
            byte num = 0;
            for (int i = 0; i < data.Length; i++)
            {
                num = (byte) (num ^ data[i]);
            }
            return num;
        }

        private void SetLastError(int errorCode)
        {
            this.lastError = this.GetLastError(errorCode);
        }

        public virtual int LastError
        {
            get
            {
                return this.lastError;
            }
        }

        /// <summary>
        /// Meaningful only after GetSendPacket has set resSize for the current request.
        /// </summary>
        public virtual int ResponseSize
        {
            get
            {
                return this.resSize;
            }
        }
    }
}
