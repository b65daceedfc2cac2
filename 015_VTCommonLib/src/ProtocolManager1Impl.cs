/*
 * Turns registered command data into queued command items and routes results back to callers. Each
 * send method looks up its keys in cmdDataTable, builds the bytes with the command's protocol
 * formatter, hands them to the command queue manager at a fixed queue level, and records the
 * caller's handlers per level under the returned queue id. The response method passed with each
 * set runs ResponseAnalysis to choose normal, retry, abort or error, then parses data or calls a
 * save handler. OnSynchronizedResponseHandler delivers final results to the recorded handler.
 * Write and WriteSP block on a WriteWaitThread, then delete their set.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using MEXE02CommonLib;

namespace VTCommonLib
{
    /// <summary>
    /// プロトコルマネージャー1の実装クラスです
    /// </summary>
    public class ProtocolManager1Impl : IProtocolManager, ILastError, IDocumentSetter, IMemoryRelease
    {
        /// <summary>
        /// The values are the queue levels passed to the queue manager and are used directly as
        /// indexes into ResponseArray and escapeHanlerHash, so each must be below
        /// cmdQueueMan.QueueLevelMax; ClearSendData depends on this order, clearing only the levels
        /// below WriteWait.
        /// </summary>
        private enum QueueLevel : int
        {
            LoginKeep = 0,
            PollingMulti = 1,
            AdvancedPollingMulti = 2,
            WriteMulti = 3,
            NVPollingMulti = 4,
            NVWriteMulti = 5,
            WriteWait = 6,
            WriteWaitSP = 7
        }
        /// <summary>
        /// ポート管理
        /// </summary>
        private IPortManager portMan;
        /// <summary>
        /// ドキュメントクラス
        /// </summary>
        private IDocument doc;
        /// <summary>
        /// Filled from the document's DataManager property by the data response methods; while it
        /// is null they fall back to the command data stored under dataCmdKey.
        /// </summary>
        private IDataManager dataMan;
        /// <summary>
        /// コマンドキュー管理
        /// </summary>
        private ICommandQueueManager cmdQueueManager;
        /// <summary>
        /// コマンドデータ格納先
        /// </summary>
        private Hashtable cmdDataTable = new Hashtable();
        /// <summary>
        /// リトライ回数
        /// </summary>
        private int retryCountMax;
        /// <summary>
        /// エラーメッセージ呼び出し
        /// </summary>
        private ErrorMessageManager errMesManager = ErrorMessageManager.GetErrorMessageManager();
        /// <summary>
        /// 軸データ
        /// </summary>
        private int axis;

        /// <summary>
        /// 応答データ格納先
        /// </summary>
        private ArrayList ResponseArray = new ArrayList();

        /// <summary>
        /// WriteWaitメソッドの待ち状態解除スレッド
        /// </summary>
        private WriteWaitThread writeWaitThread;

        /// <summary>
        /// SRRHを使用するときのデータID用キー
        /// </summary>
        private string dataCmdKey = "";

        /// <summary>
        /// Only stored and returned through LatestLoginCommandKey.
        /// </summary>
        protected string latestLoginCommandKey = "";

        /// <summary>
        /// Per-level table from queue id to caller handler, filled by the asynchronous send methods
        /// and emptied per id only by DeleteSendData. OnSynchronizedResponseHandler turns to it
        /// when the entry in ResponseArray is gone, for example after ClearSendData, which empties
        /// ResponseArray but not this table.
        /// </summary>
        Hashtable escapeHanlerHash = new Hashtable();

        public ProtocolManager1Impl(IPortManager portMan, ICommandQueueManager cmdQueueMan)
        {
            this.portMan = portMan;
            this.cmdQueueManager = cmdQueueMan;

            writeWaitThread = new WriteWaitThread();

            SynchronizedResponseHandler SRH = new SynchronizedResponseHandler(OnSynchronizedResponseHandler);

            // The queue manager must also implement ISynchronizedResponseSetter, or the cast
            // throws InvalidCastException; through it the manager receives
            // OnSynchronizedResponseHandler for final results.
            ISynchronizedResponseSetter irs = (ISynchronizedResponseSetter)cmdQueueManager;

            // The response delegates are created once and the same instances go to the queue
            // manager with every set, so each send method picks its behaviour by choosing which
            // one to pass.
            writeCommandResponseHandler = new CommandResponseHandler(OnWriteCommandResponse);
            writeDataResponseHandler = new CommandResponseHandler(OnWriteDataResponse);
            readCommandResponseHandler = new CommandResponseHandler(OnReadCommandResponse);
            readDataResponseHandler = new CommandResponseHandler(OnReadDataResponse);
            // The blocking Write methods record this delegate as their caller handler, so their
            // final result reaches the shared WriteWaitThread.
            writeCommandRequestResponseHandler = new CommandRequestResponseHandler(writeWaitThread.OnWriteWaitResponse);

            irs.SetSynchronizedResponse(SRH);

            // 初期化
            for (int i = 0; i < cmdQueueMan.QueueLevelMax; i++ )
            {
                // One response table and one fallback table per queue level, indexed 0 to
                // QueueLevelMax - 1.
                ResponseArray.Add(new Hashtable());
                escapeHanlerHash.Add(i, new Hashtable());
            }

            ClearLastError();
        }

        /// <summary>
        /// ドキュメントをセットします
        /// </summary>
        /// <param name="doc">ドキュメント</param>
        public void SetDocument(IDocument doc)
        {
            // The document is only read by the data response methods, to fetch the data manager
            // while none is held.
            this.doc = doc;
        }

        /// <summary>
        /// エラー情報を初期化します
        /// </summary>
        private void ClearLastError()
        {
            lastError = 0;
        }

        /// <summary>
        /// エラーコードを取得します
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        /// <returns>詳細なエラーコード</returns>
        private int GetLastError(int errorCode)
        {
            // MAKELONG(errorCode, MFACILITY_MEXE02 | MAKEWORD(0, SEVERITY_ERROR))
            return errorCode + (0x1400 << 16) + (0x10 << 16);
        }

        /// <summary>
        /// エラーコードを設定します
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        private void SetLastError(int errorCode)
        {
            // The stored code is errorCode plus 0x14100000; e.g. 0x1423 for a refused queue
            // becomes 0x14101423, and this stored value is what Write returns when a key is
            // unknown.
            lastError = GetLastError(errorCode);
        }



        /// <summary>
        /// プロトコルのバージョン情報をセットします。
        /// </summary>
        /// <param name="versionNo">文字列</param>
        /// ProtocolManagerを使用している場合はOverrideして使用してください
        /// プロトコルのcsファイルに記述したProtocolDecimalVersionStringCommandKeyとリンクしています
        public virtual bool AddCommandVersionTable(string versionNo)
        {
            // The base version accepts any string and reports success without doing anything else.
            return true;
        }

        /// <summary>
        /// コマンドデータを追加します。
        /// </summary>
        /// <param name="cmdKey">コマンドデータに対するキー</param>
        /// <param name="cmdData">コマンドデータ</param>
        /// <returns>成功した場合はtrue、失敗した場合はfalse</returns>
        public bool AddCommandData(string cmdKey, object cmdData)
        {
            // エラー情報を初期化
            ClearLastError();

            // キー追加済みの場合は何もしない
            if (cmdDataTable.ContainsKey(cmdKey) == true)
            {
                // A duplicate key keeps the first command data and still reports success, so
                // adding again never replaces an entry.
                return true;
            }

            // コマンドデータを追加
            cmdDataTable.Add(cmdKey, cmdData);
            return true;
        }

        /// <summary>
        /// プロトコル管理に使用する通信ポートを開きます。
        /// </summary>
        /// <param name="axis">軸データ</param>
        /// <returns>成功した場合はtrue、失敗した場合はfalse</returns>
        public bool OpenPort(int axis)
        {
            // エラー情報を初期化
            ClearLastError();

            // 軸データを取得
            this.axis = axis;

            // 通信ポートを開く
            bool result = portMan.OpenPort();

            // エラーコードを取得
            lastError = ((ILastError)portMan).LastError;
            // lastError is taken from the port manager whether the open succeeded or not, so the
            // port manager must implement ILastError; the axis stored above is used by every later
            // command build and response check.
            return result;
        }

        /// <summary>
        /// プロトコル管理に使用する通信ポートを閉じます。
        /// </summary>
        /// <returns>成功した場合はtrue、失敗した場合はfalse</returns>
        public bool ClosePort()
        {
            // 通信ポートを閉じる
            bool result = portMan.ClosePort();

            // エラーコードを取得
            lastError = ((ILastError)portMan).LastError;
            // The port manager's code replaces lastError on success or failure.
            return result;
        }

        /// <summary>
        /// 通信ポートがオープン状態かどうか取得します。
        /// </summary>
        public bool IsOpen
        {
            get
            {
                return portMan.IsOpen;
            }
        }


        /// <summary>
        /// ポーリング送信を行います。
        /// </summary>
        /// <param name="cmdKeys">コマンドキー配列</param>
        /// <param name="crrh">コマンドリクエスト応答ハンドラー</param>
        /// <returns>送信データID情報</returns>
        public SendDataIdItem LoginKeep(string[] cmdKeys, CommandRequestResponseHandler crrh)
        {
            // エラー情報を初期化
            ClearLastError();

            // LoginKeep, PollingMulti, AdvancedPollingMulti, NvPollingMulti and NVWriteMulti
            // differ only in queue level: each builds items from keys, passes
            // writeCommandResponseHandler so good responses are parsed into the command data, and
            // records crrh both in ResponseArray and in the fallback table.
            int queueLevel = (int)QueueLevel.LoginKeep;

            // 応答ハンドラー、送信ハンドラーを取得
            SendDataIdItem sendDataIdItem = SetCommandMulti(queueLevel, cmdKeys, crrh, null, writeCommandResponseHandler);

            if (sendDataIdItem != null)
            {
                // A null result means a key was unknown, the queue refused the set or the handler
                // table rejected the id; lastError then holds the reason and no fallback handler
                // is recorded.
                SetEscapeResposeHandler(queueLevel, sendDataIdItem.Id, crrh);
            }

            return sendDataIdItem;
        }

        /// <summary>
        /// ポーリング送信を行います。
        /// </summary>
        /// <param name="cmdKeys">コマンドキー配列</param>
        /// <param name="crrh">コマンドリクエスト応答ハンドラー</param>
        /// <returns>送信データID情報</returns>
        public SendDataIdItem PollingMulti(string[] cmdKeys, CommandRequestResponseHandler crrh)
        {
            // エラー情報を初期化
            ClearLastError();

            // Same path as LoginKeep, at the PollingMulti level.
            int queueLevel = (int)QueueLevel.PollingMulti;

            // 応答ハンドラー、送信ハンドラーを取得
            SendDataIdItem sendDataIdItem = SetCommandMulti(queueLevel, cmdKeys, crrh, null, writeCommandResponseHandler);

            if (sendDataIdItem != null)
            {
                SetEscapeResposeHandler(queueLevel, sendDataIdItem.Id, crrh);
            }

            return sendDataIdItem;
        }

        /// <summary>
        /// 発展ポーリング送信を行います。
        /// </summary>
        /// <param name="cmdKeys">コマンドキー配列</param>
        /// <param name="crrh">コマンドリクエスト応答ハンドラー</param>
        /// <returns>送信データID情報</returns>
        public SendDataIdItem AdvancedPollingMulti(string[] cmdKeys, CommandRequestResponseHandler crrh)
        {
            // エラー情報を初期化
            ClearLastError();

            // Same path as LoginKeep, at the AdvancedPollingMulti level.
            int queueLevel = (int)QueueLevel.AdvancedPollingMulti;

            // 応答ハンドラー、送信ハンドラーを取得
            SendDataIdItem sendDataIdItem = SetCommandMulti(queueLevel, cmdKeys, crrh, null, writeCommandResponseHandler);

            if (sendDataIdItem != null)
            {
                SetEscapeResposeHandler(queueLevel, sendDataIdItem.Id, crrh);
            }

            return sendDataIdItem;
        }

        /// <summary>
        /// データ書き込み送信を行います。
        /// </summary>
        /// <param name="cmdItemList">CommandItemArrayList</param>
        /// <param name="cmdKey">コマンドキー</param>
        /// <param name="crrh">コマンドリクエスト応答ハンドラー</param>
        /// <returns>送信データID情報</returns>
        public SendDataIdItem WriteMulti(ArrayList cmdItemList, string cmdKey, CommandRequestResponseHandler crrh)
        {
            // エラー情報を初期化
            ClearLastError();

            // dataCmdKey is one shared field, so the latest WriteMulti call that takes a key
            // decides which command data the data response methods use when no data manager is
            // available.
            dataCmdKey = cmdKey;
            // writeDataResponseHandler only analyses the response; nothing is parsed or stored and
            // no save handler is called.
            int queueLevel = (int)QueueLevel.WriteMulti;

            // 応答ハンドラー、送信ハンドラーを取得
            SendDataIdItem sendDataIdItem = SetCommandMulti(queueLevel, cmdItemList, crrh, null, writeDataResponseHandler);

            if (sendDataIdItem != null)
            {
                SetEscapeResposeHandler(queueLevel, sendDataIdItem.Id, crrh);
            }

            return sendDataIdItem;
        }

        /// <summary>
        /// データ書き込み送信を行います。
        /// </summary>
        /// <param name="cmdItemList">CommandItemArrayList</param>
        /// <param name="cmdKey">コマンドキー</param>
        /// <param name="crrh">コマンドリクエスト応答ハンドラー</param>
        /// <param name="srrh">保存要求応答ハンドラ</param>
        /// <returns>送信データID情報</returns>
        public SendDataIdItem WriteMulti(ArrayList cmdItemList, string cmdKey, CommandRequestResponseHandler crrh, SaveRequestResponseHandler srrh)
        {
            // エラー情報を初期化
            ClearLastError();

            // This overload passes readDataResponseHandler, which on a normal response calls srrh
            // with the raw bytes instead of parsing them into command data.
            dataCmdKey = cmdKey;    // コマンドキー
            int queueLevel = (int)QueueLevel.WriteMulti;

            // 応答ハンドラー、送信ハンドラーを取得
            SendDataIdItem sendDataIdItem = SetCommandMulti(queueLevel, cmdItemList, crrh, srrh, readDataResponseHandler);

            if (sendDataIdItem != null)
            {
                SetEscapeResposeHandler(queueLevel, sendDataIdItem.Id, crrh);
            }

            return sendDataIdItem;
        }

        /// <summary>
        /// データ書き込み送信を行います。
        /// </summary>
        /// <param name="cmdKeys">コマンドキー配列</param>
        /// <param name="crrh">コマンドリクエスト応答ハンドラー</param>
        /// <returns>送信データID情報</returns>
        public SendDataIdItem WriteMulti(string[] cmdKeys, CommandRequestResponseHandler crrh)
        {
            // エラー情報を初期化
            ClearLastError();

            // With keys and no save handler, good responses are parsed into each command's data by
            // writeCommandResponseHandler.
            int queueLevel = (int)QueueLevel.WriteMulti;

            // 応答ハンドラー、送信ハンドラーを取得
            SendDataIdItem sendDataIdItem = SetCommandMulti(queueLevel, cmdKeys, crrh, null, writeCommandResponseHandler);

            if (sendDataIdItem != null)
            {
                SetEscapeResposeHandler(queueLevel, sendDataIdItem.Id, crrh);
            }

            return sendDataIdItem;
        }

        /// <summary>
        /// データ書き込み送信を行います。
        /// </summary>
        /// <param name="cmdKeys">コマンドキー配列</param>
        /// <param name="crrh">コマンドリクエスト応答ハンドラー</param>
        /// <param name="srrh">コマンドリクエスト応答ハンドラー(データを受けた時に呼ばれる)</param>
        /// <returns>送信データID情報</returns>
        public SendDataIdItem WriteMulti(string[] cmdKeys, CommandRequestResponseHandler crrh, SaveRequestResponseHandler srrh)
        {
            // エラー情報を初期化
            ClearLastError();

            // With a save handler, readCommandResponseHandler parses the response into the command
            // data and then calls srrh.
            int queueLevel = (int)QueueLevel.WriteMulti;

            // 応答ハンドラー、送信ハンドラーを取得
            SendDataIdItem sendDataIdItem = SetCommandMulti(queueLevel, cmdKeys, crrh, srrh, readCommandResponseHandler);

            if (sendDataIdItem != null)
            {
                SetEscapeResposeHandler(queueLevel, sendDataIdItem.Id, crrh);
            }

            return sendDataIdItem;
        }

        /// <summary>
        /// NV領域ポーリング送信を行います。
        /// </summary>
        /// <param name="cmdKeys">コマンドキー配列</param>
        /// <param name="crrh">コマンドリクエスト応答ハンドラー</param>
        /// <returns>送信データID情報</returns>
        public SendDataIdItem NvPollingMulti(string[] cmdKeys, CommandRequestResponseHandler crrh)
        {
            // エラー情報を初期化
            ClearLastError();

            // Same path as LoginKeep, at the NVPollingMulti level.
            int queueLevel = (int)QueueLevel.NVPollingMulti;

            // 応答ハンドラー、送信ハンドラーを取得
            SendDataIdItem sendDataIdItem = SetCommandMulti(queueLevel, cmdKeys, crrh, null, writeCommandResponseHandler);

            if (sendDataIdItem != null)
            {
                SetEscapeResposeHandler(queueLevel, sendDataIdItem.Id, crrh);
            }

            return sendDataIdItem;
        }

        /// <summary>
        ///  NV領域送信を行います。
        /// </summary>
        /// <param name="cmdKeys">コマンドキー配列</param>
        /// <param name="crrh">コマンドリクエスト応答ハンドラー</param>
        /// <returns>送信データID情報</returns>
        public SendDataIdItem NVWriteMulti(string[] cmdKeys, CommandRequestResponseHandler crrh)
        {
            // エラー情報を初期化
            ClearLastError();

            // Same path as LoginKeep, at the NVWriteMulti level.
            int queueLevel = (int)QueueLevel.NVWriteMulti;

            // 応答ハンドラー、送信ハンドラーを取得
            SendDataIdItem sendDataIdItem = SetCommandMulti(queueLevel, cmdKeys, crrh, null, writeCommandResponseHandler);

            if (sendDataIdItem != null)
            {
                SetEscapeResposeHandler(queueLevel, sendDataIdItem.Id, crrh);
            }

            return sendDataIdItem;
        }

        /// <summary>
        /// コマンドを送信します。
        /// ※送信が完了するまで関数から、抜けてきません
        /// </summary>
        /// <param name="cmdKey">コマンドキー</param>
        /// <returns>0：正常応答。0以外：エラー</returns>
        public int WriteSP(string cmdKey)
        {
            // エラー情報を初期化
            ClearLastError();
            // WriteSP and Write(string) both send a single-item list and differ only in queue
            // level, WriteWaitSP against WriteWait.
            ArrayList cmdItemArray = new ArrayList();   // コマンドアイテム
            int queueLevel = (int)QueueLevel.WriteWaitSP;

            CommandItem ci = GetCommandItem(cmdKey);
            if (ci == null)
            {
                // An unknown key returns the encoded code set by GetCommandItem, 0x14101422, and
                // nothing is queued.
                return lastError;
            }
            cmdItemArray.Add(ci);

            // EventReset runs before the set is queued because, once SetCommandMulti has queued
            // it, the answer can reach writeWaitThread.OnWriteWaitResponse at any time.
            writeWaitThread.EventReset();
            // 応答ハンドラー、送信ハンドラーを取得
            SendDataIdItem sendDataIdItem = SetCommandMulti(queueLevel,
                cmdItemArray,
                writeCommandRequestResponseHandler,
                null,
                writeCommandResponseHandler);

            // WriteWait is given the item count and its return value becomes the result;
            // afterwards DeleteSendData removes the set and its handlers and clears lastError
            // first.
            int ret = writeWaitThread.WriteWait(cmdItemArray.Count);

            if (sendDataIdItem != null)
            {
                DeleteSendData(sendDataIdItem);
            }

            return ret;
        }

        /// <summary>
        /// コマンドを送信します。
        /// ※送信が完了するまで関数から、抜けてきません
        /// </summary>
        /// <param name="cmdKey">コマンドキー</param>
        /// <returns>0：正常応答。0以外：エラー</returns>
        public int Write(string cmdKey)
        {
            // エラー情報を初期化
            ClearLastError();
            ArrayList cmdItemArray = new ArrayList();   // コマンドアイテム
            int queueLevel = (int)QueueLevel.WriteWait;

            CommandItem ci = GetCommandItem(cmdKey);
            if (ci == null)
            {
                return lastError;
            }
            cmdItemArray.Add(ci);

            writeWaitThread.EventReset();
            // 応答ハンドラー、送信ハンドラーを取得
            SendDataIdItem sendDataIdItem = SetCommandMulti(queueLevel,
                cmdItemArray,
                writeCommandRequestResponseHandler,
                null,
                writeCommandResponseHandler);
            
            int ret = writeWaitThread.WriteWait(cmdItemArray.Count);

            if (sendDataIdItem != null)
            {
                DeleteSendData(sendDataIdItem);
            }

            return ret;
        }

        /// <summary>
        /// コマンドを送信します。
        /// ※送信が完了するまで関数から、抜けてきません
        /// </summary>
        /// <param name="cmdItemList">CommandItemArrayList</param>
        /// <returns>0：正常応答。0以外：エラー</returns>
        public int Write(ArrayList cmdItemList)
        {
            // エラー情報を初期化
            ClearLastError();
            // The caller's list is queued as it is, and no fallback handler is recorded.
            int queueLevel = (int)QueueLevel.WriteWait;

            writeWaitThread.EventReset();
            // 応答ハンドラー、送信ハンドラーを取得
            SendDataIdItem sendDataIdItem = SetCommandMulti(queueLevel,
                cmdItemList,
                writeCommandRequestResponseHandler,
                null,
                writeCommandResponseHandler);

            // WriteWait is told the list length, e.g. 3 for a list of three items.
            int ret = writeWaitThread.WriteWait(cmdItemList.Count);

            if(sendDataIdItem != null)
            {
                DeleteSendData(sendDataIdItem);
            }

            return ret;
        }

        /// <summary>
        /// 送信コマンドを登録します
        /// </summary>
        /// <param name="queueLevel">キューレベル</param>
        /// <param name="crrh">コマンドリクエスト応答ハンドラー</param>
        /// <param name="srrh">コマンドリクエスト応答ハンドラー(データを受けた時に呼ばれる)</param>
        /// <param name="commandResponseHandler">コマンドリクエスト応答ハンドラー</param>
        /// <returns>送信データID情報</returns>
        private SendDataIdItem SetCommandMulti(
            int queueLevel,
            string[] cmdKeys,
            CommandRequestResponseHandler crrh,
            SaveRequestResponseHandler srrh,
            CommandResponseHandler commandResponseHandler)
        {
            // 送信コマンドリストを作成
            ArrayList cmdItemList = MakeCommandItemList(cmdKeys);
            // A null list means a key was missing; GetCommandItem has already set lastError and
            // nothing is queued. An empty key array gives an empty list, which is passed on.
            if (cmdItemList == null)
            {
                return null;
            }

            // 送信コマンドを取得
            return SetCommandMulti(queueLevel, cmdItemList, crrh, srrh, commandResponseHandler);
        }

        /// <summary>
        /// 送信コマンドを登録します
        /// </summary>
        /// <param name="queueLevel">キューレベル</param>
        /// <param name="cmdItemList">送信コマンドリスト</param>
        /// <param name="crrh">コマンドリクエスト応答ハンドラー</param>
        /// <param name="srrh">保存要求応答ハンドラ</param>
        /// <param name="commandResponseHandler">コマンドリクエスト応答ハンドラー</param>
        /// <returns>送信データID情報</returns>
        private SendDataIdItem SetCommandMulti(
            int queueLevel,
            ArrayList cmdItemList,
            CommandRequestResponseHandler crrh,
            SaveRequestResponseHandler srrh,
            CommandResponseHandler commandResponseHandler)
        {
            // The queue sends at once: the handler is added under the lock the response takes, so a
            // quick response finds it.
            lock (ResponseArray)
            {
            // コマンド追加
            int queueId = cmdQueueManager.SetCommandList(queueLevel, cmdItemList, commandResponseHandler);
            // A negative id is the queue manager's refusal, stored as 0x14101423 in lastError.
            if (queueId < 0)
            {
                SetLastError(0x1423);
                return null;
            }

            // 応答ハンドラー追加
            if (AddResponseHandler(queueLevel, queueId, crrh, srrh) == false)
            {
                // A false result, for example for an id already present in the level's table,
                // leaves the encoded 0x1410 code in lastError.
                return null;
            }

            // 送信ハンドラーを返して終了
            return new SendDataIdItem(queueLevel, queueId);
            }
        }

        /// <summary>
        /// 送信コマンドリストを作成します
        /// </summary>
        /// <param name="cmdKeys">コマンドキー配列</param>
        /// <returns>送信コマンドリスト。失敗の場合はnull</returns>
        private ArrayList MakeCommandItemList(string[] cmdKeys)
        {
            // 送信コマンドリストを作成
            ArrayList cmdItemList = new ArrayList();

            // 送信コマンドリストを作成
            foreach (string cmdKey in cmdKeys)
            {
                // 送信コマンドを取得
                CommandItem cmdItem = GetCommandItem(cmdKey);
                // Stops at the first unknown key and discards the items built so far, so a set is
                // either complete or not queued at all.
                if (cmdItem == null)
                {
                    return null;
                }

                // 生成したコマンドを追加
                cmdItemList.Add(cmdItem);
            }

            return cmdItemList;
        }

        /// <summary>
        /// 送信コマンドを取得します
        /// </summary>
        /// <param name="cmdKey">コマンドキー</param>
        /// <returns>送信コマンド。エラーの場合はnull</returns>
        private CommandItem GetCommandItem(string cmdKey)
        {
            // コマンドデータを取得
            CommandData cd = (CommandData)GetCommandData(cmdKey);
            // GetCommandData returns null for an unregistered key, recorded as 0x1422; stored data
            // must be a CommandData or the cast throws. The bytes come from the protocol's
            // GetWriteCommand for the current axis, the expected size from the formatter's
            // GetResponseSize, and the CommandItem pairs both with the key.
            if (cd == null)
            {
                SetLastError(0x1422);
                return null;
            }

            // 送信コマンド情報を取得
            ICommandProtocolFormatter cpf = cd.Protocol;

            // 送信データ領域を確保
            byte[] sendCmd = new byte[cpf.GetCommandSize()];

            // 送受信コマンドを取得
            sendCmd = cd.Protocol.GetWriteCommand(axis, cd);

            // 受信データ領域を確保
            int responseSize = cpf.GetResponseSize();

            // 送信情報
            return new CommandItem(cmdKey, sendCmd, responseSize);
        }

        /// <summary>
        /// 応答ハンドラー
        /// </summary>
        /// <param name="queueLevel">キューレベル</param>
        /// <param name="queueId">キューID</param>
        /// <param name="crrh">コマンドリクエスト応答ハンドラー</param>
        /// <param name="srrh">コマンドリクエスト応答ハンドラー(データを受けた時に呼ばれる)</param>
        /// <returns>成功した場合はtrue、失敗した場合はfalse</returns>
        private bool AddResponseHandler(int queueLevel, int queueId, CommandRequestResponseHandler crrh, SaveRequestResponseHandler srrh)
        {
            try
            {
                // Hashtable.Add throws on an id already present and the ArrayList indexer throws
                // on a level out of range; either is caught and reported as false with 0x1410.
                // SetCommandMulti calls this under the lock on ResponseArray.
                Hashtable ht = (Hashtable)ResponseArray[queueLevel];
                ResponseHandlerItem rhi = new ResponseHandlerItem(crrh, srrh);
                ht.Add(queueId, rhi);
                return true;
            }
            catch
            {
                SetLastError(0x1410);
                return false;
            }
        }

        /// <summary>
        /// 応答ハンドラーを削除します
        /// </summary>
        /// <param name="queueLevel">キューレベル</param>
        /// <param name="queueId">キューID</param>
        /// <returns>成功した場合はtrue、失敗した場合はfalse</returns>
        private bool RemoveResponseHandler(int queueLevel, int queueId)
        {
            try
            {
                // Hashtable.Remove ignores an absent id, so only a level out of range fails here,
                // recorded as 0x1411.
                Hashtable ht = (Hashtable)ResponseArray[queueLevel];
                ht.Remove(queueId);
                return true;
            }
            catch
            {
                SetLastError(0x1411);
                return false;
            }
        }

        public void SetEscapeResposeHandler(int queueLevel, int queueId, CommandRequestResponseHandler crrh)
        {
            // Only the first handler recorded for an id is kept; a second call with the same level
            // and id is ignored rather than throwing.
            Hashtable ht = (Hashtable)escapeHanlerHash[queueLevel];
            if (!ht.Contains(queueId))
            {
                ht.Add(queueId, crrh);
            }
        }

        /// <summary>
        /// 軸データを取得
        /// </summary>
        /// <returns>軸データ</returns>
        public int GetAxis()
        {
            return axis;
        }

        /// <summary>
        /// 軸データをセット
        /// </summary>
        /// <param name="axis"></param>
        public void SetAxis(int axis)
        {
            // The new axis is used by all later command builds and response checks, including
            // checks for sets queued before the change.
            this.axis = axis;
        }

        /// <summary>
        /// コマンドデータを取得
        /// </summary>
        /// <param name="cmdKey">コマンドデータに対するキー</param>
        /// <returns>コマンドデータ</returns>
        public ICommandData GetCommandData(string cmdKey)
        {
            // The Hashtable indexer returns null for an unknown key; the cast throws if the stored
            // object is not an ICommandData.
            return (ICommandData)cmdDataTable[cmdKey];
        }

        /// <summary>
        /// ポートエラーの確認
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        /// <returns></returns>
        public bool CheckPortError(int errorCode)
        {
            return portMan.CheckPortError(errorCode);
        }

        /// <summary>
        /// 送信コマンドを隣員に削除します
        /// </summary>
        public void ClearSendData()
        {
            ClearLastError();
            // 送信コマンドリストを削除
            cmdQueueManager.ClearCommandList();

            // Only levels below WriteWait are cleared, so handlers of a pending Write or WriteSP
            // stay in place; escapeHanlerHash is untouched, which lets
            // OnSynchronizedResponseHandler still reach callers of the asynchronous send methods.
            for (int i = 0; i < (int)QueueLevel.WriteWait; ++i)
            {
                // 応答ハンドラを全削除
                Hashtable ht = (Hashtable)ResponseArray[i];
                ht.Clear();

            }
        }

        /// <summary>
        /// 送信コマンドを削除します。
        /// </summary>
        /// <param name="sendDataIdItem">送信データID情報</param>
        public void DeleteSendData(SendDataIdItem sendDataIdItem)
        {
            // エラー情報を初期化
            ClearLastError();

            // 送信コマンドを削除
            int queueId = sendDataIdItem.Id;
            int queueLevel = sendDataIdItem.Level;
            
            // A failed delete sets 0x14101424, but the handlers are still removed, so no later
            // result reaches the caller through either table.
            if(!cmdQueueManager.DeleteCommandList(queueLevel, queueId))
            {
                SetLastError(0x1424);
            }

            // 応答ハンドラの削除
            RemoveResponseHandler(queueLevel, queueId);
            Hashtable hash = escapeHanlerHash[queueLevel] as Hashtable;
            hash.Remove(queueId);
        }

        /// <summary>
        /// ポーリング送信を中止します
        /// </summary>
        /// <param name="cancelResponseHandler">キャンセル応答ハンドラー</param>
        public void Cancel(CancelResponseHandler cancelResponseHandler)
        {
            // エラー情報を初期化
            ClearLastError();

            // キャンセル中
            isCancel = true;

            // キャンセル応答ハンドラーを退避
            this.cancelResponseHandler = cancelResponseHandler;

            // デリゲートハンドラーを作成してCancelを呼び出す
            CancelResponseHandler crh = new CancelResponseHandler(OnCancelResponse);
            // isCancel is raised before the queue manager is asked to cancel, so every response
            // analysed in the meantime counts as Normal; OnCancelResponse lowers it and passes the
            // result to the handler saved here.
            cmdQueueManager.Cancel(crh);
        }

        /// <summary>
        /// ポーリング送信を中止したときのデリゲートハンドラー
        /// </summary>
        /// <param name="cancelResult">キャンセル結果</param>
        public void OnCancelResponse(CancelHandlerResult cancelResult)
        {
            // キャンセル中
            isCancel = false;

            // キャンセル応答ハンドラーを呼び出す
            cancelResponseHandler(cancelResult);
        }

        /// <summary>
        /// 読み取りコマンド応答ハンドラー
        /// </summary>
        /// <param name="result">応答結果</param>
        /// <param name="commandKey">コマンドキー</param>
        /// <param name="response">受信データ</param>
        /// <param name="retryCount">同一コマンドのリトライ回数</param>
        /// <param name="queueLevel">キューレベル</param>
        /// <param name="queueId">キューID</param>
        /// <returns>ハンドラー結果</returns>
        public HandlerResult OnReadCommandResponse(ref int result, string commandKey, byte[] response, int retryCount, int queueLevel, int queueId)
        {
            // On Normal the response is parsed into the command data, then srrh gets the raw
            // bytes. During a cancel ResponseAnalysis also returns Normal; parsing then still
            // needs result to be NormalEnd, while srrh is called with whatever result arrived.
            CommandData cmdDataSend = (CommandData)GetCommandData(commandKey);

            HandlerResult hResult = ResponseAnalysis(ref result, cmdDataSend, response, retryCount);
            if (hResult == HandlerResult.Normal)
            {
                SaveResoponseData(result, commandKey, response);
                SaveDataRequestResponseHandler(result, commandKey, response, queueLevel, queueId);
            }

            return hResult;
        }

        /// <summary>
        /// 書き込みコマンド応答ハンドラー
        /// </summary>
        /// <param name="result">応答結果</param>
        /// <param name="commandKey">コマンドキー</param>
        /// <param name="response">受信データ</param>
        /// <param name="retryCount">同一コマンドのリトライ回数</param>
        /// <param name="queueLevel">キューレベル</param>
        /// <param name="queueId">キューID</param>
        /// <returns>ハンドラー結果</returns>
        public HandlerResult OnWriteCommandResponse(ref int result, string commandKey, byte[] response, int retryCount, int queueLevel, int queueId)
        {
            // Parses only on Normal; Retry, Abort and Error go back to the caller, with result
            // replaced by the protocol's code on Error.
            CommandData cmdDataSend = (CommandData)GetCommandData(commandKey);

            HandlerResult hResult = ResponseAnalysis(ref result, cmdDataSend, response, retryCount);
            if (hResult == HandlerResult.Normal)
            {
                SaveResoponseData(result, commandKey, response);
            }

            return hResult;
        }

        /// <summary>
        /// データ読みコマンド応答ハンドラー
        /// </summary>
        /// <param name="result">応答結果</param>
        /// <param name="commandKey">コマンドキー</param>
        /// <param name="response">受信データ</param>
        /// <param name="retryCount">同一コマンドのリトライ回数</param>
        /// <param name="queueLevel">キューレベル</param>
        /// <param name="queueId">キューID</param>
        /// <returns>ハンドラー結果</returns>
        public HandlerResult OnReadDataResponse(ref int result, string commandKey, byte[] response, int retryCount, int queueLevel, int queueId)
        {
            if (dataMan == null && doc != null)
            {
                // The data manager is fetched once from the document; an application-level
                // manager has none and answers through the command data under dataCmdKey.
                dataMan = (IDataManager)doc.GetProperty("DataManager");
            }

            CommandData cmdDataSend;

            int lng;
            // A numeric key with a data manager means the command data is rebuilt from that data
            // entry, e.g. key "12" reads entry 12; any other key uses the command data under
            // dataCmdKey. The rebuilt CommandData is only used for the response check.
            if (dataMan != null && int.TryParse(commandKey, out lng))
            {
                Data data = dataMan.GetData(lng);
                cmdDataSend = new CommandData(data.Protocol, data.CmdHeader, data.Cmd, data.Opt, data.ResHeader);

            }
            else
            {
                cmdDataSend = (CommandData)GetCommandData(dataCmdKey);
            }

            HandlerResult hResult = ResponseAnalysis(ref result, cmdDataSend, response, retryCount);
            if (hResult == HandlerResult.Normal)
            {
                // Nothing is parsed into command data here; srrh receives the raw response.
                SaveDataRequestResponseHandler(result, commandKey, response, queueLevel, queueId);
            }

            return hResult;
        }

        /// <summary>
        /// データ書きコマンド応答ハンドラー
        /// </summary>
        /// <param name="result">応答結果</param>
        /// <param name="commandKey">コマンドキー</param>
        /// <param name="response">受信データ</param>
        /// <param name="retryCount">同一コマンドのリトライ回数</param>
        /// <param name="queueLevel">キューレベル</param>
        /// <param name="queueId">キューID</param>
        /// <returns>ハンドラー結果</returns>
        public HandlerResult OnWriteDataResponse(ref int result, string commandKey, byte[] response, int retryCount, int queueLevel, int queueId)
        {
            if (dataMan == null && doc != null)
            {
                dataMan = (IDataManager)doc.GetProperty("DataManager");
            }

            CommandData cmdDataSend;

            if (dataMan != null)
            {
                // Here the key is converted whenever a data manager exists, so it must then be
                // numeric or Convert.ToInt32 throws FormatException.
                Data data = dataMan.GetData(Convert.ToInt32(commandKey));
                cmdDataSend = new CommandData(data.Protocol, data.CmdHeader, data.Cmd, data.Opt, data.ResHeader);

            }
            else
            {
                cmdDataSend = (CommandData)GetCommandData(dataCmdKey);
            }

            // The analysis result is returned as it is; no data is stored and no save handler is
            // called.
            return ResponseAnalysis(ref result, cmdDataSend, response, retryCount);
        }

        /// <summary>
        /// 電文解析処理
        /// </summary>
        /// <param name="result">応答結果</param>
        /// <param name="commandData">コマンドデータ</param>
        /// <param name="response">受信データ</param>
        /// <param name="retryCount">同一コマンドのリトライ回数</param>
        /// <returns>ハンドラー結果</returns>
        private HandlerResult ResponseAnalysis(ref int result, CommandData commandData, byte[] response, int retryCount)
        {
            // キャンセル要求が入ったら以降の要求処理は中止
            if (isCancel == true)
            {
                // While a cancel is pending every response counts as Normal, so nothing is retried
                // or aborted and result is left unchanged.
                return HandlerResult.Normal;
            }

            if ( result != (int)ErrorCode.NormalEnd)
            {
                // ポートエラーならここで終了
                if (portMan.CheckPortError(result, false) == true)
                {
                    // A transport failure the port manager classes as a port error aborts at once,
                    // without retry.
                    return HandlerResult.Abort;
                }

                // リトライ回数以内なら再送
                if (retryCount < retryCountMax)
                {
                    // A retry is allowed while retryCount is below retryCountMax: with
                    // RetryCountMax 3, counts 0, 1 and 2 retry and 3 aborts; with the starting
                    // value 0 nothing is retried. The port buffers are cleared before the resend.
                    portMan.ClearBufferAll();
                    return HandlerResult.Retry;
                }

                // リトライ回数を超過
                return HandlerResult.Abort;
            }

            // 応答解析
            int resultCode = commandData.Protocol.ErrorResponse(axis, commandData, response);
            // A reply that arrived is checked by the protocol's ErrorResponse for the current
            // axis; a protocol error is retried under the same limit.
            if (resultCode != (int)ErrorCode.NormalEnd)
            {
                // リトライ回数以内なら再送
                if (retryCount < retryCountMax)
                {
                    portMan.ClearBufferAll();
                    return HandlerResult.Retry;
                }

                // Only on this path is result replaced, so the caller sees the protocol's error
                // code together with HandlerResult.Error.
                result = resultCode;

                // リトライ回数を超過

                return HandlerResult.Error;
            }

            // 正常処理
            return HandlerResult.Normal;
        }

        /// <summary>
        /// 受信応答セット
        /// </summary>
        /// <param name="result">結果</param>
        /// <param name="cmdKey">コマンドキー</param>
        /// <param name="response">受信データ配列</param>
        private void SaveResoponseData(int result, string cmdKey, byte[] response)
        {
            // 正常応答の場合、プロトコルの取得値を格納

            if (result == (int)ErrorCode.NormalEnd && response != null)
            {
                // Parsing is skipped for a failed result or a null response; a normal one writes
                // the parsed values into the registered CommandData for cmdKey.
                CommandData cd = (CommandData)GetCommandData(cmdKey);
                cd.Protocol.ProcessResponse(cd, response);
            }
        }

        /// <summary>
        /// 応答ハンドラー
        /// </summary>
        /// <param name="result">結果</param>
        /// <param name="commandKey">コマンドキー</param>
        /// <param name="response">受信データ配列</param>
        /// <param name="queueLevel">キューレベル</param>
        /// <param name="queueId">キューID</param>
        private void SaveDataRequestResponseHandler(int result, string commandKey, byte[] response, int queueLevel, int queueId)
        {
            Hashtable ht = (Hashtable)ResponseArray[queueLevel];
            ResponseHandlerItem rhi;
            // The lookup takes the same lock SetCommandMulti holds while registering, so a
            // response arriving right after queuing sees the new entry. With no entry, e.g. after
            // DeleteSendData or ClearSendData, the data is dropped.
            lock (ResponseArray)
                rhi = (ResponseHandlerItem)ht[queueId];

            if (rhi == null)
            {
                return;
            }

            rhi.Srrh(result, commandKey, response);
        }

        /// <summary>
        /// 同期型応答処理
        /// </summary>
        /// <param name="result">結果</param>
        /// <param name="queueLevel">キューレベル</param>
        /// <param name="queueId">キューID</param>
        public void OnSynchronizedResponseHandler(int result, int queueLevel, int queueId)
        {
            // The final result goes to crrh from ResponseArray when the entry exists; otherwise
            // the fallback table is used, so callers of the asynchronous send methods are still
            // answered after ClearSendData. Blocking Write calls have no fallback entry.
            Hashtable ht = (Hashtable)ResponseArray[queueLevel];
            ResponseHandlerItem rhi;
            lock (ResponseArray)
                rhi = (ResponseHandlerItem)ht[queueId];

            if (rhi != null)
            {
                rhi.Crrh(result);
            }
            else
            {
                Hashtable escapeHt = (Hashtable)escapeHanlerHash[queueLevel];
                CommandRequestResponseHandler crrh = (CommandRequestResponseHandler)escapeHt[queueId];
                if (crrh != null)
                {
                    crrh(result);
                }
            }
        }

        #region プロパティ

        private int lastError;
        
        private CancelResponseHandler cancelResponseHandler;
        /// <summary>
        /// Raised by Cancel, lowered by OnCancelResponse, read by ResponseAnalysis.
        /// </summary>
        private bool isCancel;

        /// <summary>
        /// 最後に記録したエラーコードを取得します。
        /// </summary>
        public int LastError
        {
            get
            {
                return lastError;
            }
        }

        /// <summary>
        /// 再送回数のプロパティ
        /// </summary>
        public int RetryCountMax
        {
            get
            {
                return retryCountMax;
            }
            set
            {
                // Starts at 0; ResponseAnalysis retries only while the retry count is below it.
                retryCountMax = value;
            }
        }

        /// <summary>
        /// 直近のログインIDを取得または設定するプロパティ
        /// </summary>
        public virtual string LatestLoginCommandKey
        {
            get { return latestLoginCommandKey; }
            set { latestLoginCommandKey = value; }
        }

        /// <summary>
        /// メモリを開放するメソッド
        /// </summary>
        public virtual void MemoryRelease()
        {
            // Delegates the release to a new MemoryRelease instance, passing this object.
            MemoryRelease mr = new MemoryRelease();
            mr.MemRelease(this);
        }

        #endregion プロパティ

        // コマンド送信関連-----------------------------
        /// <summary>
        /// WITE完了応答ハンドラー
        /// </summary>
        private CommandResponseHandler writeCommandResponseHandler;

        /// <summary>
        /// データ書きコマンド応答ハンドラー
        /// </summary>
        private CommandResponseHandler writeDataResponseHandler;

        /// <summary>
        /// 読み取りコマンド応答ハンドラー
        /// </summary>
        private CommandResponseHandler readCommandResponseHandler;

        /// <summary>
        /// データ読みコマンド応答ハンドラー
        /// </summary>
        private CommandResponseHandler readDataResponseHandler;
        // コマンド送信関連-----------------------------

        /// <summary>
        /// WriteWait送信応答ハンドラ
        /// </summary>
        private CommandRequestResponseHandler writeCommandRequestResponseHandler;
    }
}
