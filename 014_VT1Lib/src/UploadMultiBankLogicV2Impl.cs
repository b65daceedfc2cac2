/*
 * Upload logic for a protocol manager that sends Data arrays grouped under int keys in one
 * request. Upload passes them to WriteMultiBanks with the same two callbacks as the single-bank
 * logic. Replies are decoded by address, as in the V2 logic, but each value is recorded under its
 * address item's FullAddress. The inherited Upload(Data[]) overload is still available.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using VTCommonLib;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// バンク切替に対応したアップロードロジック
    /// </summary>
    public class UploadMultiBankLogicV2Impl : UploadLogicV2Impl
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="protman"></param>
        public UploadMultiBankLogicV2Impl(IProtocolManager protman) : base(protman)
        {
        }
        /// <summary>
        /// アップロードする
        /// </summary>
        /// <param name="datas"></param>
        /// <returns></returns>
        public virtual bool Upload(Dictionary<int, Data[]> datas)
        {
            // Unlike the parent Upload, this clears lastError first, so a code from an earlier run
            // does not survive a successful call.
            lastError = 0;
            getData = new ArrayList();

            // The same manager object must cast to ProtocolManager2MultiBankSupportImpl here and
            // to ProtocolManager2Impl for SendDataCount below.
            sendDataIdItem = ((ProtocolManager2MultiBankSupportImpl)protocolMan).WriteMultiBanks(datas,
                new CommandRequestResponseHandler(OnUploadResponse), new SaveRequestResponseHandler(OnSaveDataResponse));

            // On failure the manager's error code is copied and the dialog is left unchanged.
            if (sendDataIdItem == null)
            {
                lastError = ((ILastError)this.protocolMan).LastError;
                return false;
            }
            // The maximum is read from the manager after WriteMultiBanks has returned.
            progressDlg.SetMaxCount(((ProtocolManager2Impl)this.protocolMan).SendDataCount);
            progressDlg.SetResource(resourceTable);
            return true;
        }
        /// <summary>
        /// 保存ハンドラ
        /// </summary>
        /// <param name="result">結果</param>
        /// <param name="commandKey">コマンドキー</param>
        /// <param name="response">レスポンス</param>
        public override void OnSaveDataResponse(int result, string commandKey, byte[] response)
        {
            // This override has no ProtocolVersion check, so replies take the address path even
            // when ProtocolVersion is "V1".
            if (result == 0)// 通信成功のはず
            {
                // An exception while looking up the command or its addresses, or while extracting,
                // ends handling of this reply with no error code.
                try
                {
                    CommandData2 commandData = ((ProtocolManager2Impl)protocolMan).GetRWCommandData(commandKey);
                    ArrayList addressItemList = new ArrayList();
                    ArrayList mapAddressKeyArray = commandData.GetMapAddressKeyArray();
                    for (int i = 0; i < mapAddressKeyArray.Count; i++)
                    {
                        AddressItem ai = ((ProtocolManager2Impl)protocolMan).GetAddressItem((string)mapAddressKeyArray[i]);
                        addressItemList.Add(ai);
                    }
                    // 受信データからデータ部を抽出
                    commandData.PacketFormatter.ExtractData(response, addressItemList);
                    for (int i = 0; i < addressItemList.Count; i++)
                    {
                        AddressItem ai = (AddressItem)addressItemList[i];
                        DataItem d = new DataItem();
                        // FullAddress, not Address, becomes the GID of each result.
                        d.Gid = ai.FullAddress;
                        d.Val = ai.Data;
                        getData.Add(d);
                    }
                }
                catch (Exception)
                {

                }
            }
        }

        /// <summary>
        /// エラーコードは既存のライブラリのエラーを元に使用
        /// </summary>
        /// <param name="errorCode"></param>
        /// <returns>エラーコード</returns>
        private int GetLastError(int errorCode)
        {
            // The local code 0 becomes 402653184 + 58261504 = 460914688.
            return errorCode + 402653184 + 58261504;
        }

        /// <summary>
        /// エラーコードをセット
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
