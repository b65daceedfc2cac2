/*
 * Builds write requests that give only the first item's address, followed by every item's
 * four-byte value. It checks the reply, which has one acknowledgement byte per item, through
 * CheckPacketError and GetResultList. ExtractData yields only the packet id, and failures are
 * stored in the inherited lastError with this class's offset added.
 */
namespace VTCommonLib
{
    using MEXE02CommonLib;
    using System;
    using System.Collections;

    public class NonAddressWritePacketFormatterImpl : PacketFormatterBaseImpl
    {
        public NonAddressWritePacketFormatterImpl(byte command) : base(command)
        {
        }

        /// <summary>
        /// Checks the command echo, then the checksum, then each ack byte, and stops at the first
        /// failure.
        /// </summary>
        public override bool CheckPacketError(byte[] response)
        {
            if (response[base.RESPONSE_CMD] != this.command)
            {
                this.SetLastError(0x1401);
                return false;
            }
            if (base.CalcBcc(response) != 0)
            {
                this.SetLastError(0x1400);
                return false;
            }
            ArrayList resultList = this.GetResultList(response);
            foreach (byte num in resultList)
            {
                if (num != 0)
                {
                    // Table keys are boxed bytes, so the lookup must use the byte value. Unknown
                    // codes become 0x1415.
                    if (base.resCodeTable.ContainsKey(num))
                    {
                        this.SetLastError((int) ((VTCOMMON_ERROR) base.resCodeTable[num]));
                    }
                    else
                    {
                        this.SetLastError(0x1415);
                    }
                    return false;
                }
            }
            return true;
        }

        public override Nullable<byte> ExtractData(byte[] response, ArrayList addressItems)
        {
            if (addressItems.Count == 0)
            {
                return null;
            }
            return new Nullable<byte>(base.GetPacketId(response));
        }

        private int GetLastError(int errorCode)
        {
            // 0x1401 becomes 0x14301401 with this offset.
            return (errorCode + 0x14000000) + 0x300000;
        }

        public override byte[] GetSendPacket(byte packetId, ArrayList addressItems)
        {
            if (addressItems.Count == 0)
            {
                return null;
            }
            AddressItem item = (AddressItem) addressItems[0];
            ArrayList arrayList = new ArrayList();
            arrayList.Add(this.command);
            arrayList.Add(item.Bank);
            // Only the first item's Bank and Address are sent.
            byte[] bytes = BitConverter.GetBytes(item.Address);
            arrayList.Add(bytes[0]);
            arrayList.Add(bytes[1]);
            for (int i = 0; i < addressItems.Count; i++)
            {
                item = (AddressItem) addressItems[i];
                // Each item adds its four Data bytes in list order. Three items give 2 + 2 + 12 +
                // 1 = 17 payload bytes, a 20-byte packet and an 8-byte expected reply.
                bytes = BitConverter.GetBytes(item.Data);
                arrayList.Add(bytes[0]);
                arrayList.Add(bytes[1]);
                arrayList.Add(bytes[2]);
                arrayList.Add(bytes[3]);
            }
            arrayList.Add(packetId);
            byte[] packet = base.MakePacket(arrayList);
            base.resSize = base.RESPONSE_BASE_SIZE + (base.RESPONSE_ACKNACK_LEN * addressItems.Count);
            return packet;
        }

        public override ArrayList GetResultList(byte[] response)
        {
            ArrayList list = new ArrayList();
            // Takes the length from the reply. The length minus five framing bytes is the number
            // of ack bytes read from offset 3.
            int num = BitConverter.ToInt16(response, base.RESPONSE_PKTLEN);
            for (int i = 0; i < (num - 5); i += base.RESPONSE_ACKNACK_LEN)
            {
                list.Add(response[base.RESPONSE_ACKNACK + i]);
            }
            return list;
        }

        private void SetLastError(int errorCode)
        {
            base.lastError = this.GetLastError(errorCode);
        }
    }
}
