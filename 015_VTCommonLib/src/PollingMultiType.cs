/*
 * Keeps command sets registered for polling and hands out their command items one at a time,
 * visiting the sets in round-robin order. EnQueue stores a set under a fresh integer id and adds
 * the id to the rotation; DeQueue and ClearQueue take sets out again. A sender alternates
 * GetCommandItem, which returns the item at the current position, with NextCommandItem, which
 * moves to the next item or, past the last one, to the next set and raises a flag so the following
 * GetCommandItem returns null once. PollingMultiType walks an index over a Mutex-guarded ArrayList
 * of ids; PollingMultiType2 rotates a lock-guarded queue of ids instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MEXE02CommonLib;

namespace VTCommonLib
{
    /// <summary>
    /// ポーリングの方式を表すクラス
    /// </summary>
    class PollingMultiType : ICommandQueueType, ILastError
    {
        #region ILastErrorメンバ

        /// <summary>
        /// エラーコード
        /// </summary>
        protected int lastError;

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

        #endregion

        /// <summary>
        /// コマンドリストハッシュテーブル
        /// </summary>
        Hashtable commandList = new Hashtable();

        /// <summary>
        /// ハッシュテーブルキー番号
        /// </summary>
        int hashKeyNumber = hashKeyNumberMinValue;

        #region 定数宣言
        /// <summary>
        /// リングバッファの最小値
        /// </summary>
        const int ringBufMinValue = 0;

        /// <summary>
        ///ハッシュテーブルキー番号の最小値
        /// </summary>
        const int hashKeyNumberMinValue = -1;

        /// <summary>
        /// コマンドアイテム数の最小値
        /// </summary>
        protected const int commandItemNumberMinValue = 0;
        #endregion

        /// <summary>
        /// リングバッファ
        /// </summary>
        ArrayList ringBuf = new ArrayList();

        /// <summary>
        /// リングバッファ番号
        /// </summary>
        int nowRingBufNumber;

        /// <summary>
        /// 現在送信中のキュー情報
        /// </summary>
        CommandSet nowQueueItem;

        /// <summary>
        /// 現在送信中のコマンドアイテム情報
        /// </summary>
        protected int nowCommandItemNumber;

        /// <summary>
        /// 現在送信中のキューID
        /// </summary>
        protected int currentQueueId = -1;

        /// <summary>
        /// ポーリング時間
        /// </summary>
        protected readonly int pollingTime;

        /// <summary>
        /// 受信タイムアウト時間
        /// </summary>
        protected readonly int receivetimeout;

        /// <summary>
        /// キューイング管理クラスのレベル
        /// </summary>
        private readonly int queueLevel;

        /// <summary>
        /// 送信コンプリートチェック
        /// 送信コマンドアイテムを全て送信し終わった次のタイミングで、nullをセットするためのフラグ
        /// </summary>
        bool sendComplete;

        /// <summary>
        /// 応答
        /// </summary>
        protected CommandResponseHandler commandAnalysisHandler;

        /// <summary>
        /// リトライ回数
        /// </summary>
        protected int tryCount;

        /// <summary>
        /// 排他用ミューテックスオブジェクト
        /// </summary>
        System.Threading.Mutex queueMutex = new System.Threading.Mutex(false);

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="pollingTime">ポーリングタイム</param>
        /// <param name="receivetimeout">受信タイムアウト時間</param>
        /// <param name="queueLevel">キューイング管理クラスのレベル</param>
        public PollingMultiType(int pollingTime, int receivetimeout, int queueLevel)
        {
            // The three values are fixed for the life of the object; pollingTime and
            // receivetimeout are only handed back through PollingTime and ReceiveTimeout.
            this.pollingTime = pollingTime;
            this.receivetimeout = receivetimeout;
            this.queueLevel = queueLevel;
        }

        #region ICommandQueueTypeメンバ
        /// <summary>
        /// コマンドキューイング登録
        /// </summary>
        /// <param name="cmdSet">キューイング登録データ</param>
        /// <returns>キュー番号</returns>
        public virtual int EnQueue(CommandSet cmdSet)
        {
            // queueMutex is held while the id is chosen and added to both commandList and ringBuf,
            // so the two collections gain the same key together; DeQueue, ClearQueue,
            // GetCommandItem and NextCommandItem take the same mutex.
            queueMutex.WaitOne();

            // コマンドセットへ格納する際のKeyを作成する
            bool isContin = false;
            do
            {
                // hashKeyNumber starts at -1, so the first set after construction or ClearQueue
                // gets id 0, the next one 1, and so on; an id still present in commandList is
                // never handed out twice because the loop steps past any key that is already
                // there.
                ++hashKeyNumber;
                if (hashKeyNumber >= int.MaxValue)
                {
                    // On reaching int.MaxValue the counter restarts at 0 rather than -1, so ids
                    // stay in the range 0 to int.MaxValue - 1; the ContainsKey check then steps
                    // past low ids that are still registered, e.g. with 0 and 1 still queued the
                    // next id is 2.
                    hashKeyNumber = 0;
                }

                // keyが未使用確認を行う
                isContin = commandList.ContainsKey(hashKeyNumber);
            } while(isContin == true);

            // コマンドセットへデータ格納
            commandList.Add(hashKeyNumber, cmdSet);

            // リングバッファへ格納
            ringBuf.Add(hashKeyNumber);

            queueMutex.ReleaseMutex();

            return hashKeyNumber;
        }

        /// <summary>
        /// コマンドキューイング取り出し
        /// ポーリング処理ではエラーコマンドレベルを除いてリストから削除しない
        /// </summary>
        /// <param name="id">キューID</param>
        /// <returns>成功した場合はtrue、失敗した場合はfalse</returns>
        public virtual bool DeQueue(int id)
        {
            // An unknown id returns false and leaves the rotation index, the current set and the
            // item index untouched.
            if (commandList.ContainsKey(id) == false)
            {
                return false;
            }
            queueMutex.WaitOne();

            commandList.Remove(id);

            // The search compares ids through ToString because ringBuf holds boxed ints; it stops
            // at the first match, which is the only one since EnQueue never adds an id twice.
            for (int i = 0; i < ringBuf.Count; ++i)
            {
                if (ringBuf[i].ToString() == id.ToString())
                {
                    ringBuf.RemoveAt(i);

                    // 削除した要素が現在のリングバッファの要素より小さければデクリメントする
                    // ※そのままだと1個削除したときに次の要素が1ずれて、送信できない為
                    if (nowRingBufNumber >= i)
                    {
                        // Worked case: ringBuf [5,6,7] with the index at 2 on id 7; removing id 6
                        // (i = 1) gives [5,7] with index 1, still on 7. Removing the current id 6
                        // at index 1 instead leaves the index on 5, so the increment in NextQueue
                        // lands on 7, the set that followed it. At index 0 the value stays 0 and
                        // never goes negative.
                        if (nowRingBufNumber != ringBufMinValue)
                        {
                            --nowRingBufNumber;
                        }
                        else
                        {
                            nowRingBufNumber = ringBufMinValue;
                        }
                    }
                    break;
                }
            }

            // The current set is dropped after every successful removal, whether or not it was the
            // removed one, so the next GetCommandItem or NextCommandItem reloads a set from
            // ringBuf at the adjusted index through PeekQueue or NextQueue.
            nowQueueItem = null;

            queueMutex.ReleaseMutex();
            return true;
        }

        /// <summary>
        /// リストに登録済のコマンドを全て削除する
        /// </summary>
        public virtual void ClearQueue()
        {
            // Ids, rotation index, current set, item index, handler and retry count all go back to
            // their starting values, so the next EnQueue again hands out id 0.
            queueMutex.WaitOne();

            // 登録コマンドを全削除
            commandList.Clear();

            // ハッシュ番号を初期値戻す
            hashKeyNumber = hashKeyNumberMinValue;

            // ポーリングに使用しているリングバッファのクリア
            ringBuf.Clear();

            // 現在のキュー番号の初期化
            nowRingBufNumber = ringBufMinValue;

            // 現在のキューの初期化
            nowQueueItem = null;

            // 現在送信中のコマンドアイテム情報のキーを初期化
            nowCommandItemNumber = commandItemNumberMinValue;

            // 応答ハンドラを初期化
            commandAnalysisHandler = null;
            
            // リトライ回数の初期化
            tryCount = 0;

            queueMutex.ReleaseMutex();
        }

        /// <summary>
        /// 次に送信するキュー情報に切り替える。
        /// </summary>
        /// <returns>成功した場合はtrue、失敗した場合はfalse</returns>
        protected virtual bool NextQueue()
        {
            // リングバッファの要素を先頭に戻す
            nowRingBufNumber++;
            // NextQueue does not take queueMutex itself; its two callers in NextCommandItem
            // already hold it. The index advances first and wraps to 0 past the end, e.g. with
            // three ids index 2 goes to 0; with an empty ringBuf it becomes 0 and PeekQueue
            // returns null.
            if (nowRingBufNumber >= ringBuf.Count)
            {
                nowRingBufNumber = ringBufMinValue;
            }

            // 現在のキュー情報を切り替える
            nowQueueItem = PeekQueue();
            // A null set means commandList is empty; PeekQueue has already cleared the item index
            // and handler, so false tells the sender nothing is left to poll.
            if (nowQueueItem == null)
            {
                return false;
            }

            // 応答ハンドラを更新
            commandAnalysisHandler = nowQueueItem.CommandAnalysisHandler;

            return true;
        }

        /// <summary>
        /// リングバッファ要素番号のコマンドリストを取得
        /// </summary>
        /// <returns>コマンドリスト。取得できない場合はnullを返す。</returns>
        protected virtual CommandSet PeekQueue()
        {
            // 送信コマンドが存在しない場合は、nullを返す
            if (commandList.Count == 0)
            {
                // With nothing registered the sending state is cleared, so a later EnQueue
                // followed by GetCommandItem starts from item 0 without a handler left from an
                // earlier set.
                nowQueueItem = null;
                nowCommandItemNumber = commandItemNumberMinValue;
                commandAnalysisHandler = null;
                return null;
            }

            // 現在のキューIDを更新
            int queueId = Convert.ToInt32(ringBuf[nowRingBufNumber]);
            // currentQueueId becomes the id at the current rotation index and is what
            // CurrentQueueId reports; Convert.ToInt32 unboxes the int stored in ringBuf. The index
            // must be within ringBuf, which NextQueue keeps by wrapping and DeQueue by shifting it
            // down.
            currentQueueId = queueId;

            // The Hashtable indexer gives null for an absent key, so the result is only a set when
            // commandList and ringBuf hold the same ids, which EnQueue, DeQueue and ClearQueue
            // keep by changing both together.
            CommandSet data = (CommandSet)commandList[queueId];

            // 先頭のコマンドアイテムをセットして、先頭のコマンドリストを返す
            nowCommandItemNumber = commandItemNumberMinValue;
            // Every peek restarts at item 0, so a newly loaded set always begins with its first
            // command.
            return data;
        }

        /// <summary>
        /// 現在のコマンドを取得
        /// </summary>
        /// <returns>コマンドアイテム（送受信データ等）を取得します</returns>
        public virtual CommandItem GetCommandItem()
        {
            // 送信完了の場合、現在のキューを解除する
            if (sendComplete == true)
            {
                // The flag raised in NextCommandItem is consumed here: the first GetCommandItem
                // after a set's last item returns null once, even though the next set is already
                // loaded, and the call after that returns the first item of that next set.
                sendComplete = false;
                return null;
            }

            queueMutex.WaitOne();
            // The item index must be below CmdItemList.Count; NextCommandItem and PeekQueue keep
            // it there by resetting it to 0 whenever a set is loaded or finished. The finally
            // block releases the mutex on every return path, including the early null return.
            try
            {
                // 現在のキューが存在しない場合、先頭のコマンドキューをセットする
                if (nowQueueItem == null)
                {
                    // With no current set, after construction, ClearQueue or DeQueue, the set at
                    // the current rotation index is loaded without moving the index, and its
                    // response handler becomes the one CommandAnalysisHandler exposes.
                    nowQueueItem = PeekQueue();
                    if (nowQueueItem == null)
                    {
                        return null;
                    }

                    // 応答ハンドラを更新
                    commandAnalysisHandler = nowQueueItem.CommandAnalysisHandler;
                }

                // 現在のコマンドを返す
                return (CommandItem)nowQueueItem.CmdItemList[nowCommandItemNumber];
            }
            finally
            {
                queueMutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// 次のコマンドを取得
        /// </summary>
        /// <returns>
        /// 次のコマンドが存在する場合はtrue、存在しない場合はfalse
        /// ※trueの場合でも、データを取得して見たらnullのパターンがある。
        /// その場合は次送信する場合を待つ
        /// </returns>
        public virtual bool NextCommandItem()
        {
            // リトライ回数の初期化
            tryCount = 0;

            // The retry count is reset before moving on, so each command item starts with no
            // retries; apart from this and ClearQueue it only changes through the TryCount setter.
            queueMutex.WaitOne();
            try
            {
                // 現在のコマンドが存在しない場合、先頭のコマンドキューを取得する
                if (nowQueueItem == null)
                {
                    // With no current set the call only advances the rotation and loads that set
                    // from item 0; it does not finish a set, so sendComplete stays false.
                    nowCommandItemNumber = commandItemNumberMinValue;
                    return NextQueue();
                }

                // 現在送信中のコマンドアイテムキーをインクリメントし次のキーにセットする
                nowCommandItemNumber++;

                // 最後のコマンドの場合、一旦は「送信完了状態」にし、次の処理で落とすようにする
                // ※「次の送信」が呼ばれるまで送信完了要求が進まないので、登録コマンドが
                // 空の場合や、登録コマンド数が１つのときに送信完了応答が行かないのを
                // 回避するため。
                if (nowCommandItemNumber >= nowQueueItem.CmdItemList.Count)
                {

                    // 送信完了を外部に公開する
                    nowCommandItemNumber = commandItemNumberMinValue;
                    // Worked case: a set with 2 items is at item 1; the increment makes 2, which
                    // reaches Count, so the item index goes back to 0, sendComplete is raised and
                    // NextQueue moves to the next id in ringBuf. A one-item set finishes on the
                    // first call. NextQueue's false, returned here, means commandList is empty.
                    sendComplete = true;
                    return NextQueue();
                }

                // 現在のコマンドを返す
                return true;
            }
            finally
            {
                queueMutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// 応答ハンドラ
        /// </summary>
        public CommandResponseHandler CommandAnalysisHandler
        {
            get
            {
                // Follows the current set: NextQueue and GetCommandItem replace it when a set is
                // loaded, and PeekQueue and ClearQueue set it to null when nothing is registered.
                return commandAnalysisHandler;
            }
        }

        /// <summary>
        /// ポーリング時間
        /// </summary>
        public int PollingTime
        {
            get
            {
                return pollingTime;
            }
        }

        /// <summary>
        /// 受信タイムアウト時間
        /// </summary>
        public int ReceiveTimeout
        {
            get
            {
                return receivetimeout;
            }
        }

        /// <summary>
        /// 現在送信中のキューID
        /// </summary>
        public int CurrentQueueId
        {
            get
            {
                // Holds -1, an id EnQueue never hands out, until PeekQueue reads the first id.
                return currentQueueId;
            }
        }

        /// <summary>
        /// 登録済コマンド数
        /// </summary>
        public int Count
        {
            get
            {
                // Counts registered command sets, not the command items inside them.
                return commandList.Count;
            }
        }

        /// <summary>
        /// リトライ回数
        /// </summary>
        public int TryCount
        {
            get
            {
                return tryCount;
            }
            set
            {
                // Settable by callers; NextCommandItem and ClearQueue reset it to 0.
                tryCount = value;
            }
        }
        #endregion

        #region 任意メソッド
        /// <summary>
        /// エラーコードを取得します。
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        /// <returns>詳細なエラーコード</returns>
        private int GetLastError(int errorCode)
        {
            // MAKELONG(errorCode, MFACILITY_MEXE02 | MAKEWORD(0, SEVERITY_ERROR))
            return errorCode + (0x1400 << 16) + (0xF << 16);
        }

        /// <summary>
        /// エラーコードを設定します。
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        private void SetLastError(int errorCode)
        {
            // The stored code is errorCode plus 0x140F0000, the sum of the two shifted constants;
            // e.g. 0x23 becomes 0x140F0023.
            lastError = GetLastError(errorCode);
        }
        #endregion

        public int GetCount(ArrayList cmdSetList)
        {
            // The argument is not read; the result is the number of registered sets, the same as
            // Count.
            return Count;
        }
    }

    /// <summary>
    /// Offers the same queue contract as PollingMultiType but keeps sets in a Dictionary and ids in
    /// a ListQueue whose head is always the next set to poll, so rotating means moving the head id
    /// to the tail rather than keeping an index. The lock on lockObject covers table and queue
    /// changes in EnQueue, DeQueue, ClearQueue and PeekQueue; GetCommandItem, NextCommandItem and
    /// NextQueue change the sending fields outside it.
    /// </summary>
    class PollingMultiType2 : ICommandQueueType, ILastError
    {
        #region ILastErrorメンバ

        /// <summary>
        /// エラーコード
        /// </summary>
        protected int lastError;

        #endregion

        #region concurrent関連
        /// <summary>
        /// Guards commandSetTable and sendIdQueue; PeekQueue also updates the current item index,
        /// queue id and handler under it.
        /// </summary>
        private object lockObject = new object();

        /// <summary>
        /// A List used as a FIFO: Enqueue appends, Dequeue and Peek work on index 0, so Dequeue
        /// shifts every remaining element down one place. On an empty list Dequeue and Peek throw
        /// ArgumentOutOfRangeException from the List indexer, so callers must make sure an element
        /// exists first.
        /// </summary>
        protected class ListQueue<T> : List<T>
        {
            public void Enqueue(T item)
            {
                Add(item);
            }

            public T Dequeue()
            {
                var item = this[0];
                RemoveAt(0);
                return item;
            }

            public T Peek()
            {
                return this[0];
            }
        }

        /// <summary>
        /// commandSetTable and sendIdQueue hold the same ids, each id once in the queue, and the
        /// queue order is the polling order.
        /// </summary>
        protected Dictionary<int, CommandSet> commandSetTable = new Dictionary<int, CommandSet>();
        /// <summary>
        /// Starts at -1, so the first EnQueue after construction or ClearQueue hands out id 0.
        /// </summary>
        protected int currentCmdSetId = cmdSetIdMinValue;
        protected ListQueue<int> sendIdQueue = new ListQueue<int>();

        #region 定数宣言

        /// <summary>
        ///ハッシュテーブルキー番号の最小値
        /// </summary>
        protected const int cmdSetIdMinValue = -1;

        /// <summary>
        /// コマンドアイテム数の最小値
        /// </summary>
        protected const int commandItemNumberMinValue = 0;
        #endregion

        /// <summary>
        /// 現在送信中のコマンドアイテム情報
        /// </summary>
        protected int nowCommandItemNumber;

        /// <summary>
        /// 現在送信中のキューID
        /// </summary>
        protected int currentQueueId = -1;

        #endregion

        /// <summary>
        /// 現在送信中のキュー情報
        /// </summary>
        protected CommandSet nowQueueItem;

        /// <summary>
        /// ポーリング時間
        /// </summary>
        protected readonly int pollingTime;

        /// <summary>
        /// 受信タイムアウト時間
        /// </summary>
        protected readonly int receivetimeout;

        /// <summary>
        /// キューイング管理クラスのレベル
        /// </summary>
        private readonly int queueLevel;

        /// <summary>
        /// 送信コンプリートチェック
        /// 送信コマンドアイテムを全て送信し終わった次のタイミングで、nullをセットするためのフラグ
        /// </summary>
        protected bool isSendComplete;

        /// <summary>
        /// 応答
        /// </summary>
        protected CommandResponseHandler commandAnalysisHandler;

        /// <summary>
        /// リトライ回数
        /// </summary>
        protected int tryCount;

        /// <summary>
        /// With the Conditional attribute, calls to this method are left out of builds that do not
        /// define DEBUG. It prints the method name padded to 10 characters, then every queued id in
        /// order, with the head, the set PeekQueue takes next, in brackets.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG")]
        public void ConsoleWriteRingBuffer(string methodname = "")
        {
            Console.Write("{0}-NowRingBufferIndex ", methodname.PadRight(10));
            for (int i = 0; i < sendIdQueue.Count; i++)
            {
                if (i == 0)
                {
                    Console.Write("-【" + sendIdQueue[i].ToString() + "】-");
                }
                else
                {
                    Console.Write("-　" + sendIdQueue[i].ToString() + "　-");
                }
            }
            Console.WriteLine();
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="pollingTime">ポーリングタイム</param>
        /// <param name="receivetimeout">受信タイムアウト時間</param>
        /// <param name="queueLevel">キューイング管理クラスのレベル</param>
        public PollingMultiType2(int pollingTime, int receivetimeout, int queueLevel)
        {
            this.pollingTime = pollingTime;
            this.receivetimeout = receivetimeout;
            this.queueLevel = queueLevel;
        }

        /// <summary>
        /// エラーコードを取得します
        /// </summary>
        public virtual int LastError
        {
            get
            {
                return lastError;
            }
        }

        /// <summary>
        /// キューに追加します
        /// </summary>
        /// <param name="cmdSet"></param>
        /// <returns></returns>
        public virtual int EnQueue(CommandSet cmdSet)
        {
            bool isContin = false;

            // The new id goes to the tail of sendIdQueue, so it is polled after every set already
            // registered.
            lock (lockObject)
            {
                // コマンドセットへ格納する際のKeyを作成する
                do
                {
                    // The counter only grows, so a removed id is not handed out again until the
                    // counter wraps; the ContainsKey test steps past ids still in the table.
                    ++currentCmdSetId;
                    if (currentCmdSetId >= int.MaxValue)
                    {
                        currentCmdSetId = cmdSetIdMinValue;
                    }
                    else
                    {
                        // keyが未使用確認を行う
                        isContin = commandSetTable.ContainsKey(currentCmdSetId);
                    }
                } while (isContin == true);

                // コマンドセットへデータ格納
                commandSetTable.Add(currentCmdSetId, cmdSet);

                // リングバッファへ格納
                sendIdQueue.Enqueue(currentCmdSetId);

                // The id is read before the lock is released, so a concurrent EnQueue cannot
                // change the value returned.
                return currentCmdSetId;
            }
        }

        /// <summary>
        /// キューから取り出します
        /// </summary>
        /// <param name="id">キューID</param>
        /// <returns></returns>
        public virtual bool DeQueue(int id)
        {
            // An unknown id returns false without touching the queue.
            if (commandSetTable.ContainsKey(id) == false)
            {
                return false;
            }

            lock (lockObject)
            {
                // List.Remove drops the id's single occurrence and keeps the order of the others.
                // No index needs adjusting because the head always names the next set;
                // nowQueueItem is left as it is, so a set being sent keeps its reference until
                // NextQueue loads another.
                sendIdQueue.Remove(id);
                commandSetTable.Remove(id);
            }

            return true;
        }

        /// <summary>
        /// リストに登録済のコマンドを全て削除する
        /// </summary>
        public virtual void ClearQueue()
        {
            // All state goes back to its starting values under the lock, so the next EnQueue again
            // returns id 0.
            lock (lockObject)
            {
                // 登録コマンドを全削除
                commandSetTable.Clear();

                // キューIDを全削除
                sendIdQueue.Clear();

                // ハッシュ番号を初期値戻す
                currentCmdSetId = cmdSetIdMinValue;

                // 現在のキューの初期化
                nowQueueItem = null;

                // 現在送信中のコマンドアイテム情報のキーを初期化
                nowCommandItemNumber = commandItemNumberMinValue;

                // 応答ハンドラを初期化
                commandAnalysisHandler = null;

                // リトライ回数の初期化
                tryCount = 0;
            }
        }

        /// <summary>
        /// 現在のコマンドを取得します
        /// </summary>
        /// <returns></returns>
        public virtual CommandItem GetCommandItem()
        {
            // 送信完了の場合、現在のキューを解除する
            if (isSendComplete == true)
            {
                // The first call after a set's last item yields null once and clears the flag; the
                // next set is already loaded by then, and the following call returns its first
                // item.
                isSendComplete = false;
                return null;
            }

            // 現在のキューが存在しない場合、先頭のコマンドキューをセットする
            if (nowQueueItem == null)
            {
                // PeekQueue also rotates the queue, so loading a set moves its id to the tail;
                // e.g. queue [3,4,5] loads set 3 and becomes [4,5,3].
                nowQueueItem = PeekQueue();
                if (nowQueueItem == null)
                {
                    return null;
                }

                // 応答ハンドラを更新
                commandAnalysisHandler = nowQueueItem.CommandAnalysisHandler;
            }

            // 現在のコマンドを返す
            return (CommandItem)nowQueueItem.CmdItemList[nowCommandItemNumber];
        }

        /// <summary>
        /// 次のコマンドを取得します
        /// </summary>
        /// <returns></returns>
        public virtual bool NextCommandItem()
        {
            // リトライ回数の初期化
            tryCount = 0;

            // 現在のコマンドが存在しない場合、先頭のコマンドキューを取得する
            if (nowQueueItem == null)
            {
                // There is no index to advance here: NextQueue simply loads whichever id heads
                // sendIdQueue.
                nowCommandItemNumber = commandItemNumberMinValue;
                return NextQueue();
            }

            // 現在送信中のコマンドアイテムキーをインクリメントし次のキーにセットする
            nowCommandItemNumber++;

            // 最後のコマンドの場合、一旦は「送信完了状態」にし、次の処理で落とすようにする
            // ※「次の送信」が呼ばれるまで送信完了要求が進まないので、登録コマンドが
            // 空の場合や、登録コマンド数が１つのときに送信完了応答が行かないのを
            // 回避するため。
            if (nowCommandItemNumber >= nowQueueItem.CmdItemList.Count)
            {
                // 送信完了を外部に公開する
                nowCommandItemNumber = commandItemNumberMinValue;
                // Finishing a set resets the item index, raises the flag and loads the next set;
                // e.g. with queue [4,5,3] after set 3 is done, set 4 is loaded and the queue
                // becomes [5,3,4].
                isSendComplete = true;
                return NextQueue();
            }

            // 現在のコマンドを返す
            return true;
        }

        /// <summary>
        /// 次に送信するキュー情報に切り替える。
        /// </summary>
        /// <returns>成功した場合はtrue、失敗した場合はfalse</returns>
        protected virtual bool NextQueue()
        {
            // 送信するキュー情報を切り替える
            nowQueueItem = PeekQueue();

            // Null only when the table is empty, in which case PeekQueue has already cleared the
            // item index and handler.
            if (nowQueueItem == null)
            {
                return false;
            }

            // 応答ハンドラを更新
            commandAnalysisHandler = nowQueueItem.CommandAnalysisHandler;

            return true;
        }

        /// <summary>
        /// リングバッファ要素番号のコマンドリストを取得
        /// </summary>
        /// <returns>コマンドリスト。取得できない場合はnullを返す。</returns>
        protected virtual CommandSet PeekQueue()
        {
            // The empty check looks at commandSetTable, not sendIdQueue, so the Dequeue below
            // depends on both holding the same ids.
            lock (lockObject)
            {
                // 送信コマンドが存在しない場合は、nullを返す
                if (commandSetTable.Count == 0)
                {
                    nowQueueItem = null;
                    nowCommandItemNumber = commandItemNumberMinValue;
                    commandAnalysisHandler = null;
                    return null;
                }

                // 現在のキューIDを更新（テーブルのキー取り出し）
                int queueId = sendIdQueue.Dequeue();
                // PeekQueue rotates the queue inside the lock, as EnQueue and DeQueue change the
                // same queue inside it.
                sendIdQueue.Enqueue(queueId);
                // The id just moved to the tail is the set about to be sent, and CurrentQueueId
                // reports it.
                currentQueueId = queueId;

                // The Dictionary indexer throws KeyNotFoundException for an absent id, where the
                // Hashtable in PollingMultiType returns null.
                CommandSet data = commandSetTable[queueId];

                // 先頭のコマンドアイテムをセットして、先頭のコマンドリストを返す
                nowCommandItemNumber = commandItemNumberMinValue;
                return data;
            }
        }

        /// <summary>
        /// 応答ハンドラ
        /// </summary>
        public virtual CommandResponseHandler CommandAnalysisHandler
        {
            get
            {
                return commandAnalysisHandler;
            }
        }

        /// <summary>
        /// ポーリング時間
        /// </summary>
        public virtual int PollingTime
        {
            get
            {
                return pollingTime;
            }
        }

        /// <summary>
        /// 受信タイムアウト時間
        /// </summary>
        public virtual int ReceiveTimeout
        {
            get
            {
                return receivetimeout;
            }
        }

        /// <summary>
        /// 現在送信中のキューID
        /// </summary>
        public virtual int CurrentQueueId
        {
            get
            {
                return currentQueueId;
            }
        }

        /// <summary>
        /// 登録済コマンド数
        /// </summary>
        public virtual int Count
        {
            get
            {
                // The number of registered sets, read without taking the lock.
                return commandSetTable.Count;
            }
        }

        /// <summary>
        /// リトライ回数
        /// </summary>
        public virtual int TryCount
        {
            get
            {
                return tryCount;
            }
            set
            {
                tryCount = value;
            }
        }

        /// <summary>
        /// エラーコードを取得します。
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        /// <returns>詳細なエラーコード</returns>
        private int GetLastError(int errorCode)
        {
            // MAKELONG(errorCode, MFACILITY_MEXE02 | MAKEWORD(0, SEVERITY_ERROR))
            return errorCode + (0x1400 << 16) + (0xF << 16);
        }

        /// <summary>
        /// エラーコードを設定します。
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        private void SetLastError(int errorCode)
        {
            // Same encoding as in PollingMultiType: errorCode plus 0x140F0000.
            lastError = GetLastError(errorCode);
        }


        public int GetCount(ArrayList cmdSetList)
        {
            // Does not read its argument and returns Count.
            return Count;
        }
    }
}
