/*
 * Extends the upload logic for a ProtocolManager2Impl, which takes the Data items directly instead
 * of a prebuilt command list. Upload sends them through that manager's WriteMulti and sizes the
 * progress dialog from its SendDataCount, so maxId, MaximumId and the exclude list are not used.
 * Each reply is decoded by ProtocolVersion: "V1" uses the base single-value decoding, and any
 * other value decodes every address mapped to the command. The V2 parser sets ProtocolVersion when
 * it handles a versioncontrol element.
 */
using System.Collections;
using VTCommonLib;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// UploadLogicV2Impl の概要の説明です。
    /// </summary>
    public class UploadLogicV2Impl : UploadLogic, IProtocolVersion, ILastError
    {
        /// <summary>
        /// プロトコルバージョン
        /// </summary>
        protected string protocolVersion = "";

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="protocolMan">プロトコルマネージャ</param>
        public UploadLogicV2Impl(IProtocolManager protocolMan)
            : base(protocolMan)
        {
        }

        /// <summary>
        /// プロトコルバージョン設定
        /// </summary>
        public string ProtocolVersion
        {
            get
            {
                return protocolVersion;
            }
            set
            {
                protocolVersion = value;
            }
        }
        /// <summary>
        /// アップロードを開始する(デバイスからデータを読み込む)
        /// </summary>
        /// <param name="datas">読込むデータ</param>
        /// <returns>終了状況</returns>
        public override bool Upload(Data[] datas)
        {
            // Results from an earlier upload are dropped before sending.
            getData = new ArrayList();

            // 保存ハンドラを作る
            SaveRequestResponseHandler saveDataHandler = new SaveRequestResponseHandler(OnSaveDataResponse);
            // コマンドハンドラを作る
            CommandRequestResponseHandler StartUploadHandler = new CommandRequestResponseHandler(OnUploadResponse);

            // リードマルチコマンド送信
            this.sendDataIdItem = ((ProtocolManager2Impl)this.protocolMan).WriteMulti(datas, StartUploadHandler, saveDataHandler);
            // On failure the manager's own error code is copied, which needs the manager to
            // implement ILastError. The dialog is not touched.
            if (this.sendDataIdItem == null)
            {
                lastError = ((ILastError)this.protocolMan).LastError;
                return false;
            }

            // プログレスダイアログにメッセージを設定する
            progressDlg.SetMaxCount(((ProtocolManager2Impl)this.protocolMan).SendDataCount);
            // The dialog's maximum was read from SendDataCount after WriteMulti had returned.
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
            // Exact, case-sensitive comparison. Only "V1" goes to the base decoding, and the
            // default empty version takes the address path below.
            if (this.protocolVersion == "V1")
            {
                base.OnSaveDataResponse(result, commandKey, response);
                return;
            }
            if (result == 0)
            {
                // An exception anywhere in this block ends handling of the reply with no error
                // code. Entries already added to getData stay there.
                try
                {
                    // The command key selects a registered read/write command. Its address keys
                    // give the AddressItems that ExtractData fills from the reply.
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
                    // Values are read back from the AddressItems after ExtractData, so one reply
                    // can give several entries: a command mapping three addresses adds three
                    // DataItems.
                    for (int i = 0; i < addressItemList.Count; i++)
                    {
                        AddressItem ai = (AddressItem)addressItemList[i];
                        DataItem d = new DataItem();
                        // The item's Address is used as the GID here, while the multi-bank
                        // subclass uses FullAddress.
                        d.Gid = ai.Address;
                        d.Val = ai.Data;
                        getData.Add(d);
                    }
                }
                catch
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
            // The local code 0 becomes 402653184 + 34603008 = 437256192.
            return errorCode + 402653184 + 34603008;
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
