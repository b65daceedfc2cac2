/*
 * Builds the request packet for reading one addressed value and decodes that value from the
 * response. GetSendPacket writes the command, bank, two address bytes and the packet id, lets the
 * base class finish the packet with MakePacket, and records the response size it expects.
 * ExtractData then copies a 32-bit value from the response into the same AddressItem and returns
 * the packet id so the caller can match the response to its request.
 */
using System;
using System.Collections;
using System.Text;

namespace VTCommonLib
{

    /// <summary>
    /// コマンドパケットヘッダフォーマット実装クラスです。
    /// 基本クラス<c>PacketFormatterBaseImpl</c>の仕様に変更を加えます。
    /// </summary>
    public class SingleReadPacketFormatterImpl : PacketFormatterBaseImpl
    {
        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="command">パケットコマンドバイト</param>
        public SingleReadPacketFormatterImpl(byte command)
            : base(command)
        {
        }

        /// <summary>
        /// 送信用のパケットを取得します。
        /// </summary>
        /// <param name="packetId">パケットId</param>
        /// <param name="addressItems">取得対象データ</param>
        /// <returns>送信用のパケット</returns>
        public override byte[] GetSendPacket(byte packetId, ArrayList addressItems)
        {
            // Exactly ADDRESS_ITEM_COUNT items are accepted. Any other count gives null and leaves
            // resSize unchanged.
            if (addressItems.Count != VTGlobals.ADDRESS_ITEM_COUNT)
            {
                return null;
            }

            // Only the item at ADDRESS_ITEM_BASE_COUNT is sent and later filled in.
            AddressItem item = (AddressItem)addressItems[VTGlobals.ADDRESS_ITEM_BASE_COUNT];

            ArrayList list = new ArrayList();
            list.Add(command);
            list.Add(item.Bank);
            // BitConverter gives the address bytes in machine order, least significant first on
            // little-endian machines. Only the two bytes at ADDRESS_LOW_WORD and ADDRESS_HIGH_WORD
            // go into the packet.
            byte[] adr = BitConverter.GetBytes(item.Address);
            list.Add(adr[VTGlobals.ADDRESS_LOW_WORD]);
            list.Add(adr[VTGlobals.ADDRESS_HIGH_WORD]);
            list.Add(packetId);
            byte[] resPacket = MakePacket(list);
            // The expected response size is RESPONSE_BASE_SIZE plus RESPONSE_DATA_LEN per address
            // item. It is set here because it describes the response to this packet.
            this.resSize = RESPONSE_BASE_SIZE + RESPONSE_DATA_LEN * addressItems.Count;
            return resPacket;
        }

        /// <summary>
        /// 受信したパケットからデータを取得します。
        /// </summary>
        /// <param name="response">受信したパケット</param>
        /// <param name="addressItems">取得対象データ</param>
        /// <returns>取得したパケットID</returns>
        public override byte? ExtractData(byte[] response, ArrayList addressItems)
        {
            // A null result tells the caller the item count was wrong, as distinct from any real
            // packet id.
            if (addressItems.Count != VTGlobals.ADDRESS_ITEM_COUNT)
            {
                return null;
            }

            AddressItem item = (AddressItem)addressItems[VTGlobals.ADDRESS_ITEM_BASE_COUNT];
            // Reads four bytes starting at RESPONSE_DATA. A response too short to hold them makes
            // BitConverter throw.
            Int32 data = BitConverter.ToInt32(response, RESPONSE_DATA);
            item.Data = data;
            return GetPacketId(response);
        }

        #region プライベート関数
        /// <summary>指定したエラーコードにオフセット値を加算して返す。</summary>
        /// <param name="errorCode">オフセットを加えるエラーコード。</param>
        /// <returns>オフセットを加えたエラーコード。</returns>
        private int GetLastError(int errorCode)
        {
            // Adds the shared offset and the single-read module constant to a local error code.
            return (errorCode + VTGlobals.VTCOMMON_ERROR_OFFSET + VTGlobals.VTCOMMON_RELAYATOM_SINGLEREAD);
        }

        /// <summary>指定したエラーコードにオフセット値を加算してプロパティにセットする。</summary>
        /// <param name="errorCode">オフセットを加えるエラーコード。</param>
        /// <returns>なし。</returns>
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
        #endregion
    }
}
