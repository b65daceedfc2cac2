/*
 * Builds read requests that give only the first item's address plus the number of items, then
 * fills the items in order from the reply's four-byte values. Empty item lists yield null from
 * both methods, and GetSendPacket sets the expected reply size for ResponseSize.
 */
namespace VTCommonLib
{
    using MEXE02CommonLib;
    using System;
    using System.Collections;

    public class NonAddressReadPacketFormatterImpl : PacketFormatterBaseImpl
    {
        public NonAddressReadPacketFormatterImpl(byte command) : base(command)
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
                // Item i takes the four bytes at offset 3 + 4·i.
                int data = BitConverter.ToInt32(response, (int) (base.RESPONSE_DATA + (i * base.RESPONSE_DATA_LEN)));
                item.Data = data;
            }
            return new Nullable<byte>(base.GetPacketId(response));
        }

        private int GetLastError(int errorCode)
        {
            return (errorCode + 0x14000000) + 0x2f0000;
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
            // Only the first item's Bank and Address are sent; the other items' addresses never go
            // into the packet.
            byte[] bytes = BitConverter.GetBytes(item.Address);
            arrayList.Add(bytes[0]);
            arrayList.Add(bytes[1]);
            // Only the low two bytes of the item count are sent. Four items give a 7-byte payload,
            // a 10-byte packet and a 5 + 16 = 21-byte expected reply.
            bytes = BitConverter.GetBytes(addressItems.Count);
            arrayList.Add(bytes[0]);
            arrayList.Add(bytes[1]);
            arrayList.Add(packetId);
            byte[] packet = base.MakePacket(arrayList);
            base.resSize = base.RESPONSE_BASE_SIZE + (base.RESPONSE_DATA_LEN * addressItems.Count);
            return packet;
        }

        private void SetLastError(int errorCode)
        {
            base.lastError = this.GetLastError(errorCode);
        }
    }
}
