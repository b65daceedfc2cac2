/*
 * Reads a set of device values over a protocol manager and collects them for the caller. A parser
 * first registers a progress dialog through AddLogic, and CheckSetLogic fails until that is done.
 * Upload then turns the requested Data items into read commands keyed by GID and hands them to the
 * protocol manager in one WriteMulti call with two callbacks. OnUploadResponse receives the
 * overall result and moves the dialog on or stops it. OnSaveDataResponse receives each reply and
 * appends a GID/value pair to getData, which GetUploadData returns. Cancel keeps the caller's
 * handler and passes the cancel result on to it from a background thread.
 */
using System;
using System.Collections;
using System.Threading;
using VTCommonLib;
using MEXE02CommonLib;

namespace VT1Lib
{
    /// <summary>
    /// UploadLogic の概要の説明です。
    /// </summary>
    public class UploadLogic : DataCommunicationLogic
    {
        /// <summary>
        /// 送信コマンドリスト
        /// </summary>
        protected ArrayList commandList = null;

        /// <summary>
        /// キャンセルハンドラ用
        /// </summary>
        protected CancelResponseHandler ch = null;

        /// <summary>
        /// コマンド送信登録IDアイテム
        /// </summary>
        protected SendDataIdItem sendDataIdItem = null;

        /// <summary>
        /// 読込んだデータリスト
        /// </summary>
        protected ArrayList getData = new ArrayList();

        /// <summary>
        /// MEXE02で対応するGIDの最大値
        /// </summary>
        protected int maxId = 4095;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="protocolMan">プロトコルマネージャ</param>
        public UploadLogic(IProtocolManager protocolMan)
        {
            this.protocolMan = protocolMan;
        }

        /// <summary>
        /// リソース、データ、ハンドラの登録
        /// UploadProgressDialogは必ず登録しなければならない
        /// </summary>
        /// <param name="key">キー</param>
        /// <param name="o">クラスアドレス</param>
        /// <returns>終了状況</returns>
        public override bool AddLogic(string key, object o)
        {
            // Only this key is accepted. Any other key, or a null object for this key, sets error
            // 832 and returns false, and the dialog already registered stays unchanged.
            if (key == "UploadProgressDialog")
            {
                if (o == null)
                {
                    SetLastError(832);
                    return false;
                }
                this.progressDlg = (ProgressDialog)o;
                return true;
            }

            SetLastError(832);
            return false;
        }

        /// <summary>
        /// 必要なデータがセットされたかどうかのチェック
        /// </summary>
        /// <returns>終了状況</returns>
        public override bool CheckSetLogic()
        {
            bool ret = true;
            // Upload calls progressDlg without a null check, so this check is what catches a
            // missing dialog before an upload starts.
            if (progressDlg == null)
            {
                /* UploadProgressDialogが登録されていない場合 */
                SetLastError(836);
                ret = false;
            }
            return ret;
        }

        /// <summary>
        /// アップロードを開始する(デバイスからデータを読み込む)
        /// </summary>
        /// <param name="datas">読込むデータ</param>
        /// <returns>終了状況</returns>
        public virtual bool Upload(Data[] datas)
        {
            // A MaximumId resource replaces the default limit of 4095. The new value stays in
            // maxId for later calls as well, because nothing resets it. Convert.ToInt32 throws if
            // the resource value cannot be converted.
            if (resourceTable.ContainsKey("MaximumId"))
            {
                maxId = Convert.ToInt32(resourceTable["MaximumId"]);
            }
            // Each call starts a new list, so results from an earlier upload are not mixed in. A
            // list reference already returned by GetUploadData keeps the old items.
            getData = new ArrayList();

            // コマンドリストを作る
            commandList = MakeCommandItemList(datas);
            // MakeCommandItemList may filter out every item (GID above maxId, or excluded), and an
            // empty request also ends up here. Error 5646 is set and nothing is sent.
            if (commandList.Count == 0)
            {
                SetLastError(5646);
                return false;
            }
            // プログレスダイアログにメッセージを設定する
            progressDlg.SetMaxCount(commandList.Count);
            // The dialog's maximum was just set to one step per command item, so 3 commands give a
            // maximum of 3.
            progressDlg.SetResource(resourceTable);

            // 保存ハンドラを作る
            SaveRequestResponseHandler saveDataHandler = new SaveRequestResponseHandler(OnSaveDataResponse);
            // コマンドハンドラを作る
            CommandRequestResponseHandler StartUploadHandler = new CommandRequestResponseHandler(OnUploadResponse);

            // リードマルチコマンド送信
            this.sendDataIdItem = protocolMan.WriteMulti(commandList, "DataReadWrite", StartUploadHandler, saveDataHandler);
            // A null registration returns false without setting lastError here. A non-null one is
            // kept in sendDataIdItem for ClearWriteMultiCommand.
            if (this.sendDataIdItem == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// アップロードをキャンセルする
        /// </summary>
        /// <param name="ch">キャンセルハンドラ</param>
        public virtual void Cancel(CancelResponseHandler ch)
        {
            // ハンドラを退避しておく
            this.ch = ch;

            // キャンセル応答ハンドラ作成
            CancelResponseHandler cancelHandler = new CancelResponseHandler(OnCancelResponse);

            // キャンセル送信
            protocolMan.Cancel(cancelHandler);
        }

        /// <summary>
        /// 読込んだデータリスト取得
        /// </summary>
        /// <returns>読込んだデータリスト</returns>
        public virtual ArrayList GetUploadData()
        {
            // Returns the live list, which OnSaveDataResponse keeps appending to as replies
            // arrive. The next Upload replaces it with a new list.
            return getData;
        }

        /// <summary>
        /// 保存ハンドラ
        /// </summary>
        /// <param name="result">結果</param>
        /// <param name="commandKey">コマンドキー</param>
        /// <param name="response">レスポンス</param>
        public virtual void OnSaveDataResponse(int result, string commandKey, byte[] response)
        {
            // Replies with a non-zero result add nothing to getData.
            if (result == 0)
            {
                try
                {
                    // The command key is the GID text built in MakeCommandItemList, so converting
                    // it gives the GID back: key "120" gives Gid 120. Any exception in this block,
                    // from the conversion, the casts or ExtractData, drops the reply with no entry
                    // and no error code.
                    int theID = Convert.ToInt32(commandKey);
                    // The value part of the raw reply is cut out by the formatter of the
                    // "DataReadWrite" command, the same command name that Upload sends with.
                    DataCommandProtocolFormatterImpl fmt = (DataCommandProtocolFormatterImpl)((CommandData)protocolMan.GetCommandData("DataReadWrite")).Protocol;
                    DataItem d = new DataItem();
                    d.Gid = theID;
                    d.Val = fmt.ExtractData(response);
                    getData.Add(d);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// アップロード開始ハンドラ
        /// </summary>
        /// <param name="result">結果</param>
        public virtual void OnUploadResponse(int result)
        {
            // A failure code is stored in lastError as it is, without the offsets SetLastError
            // adds, and the dialog is stopped. Success lets the dialog continue.
            if (result != 0)
            {
                lastError = result;
                this.progressDlg.Discontinu();
            }
            else
                this.progressDlg.Continue();
        }

        /// <summary>
        /// キャンセル応答ハンドラ
        /// </summary>
        /// <param name="cancelResult">キャンセル結果</param>
        public virtual void OnCancelResponse(CancelHandlerResult cancelResult)
        {
            // The stored caller handler and the result are handed to a CancelResponseThread, so
            // the caller's handler runs on a separate background thread and not inside the
            // protocol manager's callback.
            CancelResponseThread cp = new CancelResponseThread();
            cp.ResponseHandler = ch;
            cp.Result = cancelResult;
            Thread T = new Thread(new ThreadStart(cp.ReturnThread));
            T.Name = "UploadLogic OnCancelResponse";
            T.IsBackground = true;
            T.Start();
            // Busy-waits until the new thread reports itself alive or has already stopped, so this
            // method returns only after the thread has started.
            while (!T.IsAlive)
            {
                if ((T.ThreadState & System.Threading.ThreadState.Stopped) != 0) { break; }
            }
        }

        /// <summary>
        /// writeマルチコマンドの登録を消去する
        /// </summary>
        public virtual void ClearWriteMultiCommand()
        {
            // Nothing is registered if Upload was never called or failed before WriteMulti. The
            // field is not cleared after the deletion.
            if (this.sendDataIdItem != null)
            {
                protocolMan.DeleteSendData(this.sendDataIdItem);
            }
        }
        /// <summary>
        /// コマンドリストを作るとき、不正なGIDが混じるので、もう一度作る
        /// </summary>
        /// <param name="datas"></param>
        /// <returns></returns>
        protected override System.Collections.ArrayList MakeCommandItemList(Data[] datas)
        {
            // 除外GIDリストを作る
            ArrayList tmpForExcludeGidCommDataList = null;
            // Excluded GIDs come only from a ProtocolManager2Impl. With any other manager the list
            // stays null and no GID is excluded.
            if (protocolMan is ProtocolManager2Impl)
            {
                tmpForExcludeGidCommDataList = ((ProtocolManager2Impl)protocolMan).GetTheExcludeIdLists();
            }

            // コマンドリストを返す
            System.Collections.ArrayList commandList = new ArrayList();
            // The axis is read once and used in every read command.
            int axis = protocolMan.GetAxis();
            for (int i = 0; i < datas.Length; i++)
            {
                Data d = datas[i];
                // GIDs above maxId are skipped. With the default 4095, a GID of 4095 gets a
                // command and 4096 does not.
                if (d.Gid <= maxId)
                {
                    // GIDが除外GIDリストに含まれていない場合
                    if (tmpForExcludeGidCommDataList == null || !tmpForExcludeGidCommDataList.Contains(d.Gid))
                    {
                        // The GID text becomes the command key, which OnSaveDataResponse converts
                        // back. Duplicate GIDs in datas give duplicate items with the same key.
                        string theKey = d.Gid.ToString();
                        byte[] theCmd = ((DataCommandProtocolFormatterImpl)d.Protocol).GetReadCommand(axis, (ICommandData)d);
                        // The reply size comes from the item's own protocol. Building the command
                        // casts that protocol to DataCommandProtocolFormatterImpl, so an item with
                        // another formatter type throws.
                        int theSize = d.Protocol.GetResponseSize();

                        CommandItem item = new CommandItem(theKey, theCmd, theSize);
                        commandList.Add(item);
                    }
                }
            }
            return commandList;
        }

        /// <summary>
        /// エラーコードは既存のライブラリのエラーを元に使用
        /// </summary>
        /// <param name="errorCode"></param>
        /// <returns>エラーコード</returns>
        private int GetLastError(int errorCode)
        {
            // Adds two fixed offsets to the local code, so 832 becomes 832 + 402653184 + 9306112 =
            // 411960128.
            return errorCode + 402653184 + 9306112;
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
