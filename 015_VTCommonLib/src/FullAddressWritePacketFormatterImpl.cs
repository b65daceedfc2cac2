/*
 * Builds write requests that carry a two-byte address and a four-byte value for each item, and
 * checks the reply, which has one acknowledgement byte per item. GetSendPacket sets the expected
 * reply size. CheckPacketError checks the command echo and the checksum, then walks the ack bytes
 * that GetResultList extracts. ExtractData recovers only the packet id, because a write reply
 * carries no values. Failures are stored in the inherited lastError with this class's offset
 * added.
 */
namespace VTCommonLib
{
    using MEXE02CommonLib;
    using System;
    using System.Collections;

    public class FullAddressWritePacketFormatterImpl : PacketFormatterBaseImpl
    {
        public FullAddressWritePacketFormatterImpl(byte command) : base(command)
        {
        }

        /// <summary>
        /// Stops at the first failed check. A checksum failure is reported only when the command
        /// byte matched, and only the first nonzero acknowledgement is reported.
        /// </summary>
        public override bool CheckPacketError(byte[] response)
        {
            if (response[base.RESPONSE_CMD] != this.command)
            {
                this.SetLastError(0x1401);
                return false;
            }
            // MakePacket's trailing byte makes the XOR of a well-formed frame zero, so any nonzero
            // result means the reply is corrupted.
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
                    // Table keys are boxed bytes, which is why the lookup uses the byte itself. A
                    // code missing from the table is reported as 0x1415.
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
            // Adds this class's own offset: for example, 0x1401 becomes 0x142C1401.
            return (errorCode + 0x14000000) + 0x2c0000;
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
            // Only the first item's Bank is sent, so all items in one request are written to that
            // bank.
            arrayList.Add(item.Bank);
            for (int i = 0; i < addressItems.Count; i++)
            {
                item = (AddressItem) addressItems[i];
                byte[] bytes = BitConverter.GetBytes(item.Address);
                arrayList.Add(bytes[0]);
                arrayList.Add(bytes[1]);
                // Four bytes of Data follow the two address bytes, so each item adds six bytes.
                // Two items give 2 + 12 + 1 = 15 payload bytes and an 18-byte packet.
                bytes = BitConverter.GetBytes(item.Data);
                arrayList.Add(bytes[0]);
                arrayList.Add(bytes[1]);
                arrayList.Add(bytes[2]);
                arrayList.Add(bytes[3]);
            }
            arrayList.Add(packetId);
            byte[] packet = base.MakePacket(arrayList);
            // One ack byte per item, so two items expect a 7-byte reply.
            base.resSize = base.RESPONSE_BASE_SIZE + (base.RESPONSE_ACKNACK_LEN * addressItems.Count);
            return packet;
        }

        public override ArrayList GetResultList(byte[] response)
        {
            ArrayList list = new ArrayList();
            // Takes the length from the reply itself, not from resSize. Subtracting the five
            // framing bytes leaves the ack count: a length of 7 yields the bytes at offsets 3 and
            // 4.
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
