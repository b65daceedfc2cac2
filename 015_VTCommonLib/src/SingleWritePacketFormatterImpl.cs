/*
 * Builds the request packet for writing one 32-bit value to an address and checks the
 * acknowledgement that comes back. GetSendPacket sends either the item's Data or a value forced
 * through the WriteData property. CheckPacketError then verifies the command byte, the BCC and
 * every ACK/NACK byte returned by GetResultList, mapping a nonzero byte through resCodeTable.
 * Failures are stored in lastError with this class's offset, while ExtractData only returns the
 * packet id.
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
    public class SingleWritePacketFormatterImpl : PacketFormatterBaseImpl
    {
        /// <summary>パケットデフォルトデータ</summary>
        protected int defaultData;
        /// <summary>パケット書き込みデータ</summary>
        protected int writeData;
        /// <summary>パケット書き込みデータセット要求フラグ</summary>
        protected bool isWriteData;

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="command">パケットコマンドバイト</param>
        public SingleWritePacketFormatterImpl(byte command)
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
            if (addressItems.Count != VTGlobals.ADDRESS_ITEM_COUNT)
            {
                return null;
            }

            AddressItem item = (AddressItem)addressItems[VTGlobals.ADDRESS_ITEM_BASE_COUNT];

            ArrayList list = new ArrayList();
            list.Add(command);
            list.Add(item.Bank);
            byte[] adr = BitConverter.GetBytes(item.Address);
            list.Add(adr[VTGlobals.ADDRESS_LOW_WORD]);
            list.Add(adr[VTGlobals.ADDRESS_HIGH_WORD]);
            // isWriteData is set only by the WriteData setter and is not cleared in this class.
            // Once WriteData is assigned, every later packet sends that value instead of
            // item.Data.
            if (isWriteData == false)
            {
                this.writeData = item.Data;
            }
            // The four data bytes follow BitConverter's machine order, least significant first on
            // little-endian machines; for example, 0x00000102 is sent as 02 01 00 00.
            byte[] wd = BitConverter.GetBytes(writeData);
            list.Add(wd[0]);
            list.Add(wd[1]);
            list.Add(wd[2]);
            list.Add(wd[3]);
            list.Add(packetId);
            byte[] resPacket = MakePacket(list);
            // The expected response is RESPONSE_BASE_SIZE plus one ACK/NACK field per address
            // item.
            this.resSize = RESPONSE_BASE_SIZE + RESPONSE_ACKNACK_LEN * addressItems.Count;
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
            if (addressItems.Count != VTGlobals.ADDRESS_ITEM_COUNT)
            {
                return null;
            }
            // A write response carries no data to copy, so only the packet id is returned for
            // matching.
            return GetPacketId(response);
        }

        /// <summary>
        /// ACK/NACKデータを返します。
        /// </summary>
        /// <param name="response">受信したパケット</param>
        /// <returns>ACK/NACK値</returns>
        public override ArrayList GetResultList(byte[] response)
        {
            ArrayList list = new ArrayList();
            // A single result byte is read at RESPONSE_ACKNACK, and CheckPacketError walks this
            // list.
            list.Add(response[RESPONSE_ACKNACK]);
            return list;
        }

        /// <summary>
        /// 受信したデータを処理します。
        /// </summary>
        /// <param name="response">受信したパケット</param>
        /// <returns>解析結果</returns>
        public override bool CheckPacketError(byte[] response)
        {
            // The response must echo this formatter's command byte before the BCC is checked.
            if (response[RESPONSE_CMD] != command)
            {
                SetLastError(VTGlobals.VTCOMMON_RELAYATOM_SINGLEWRITE_RES_PACKETHEADER_ERROR);				//レスポンスパケットヘッダーエラー
                return false;
            }

            // CalcBcc, from the base class, must give zero over the whole response for it to count
            // as intact.
            if (CalcBcc(response) != 0)
            {
                SetLastError(VTGlobals.VTCOMMON_RELAYATOM_SINGLEWRITE_CALCBCC_ERROR);					//BCC計算エラー
                return false;
            }

            foreach (byte result in GetResultList(response))
            {
                // Zero is the only accepted result, and the first nonzero byte stops the check.
                if (result != 0)
                {
                    // A code found in the table is offset and stored. An unknown code becomes the
                    // generic write result error.
                    if (resCodeTable.ContainsKey(result))
                    {
                        SetLastError((int)resCodeTable[result]);
                    }
                    else
                    {
                        SetLastError(VTGlobals.VTCOMMON_RELAYATOM_SINGLEWRITE_RESULT_ERROR);
                    }
                    return false;
                }
            }

            // All checks passed. This method does not reset lastError, so it keeps whatever value
            // it had before.
            return true;

        }

        /// <summary>デフォルトデータプロパティの取得・設定を行います。</summary>
        /// <value></value>
        public virtual int DefaultData
        {
            get { return this.defaultData; }
            set { this.defaultData = value; }
        }

        /// <summary>書き込みデータプロパティの設定を行います。</summary>
        /// <value></value>
        public virtual int WriteData
        {
            // There is no getter. Assigning a value also sets isWriteData, which GetSendPacket
            // checks.
            set { this.writeData = value; this.isWriteData = true; }
        }

        #region プライベート関数
        /// <summary>指定したエラーコードにオフセット値を加算して返す。</summary>
        /// <param name="errorCode">オフセットを加えるエラーコード。</param>
        /// <returns>オフセットを加えたエラーコード。</returns>
        private int GetLastError(int errorCode)
        {
            // Adds the shared offset and the single-write module constant to a local error code.
            return (errorCode + VTGlobals.VTCOMMON_ERROR_OFFSET + VTGlobals.VTCOMMON_RELAYATOM_SINGLEWRITE);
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
