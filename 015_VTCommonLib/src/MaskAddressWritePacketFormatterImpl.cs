/*
 * Builds write requests in which the first item sends a two-byte address and each later item a
 * single address byte, each followed by four data bytes. It checks the reply, which has one
 * acknowledgement byte per item. CheckPacketError checks the command echo, the checksum and the
 * ack bytes in that order, stopping at the first failure. ExtractData returns only the packet id.
 */
namespace VTCommonLib
{
    using MEXE02CommonLib;
    using System;
    using System.Collections;

    public class MaskAddressWritePacketFormatterImpl : PacketFormatterBaseImpl
    {
        public MaskAddressWritePacketFormatterImpl(byte command) : base(command)
        {
        }

        public override bool CheckPacketError(byte[] response)
        {
            // Byte 2 of the reply must echo this formatter's command byte.
            if (response[base.RESPONSE_CMD] != this.command)
            {
                this.SetLastError(0x1401);
                return false;
            }
            // A well-formed frame XORs to zero because of the check byte MakePacket appends.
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
            // 0x1401 becomes 0x142E1401 with this offset.
            return (errorCode + 0x14000000) + 0x2e0000;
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
            // Only the first item's Bank is sent.
            arrayList.Add(item.Bank);
            byte[] bytes = BitConverter.GetBytes(item.Address);
            // The first address goes high byte first on little-endian machines: bytes[1] before
            // bytes[0].
            arrayList.Add(bytes[1]);
            arrayList.Add(bytes[0]);
            bytes = BitConverter.GetBytes(item.Data);
            arrayList.Add(bytes[0]);
            arrayList.Add(bytes[1]);
            arrayList.Add(bytes[2]);
            arrayList.Add(bytes[3]);
            // The loop starts at 1 because the first item was written above. Two items give 2 + 6
            // + 5 + 1 = 14 payload bytes, a 17-byte packet and a 7-byte expected reply.
            for (int i = 1; i < addressItems.Count; i++)
            {
                item = (AddressItem) addressItems[i];
                bytes = BitConverter.GetBytes(item.Address);
                arrayList.Add(bytes[0]);
                bytes = BitConverter.GetBytes(item.Data);
                arrayList.Add(bytes[0]);
                arrayList.Add(bytes[1]);
                arrayList.Add(bytes[2]);
                arrayList.Add(bytes[3]);
            }
            arrayList.Add(packetId);
            byte[] packet = base.MakePacket(arrayList);
            // One ack byte per item.
            base.resSize = base.RESPONSE_BASE_SIZE + (base.RESPONSE_ACKNACK_LEN * addressItems.Count);
            return packet;
        }

        public override ArrayList GetResultList(byte[] response)
        {
            ArrayList list = new ArrayList();
            // Takes the length from the reply itself. Subtracting five framing bytes leaves one
            // byte per acknowledged item, read from offset 3 onward.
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
