/*
 * Builds read requests in which the first item carries a full two-byte address and each later item
 * adds only one address byte. It then fills the items from the reply's four-byte values. resSize
 * is set from the item count so that ResponseSize gives the expected reply length.
 */
namespace VTCommonLib
{
    using MEXE02CommonLib;
    using System;
    using System.Collections;

    public class MaskAddressReadPacketFormatterImpl : PacketFormatterBaseImpl
    {
        public MaskAddressReadPacketFormatterImpl(byte command) : base(command)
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
                // Item i takes the four bytes at 3 + 4·i, so a reply shorter than the item list
                // needs makes BitConverter throw.
                int data = BitConverter.ToInt32(response, (int) (base.RESPONSE_DATA + (i * base.RESPONSE_DATA_LEN)));
                item.Data = data;
            }
            return new Nullable<byte>(base.GetPacketId(response));
        }

        private int GetLastError(int errorCode)
        {
            return (errorCode + 0x14000000) + 0x2d0000;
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
            // The first address is sent with bytes[1] before bytes[0], the reverse of the order
            // used for the full-address packets.
            arrayList.Add(bytes[1]);
            arrayList.Add(bytes[0]);
            for (int i = 1; i < addressItems.Count; i++)
            {
                item = (AddressItem) addressItems[i];
                bytes = BitConverter.GetBytes(item.Address);
                // Later items contribute only their first address byte. Three items give 2 + 2 + 2
                // + 1 = 7 payload bytes, a 10-byte packet and a 17-byte expected reply.
                arrayList.Add(bytes[0]);
            }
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
