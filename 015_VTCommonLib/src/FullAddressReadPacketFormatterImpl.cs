/*
 * Builds read requests that list a full two-byte address for every item, and spreads the reply's
 * four-byte values back into those items. GetSendPacket builds the payload and passes it to the
 * base MakePacket, which adds the length prefix and check byte. It also sets the reply size that
 * ResponseSize reports. ExtractData then reads the reply in item order. Both methods return null
 * for an empty item list.
 */
namespace VTCommonLib
{
    using MEXE02CommonLib;
    using System;
    using System.Collections;

    public class FullAddressReadPacketFormatterImpl : PacketFormatterBaseImpl
    {
        public FullAddressReadPacketFormatterImpl(byte command) : base(command)
        {
        }

        public override Nullable<byte> ExtractData(byte[] response, ArrayList addressItems)
        {
            if (addressItems.Count == 0)
            {
                return null;
            }
            for (int i = 0; i < addressItems.Count; i++)
            {
                AddressItem item = (AddressItem) addressItems[i];
                // Item i's value is the four bytes at offset 3 + 4·i, so the second item reads
                // bytes 7 to 10. If the reply is shorter than the item list needs, BitConverter
                // throws.
                int data = BitConverter.ToInt32(response, (int) (base.RESPONSE_DATA + (i * base.RESPONSE_DATA_LEN)));
                item.Data = data;
            }
            return new Nullable<byte>(base.GetPacketId(response));
        }

        private int GetLastError(int errorCode)
        {
            return (errorCode + 0x14000000) + 0x2b0000;
        }

        public override byte[] GetSendPacket(byte packetId, ArrayList addressItems)
        {
            if (addressItems.Count == 0)
            {
                return null;
            }
            // Only the first item's Bank goes into the packet, so one request reads every item
            // from that bank.
            AddressItem item = (AddressItem) addressItems[0];
            ArrayList arrayList = new ArrayList();
            arrayList.Add(this.command);
            arrayList.Add(item.Bank);
            for (int i = 0; i < addressItems.Count; i++)
            {
                item = (AddressItem) addressItems[i];
                // Only the first two bytes that BitConverter yields for each Address are sent, in
                // host byte order (low byte first on little-endian machines).
                byte[] bytes = BitConverter.GetBytes(item.Address);
                arrayList.Add(bytes[0]);
                arrayList.Add(bytes[1]);
            }
            arrayList.Add(packetId);
            byte[] packet = base.MakePacket(arrayList);
            // A reply holds five framing bytes plus four data bytes per item. For 3 items the
            // payload is 2 + 6 + 1 = 9 bytes, the packet is 12 bytes and the expected reply is 5 +
            // 12 = 17 bytes.
            base.resSize = base.RESPONSE_BASE_SIZE + (base.RESPONSE_DATA_LEN * addressItems.Count);
            return packet;
        }

        private void SetLastError(int errorCode)
        {
            base.lastError = this.GetLastError(errorCode);
        }
    }
}
