/*
 * Builds a request packet from the command byte and a packet id, and reads back only the packet id
 * from the reply.
 */
using System.Collections;

namespace VTCommonLib
{    
    /// <summary>
    /// Base送信パケットマネージャクラス
    /// </summary>
    public class BasePacketFormatterImpl
        : PacketFormatterBaseImpl
    {
        public BasePacketFormatterImpl(byte command)
            :base(command)
        {
        }

        /// <summary>
        /// The packet is MakePacket's result over the two-entry list of command then packetId, e.g.
        /// command 0x10 and id 5 give the list 0x10, 0x05.
        /// </summary>
        public override byte[] GetSendPacket(byte packetId, ArrayList addressItems)
        {
            ArrayList tmpList = new ArrayList();
            
            // Set Command Header
            tmpList.Add(command);

            // Set PacketId
            tmpList.Add(packetId);

            // Make Send Packet
            byte[] tmpPacket = MakePacket(tmpList);

            // The inherited resSize is set on each call, so the expected reply length follows the
            // packet just built; here it is always RESPONSE_BASE_SIZE.
            resSize = RESPONSE_BASE_SIZE;

            return tmpPacket;
        }

        public override byte? ExtractData(byte[] response, ArrayList addressItems)
        {
            return GetPacketId(response);
        }

        private int GetLastError(int errorCode)
        {
            return errorCode + 0x14000000 + 0x280000;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }

    }
}
