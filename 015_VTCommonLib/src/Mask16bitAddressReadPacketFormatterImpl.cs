/*
 * Builds a read request that names one start address plus a 16-bit mask and a count, then spreads
 * the reply's four-byte values into the caller's items. MaskBit and Count must be set before
 * GetSendPacket, because both go into the packet and Count also fixes the expected reply size.
 * CheckEnableAddress lets a caller test whether an address relative to a base item is selected by
 * the mask.
 */
namespace VTCommonLib
{
    using System;
    using System.Collections;

    public class Mask16bitAddressReadPacketFormatterImpl : PacketFormatterBaseImpl
    {
        /// <summary>
        /// Each set bit selects an address offset from 0 to 15 relative to the start address. It is
        /// set only through MaskBit.
        /// </summary>
        protected short maskBit;
        /// <summary>
        /// The number of values requested. It is sent in the packet and sets resSize.
        /// </summary>
        protected int count;

        public Mask16bitAddressReadPacketFormatterImpl(byte command) : base(command)
        {
        }

        public bool CheckEnableAddress(AddressItem baseAddressItem, AddressItem followingAddress)
        {
            int fullAddress = baseAddressItem.FullAddress;
            // The offset is the address difference modulo 16. For example, with base 0x100 and
            // mask 0x0009, following address 0x103 gives (9 >> 3) & 1 = 1, so the result is true;
            // 0x102 gives 0 and false.
            return (((this.maskBit >> ((short) ((followingAddress.FullAddress - fullAddress) % 0x10))) & 1) == 1);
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
                // Reads as many slots as addressItems holds, regardless of count. Item i takes
                // bytes 3 + 4·i to 6 + 4·i.
                int data = BitConverter.ToInt32(response, (int) (base.RESPONSE_DATA + (i * base.RESPONSE_DATA_LEN)));
                item.Data = data;
            }
            return new Nullable<byte>(base.GetPacketId(response));
        }

        private int GetLastError(int errorCode)
        {
            return (errorCode + 0x14000000) + 0x390000;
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
            // Only the first item's Bank and Address are sent. The other items matter only to
            // ExtractData.
            byte[] bytes = BitConverter.GetBytes(item.Address);
            arrayList.Add(bytes[0]);
            arrayList.Add(bytes[1]);
            bytes = BitConverter.GetBytes(this.maskBit);
            arrayList.Add(bytes[0]);
            arrayList.Add(bytes[1]);
            // Only the low two bytes of count are sent, in host byte order.
            bytes = BitConverter.GetBytes(this.count);
            arrayList.Add(bytes[0]);
            arrayList.Add(bytes[1]);
            arrayList.Add(packetId);
            byte[] packet = base.MakePacket(arrayList);
            // The size follows count, not the item list: count 3 expects 5 + 12 = 17 bytes.
            base.resSize = base.RESPONSE_BASE_SIZE + (base.RESPONSE_DATA_LEN * this.count);
            return packet;
        }

        private void SetLastError(int errorCode)
        {
            base.lastError = this.GetLastError(errorCode);
        }

        public virtual int Count
        {
            get
            {
                return this.count;
            }
            set
            {
                this.count = value;
            }
        }

        public virtual short MaskBit
        {
            set
            {
                this.maskBit = value;
            }
        }
    }
}
