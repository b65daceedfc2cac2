/*
 * Keeps a first-in, first-out queue of command sets and hands out their command items one at a
 * time, as WriteMultiType does, but its GetCount can hold the queue back while other queues have
 * work. EnQueue issues unused ids under queueMutex. GetCommandItem loads the head set lazily and
 * returns the current item, and NextCommandItem advances through the set and then to the next set
 * through NextQueue. GetCount sums the counts of the queues at list indexes 1 to queueLevel - 1.
 * While that sum is nonzero, it reports zero instead of its own count on every takeCount-th call.
 */
using System;
using System.Collections;
using System.Threading;
using MEXE02CommonLib;


// ****************  同時送信数が少ない時に  *******************
//               要求のあるキューを順番に取り出して送信する

namespace VTCommonLib
{
    #region WriteMultiType2
    //Write命令を特殊な形で現すEnque用の型

    /// <summary>
    /// シミュレータ用CommandQueueType2クラスです
    /// </summary>
    /// <remarks>
    /// 軸ごとのCommandQueueを持つため、
    /// CommandQueueType2クラスと併用して使用して下さい
    /// （使用例は各シミュレータを参照の事）
    /// </remarks>
    internal class WriteMultiType2 : ICommandQueueType, ILastError
    {
        #region メンバ変数
        /// <summary>
        /// Starts at zero and is read through LastError.
        /// </summary>
        protected int lastError = VTGlobals.ZERO;

        // -------------------------------

        /// <summary>Queueの要素移動に関する定数</summary>
        private const int commandItemNumberMinValue = VTGlobals.ZERO;
        /// <summary>Queueの要素移動に関する定数</summary>
        private const int currentQueueIdDefault = VTGlobals.ZERO;
        /// <summary>Queueの要素移動に関する定数</summary>
        private const int queueIdMinValue = VTGlobals.QUEUEID_MIN;

        // -------------------------------

        /// <summary>キューIDリストハッシュテーブル</summary>
        private Hashtable queueIdList = new Hashtable();
        /// <summary>QueueItemId</summary>
        private int queueId = queueIdMinValue;
        /// <summary>QueueItem</summary>
        private Queue commandList = new Queue();
        /// <summary>現在処理中のQueueItem</summary>
        private CommandSet nowQueueItem;
        /// <summary>queueItemのカウンタ</summary>
        private int currentQueueId = currentQueueIdDefault;
        /// <summary>QueueItem内のCommandItem位置を記憶</summary>
        private int nowCommandItemNumber = commandItemNumberMinValue;
        /// <summary>Queueの使用排他制御用Mutex</summary>
        private Mutex queueMutex = new Mutex(false);
        // -------------------------------

        /// <summary>ポーリング時間</summary>
        private readonly int pollingTime;
        /// <summary>受信時間</summary>
        private readonly int receivetimeout;
        /// <summary>前回取り出してから何回取り出さないか</summary>
        private readonly int takeCount;
        /// <summary>ハンドラーリストに対応するインデックス値</summary>
        private readonly int queueLevel;
        /// <summary>取り出した回数、数がtakeCountになる毎に0にする</summary>
        private int count;
        // -------------------------------

        /// <summary>解析ハンドラ</summary>
        private CommandResponseHandler commandAnalysisHandler;
        /// <summary>トライ回数</summary>
        private int tryCount;

        #endregion //メンバ変数

        #region コンストラクタ
        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="pollingTime">ポーリング時間</param>
        /// <param name="receivetimeout">受信時間</param>
        /// <param name="takeCount">前回取り出してから何回取り出さないか</param>
        /// <param name="queueLevel">ハンドラーリストに対応するインデックス値</param>
        public WriteMultiType2(int pollingTime, int receivetimeout, int takeCount, int queueLevel)
        {
            this.pollingTime = pollingTime;
            this.receivetimeout = receivetimeout;
            this.takeCount = takeCount;
            this.queueLevel = queueLevel;
            // count starts at takeCount, so the first zero report comes on the takeCount-th call
            // made while other queues are busy.
            count = takeCount;
        }
        #endregion //コンストラクタ

        #region プロパティ

        /// <summary>エラーコードプロパティの取得・設定を行います</summary>
        /// <value>エラーコード。</value>
        public int LastError
        {
            get { return this.lastError; }
        }
        #endregion //プロパティ

        #region メソッド

        #region キューIDリスト・Queue操作

        /// <summary>
        /// EnQueueを行います
        /// </summary>
        /// <param name="cmdSet">CommandSet</param>
        /// <returns>追加されたキューID</returns>
        public int EnQueue(CommandSet cmdSet)
        {
            // The whole id search and insert happen under the mutex, so concurrent callers get
            // distinct ids.
            queueMutex.WaitOne();

            bool roopFlg = false;
            do
            {
                // The candidate wraps to zero once it reaches int.MaxValue; for example, with
                // queueId at int.MaxValue - 1 the next id tried is zero.
                queueId++;
                if (queueId >= int.MaxValue)
                {
                    queueId = VTGlobals.ZERO;
                }
                // Ids still present in queueIdList are skipped, so a wrapped id does not clash
                // with a queued set.
                roopFlg = queueIdList.ContainsKey(queueId);
            } while (roopFlg == true);

            CommandQueueItem queueItem = new CommandQueueItem(queueId, cmdSet);

            commandList.Enqueue(queueItem);
            // Only the presence of the key matters; the stored value is null.
            queueIdList.Add(queueId, null);
            queueMutex.ReleaseMutex();
            return queueId;
        }

        /// <summary>
        /// DeQueueを行います
        /// </summary>
        /// <param name="id">削除するキューのアイテムID</param>
        /// <returns>処理の成否</returns>
        public bool DeQueue(int id)
        {
            // This check runs before the mutex is taken. An unregistered id gives false and
            // nothing is dequeued.
            if (queueIdList.ContainsKey(id) == false)
            {
                return false;
            }
            queueMutex.WaitOne();

            // The given id is unregistered, but the head item is what leaves the queue. The two
            // match only when the id is the head's, as in NextQueue with currentQueueId.
            queueIdList.Remove(id);
            bool flg = DeQueue();

            queueMutex.ReleaseMutex();
            return flg;
        }

        /// <summary>
        /// DeQueueを行います
        /// </summary>
        /// <returns>処理の成否</returns>
        private bool DeQueue()
        {
            bool flg;

            // An empty queue gives false, so Dequeue is not called on it.
            if (commandList.Count != VTGlobals.ZERO)
            {
                try
                {
                    commandList.Dequeue();
                    // nowQueueItem is cleared so the next GetCommandItem peeks the new head.
                    nowQueueItem = null;

                    flg = true;

                }
                catch
                {
                    //Exceptionの処理を行う
                    flg = false;
                }
            }
            else
            {
                //Exceptionの処理を行う
                flg = false;
            }

            return flg;
        }

        /// <summary>
        /// Queueをクリアします
        /// </summary>
        public void ClearQueue()
        {
            // Restores every position field and the id counter to their starting values. takeCount
            // and count are left as they are.
            queueMutex.WaitOne();

            queueIdList.Clear();
            queueId = queueIdMinValue;
            commandList.Clear();
            nowQueueItem = null;
            currentQueueId = currentQueueIdDefault;
            nowCommandItemNumber = commandItemNumberMinValue;
            commandAnalysisHandler = null;
            tryCount = VTGlobals.ZERO;

            queueMutex.ReleaseMutex();
        }

        /// <summary>
        /// CommandItemを含んでいるQueueの最終要素を削除し
        /// 残りのQueueを先頭から走査し一つ目のQueueの
        /// CommandItemを返します
        /// </summary>
        /// <remarks>
        /// Queueの操作は、必ずMutex内で行う事。
        /// でないと、CommandSendThreadEntryやClearQueue内で
        /// 例外発生
        /// </remarks>
        /// <returns>処理の成否</returns>
        private bool NextQueue()
        {
            // Mutex lets the owning thread enter again, so the call to DeQueue(int) below, which
            // also locks, goes ahead.
            queueMutex.WaitOne();
            try
            {
                // Drops the set that just finished. If its id is not registered, false is returned
                // before anything is peeked.
                if (this.DeQueue(this.currentQueueId) == false)
                {
                    return false;
                }

                // If nothing is left after the removal, false is returned, with nowQueueItem
                // already null.
                CommandQueueItem queueItem = this.PeekQueue();
                if (queueItem == null)
                {
                    return false;
                }

                // The new head becomes current from item zero, and its analysis handler becomes
                // the reported one.
                currentQueueId = queueItem.QueueId;
                nowQueueItem = queueItem.CmdSet;
                commandAnalysisHandler = nowQueueItem.CommandAnalysisHandler;
                nowCommandItemNumber = commandItemNumberMinValue;

                return true;
            }
            finally
            {
                // Released in finally, so every return path and any exception free the mutex.
                queueMutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// 現在のQueueItemを返します
        /// </summary>
        /// <remarks>
        /// Queueの操作は、必ずMutex内で行う事。
        /// でないと、CommandSendThreadEntryやClearQueue内で
        /// 例外発生
        /// </remarks>
        /// <returns>CommandQueueItem</returns>
        private CommandQueueItem PeekQueue()
        {
            CommandQueueItem queueItem;
            // Reads the head without removing it. Checking the count first avoids the exception
            // Peek throws on an empty queue.
            if (commandList.Count != VTGlobals.ZERO)
            {
                try
                {

                    queueItem = (CommandQueueItem)commandList.Peek();
                }
                catch
                {
                    //EnQueue中に、ClearQueueが呼ばれた時は起きる
                    //中身が最悪処理の順番が変わるのみなので変わりはしない
                    queueItem = null;
                    // Clearing the handler stops CommandAnalysisHandler from reporting a set that
                    // can no longer be read.
                    commandAnalysisHandler = null;
                }
            }
            else
            {
                //EnQueue中に、ClearQueueが呼ばれた時は起きる
                //中身が最悪処理の順番が変わるのみなので変わりはしない
                queueItem = null;
                // An empty queue also leaves CommandAnalysisHandler null.
                commandAnalysisHandler = null;
            }

            return queueItem;
        }


        /// <summary>
        /// 現在のCommandItemを取得
        /// </summary>
        /// <returns>取得したCommandItem</returns>
        public CommandItem GetCommandItem()
        {
            try
            {
                // The head set is loaded only when none is current, that is, after construction,
                // ClearQueue or a dequeue. Otherwise the stored set and index are reused.
                if (nowQueueItem == null)
                {
                    CommandQueueItem queueItem = this.PeekQueue();
                    if (queueItem == null)
                    {
                        return null;
                    }

                    currentQueueId = queueItem.QueueId;
                    nowQueueItem = queueItem.CmdSet;
                    // A queued item with a null set produces null. Since it is not removed, later
                    // calls meet it again.
                    if (nowQueueItem == null)
                    {
                        //QueueIdが飛んでいた時はここに入る
                        //null返しておく
                        nowCommandItemNumber = commandItemNumberMinValue;
                        return null;
                    }

                    commandAnalysisHandler = nowQueueItem.CommandAnalysisHandler;
                    nowCommandItemNumber = commandItemNumberMinValue;
                }

                // The index is not advanced here, so repeated calls return the same item until
                // NextCommandItem runs.
                return (CommandItem)this.nowQueueItem.CmdItemList[this.nowCommandItemNumber];
            }
            catch
            {
                // Exceptions, such as indexing a set with no items, end in null instead of
                // reaching the caller.
                return null;
            }
        }

        /// <summary>
        /// 現在処理中のCommandItemから、次のCommandItemを渡します
        /// 次が無ければ、nowCommandItemに、次のQueueの先頭要素を渡します
        /// </summary>
        /// <returns>処理の成否</returns>
        public bool NextCommandItem()
        {
            // Every advance starts the next item with a try count of zero.
            tryCount = VTGlobals.ZERO;

            // When no set is current, NextQueue is still called and tries to dequeue
            // currentQueueId. An unregistered id makes it return false, and GetCommandItem later
            // loads the head.
            if (nowQueueItem == null)
            {
                // 現在処理中のQueueItemが無い時は
                // DeQueueもしないでそのまま次のQueueをPeekする
                return NextQueue();
            }
            else
            {
                ++nowCommandItemNumber;
                // With two items, index 1 is the last, and incrementing to 2 moves on to the next
                // set.
                if (nowCommandItemNumber >= this.nowQueueItem.CmdItemList.Count)
                {
                    if (this.NextQueue() == false)
                    {
                        // On false, either the queue is empty and nowQueueItem is null, or the
                        // dequeue was refused and the index stays past the end, which makes
                        // GetCommandItem return null.
                        return false;
                    }
                }
            }

            return true;
        }
        #endregion // キューIDリスト・Queue操作

        #region 続行

        /// <summary>解析ハンドラを取得します</summary>
        /// <value>解析ハンドラ</value>
        public CommandResponseHandler CommandAnalysisHandler
        {
            // Null when no set is current or the queue has been cleared.
            get { return commandAnalysisHandler; }
        }

        /// <summary>ポーリング時間を取得します</summary>
        /// <value>ポーリング時間</value>
        public int PollingTime
        {
            get { return pollingTime; }
        }

        /// <summary>受信時間を取得します</summary>
        /// <value>受信時間</value>
        public int ReceiveTimeout
        {
            get { return receivetimeout; }
        }

        /// <summary>処理中のキューIDを取得します</summary>
        /// <value>処理中のキューID</value>
        public int CurrentQueueId
        {
            // Zero before any set is loaded and after ClearQueue.
            get { return currentQueueId; }
        }

        /// <summary>Commandの数を取得します。</summary>
        /// <value>Commandの数。</value>
        public int Count
        {
            // Counts whole command sets, the one in progress included, rather than command items.
            get { return commandList.Count; }
        }


        /// <summary>試行回数を取得・設定します</summary>
        /// <value>試行回数</value>
        public int TryCount
        {
            // NextCommandItem and ClearQueue set it back to zero, and only the setter raises it.
            get { return tryCount; }
            set { tryCount = value; }
        }
        #endregion 続行

        #region プライベート関数

        /// <summary>指定したエラーコードにオフセット値を加算して返す。</summary>
        /// <param name="errorCode">オフセットを加えるエラーコード。</param>
        /// <returns>オフセットを加えたエラーコード。</returns>
        private int GetLastError(int errorCode)
        {
            // Adds the shared offset and the write-multi-2 module constant to a local error code.
            return (errorCode + VTGlobals.VTCOMMON_ERROR_OFFSET + VTGlobals.VTCOMMON_QUEUEING_WRITEMULTI2);
        }

        /// <summary>指定したエラーコードにオフセット値を加算してプロパティにセットする。</summary>
        /// <param name="errorCode">オフセットを加えるエラーコード。</param>
        /// <returns>なし。</returns>
        private void SetLastError(int errorCode)
        {
            this.lastError = GetLastError(errorCode);
        }
        #endregion プライベート関数

        #region TimerのWriteMultiをサポート
        /// <summary>
        /// 軸分のコマンドキューLISTを取得
        /// </summary>
        /// <param name="cmdSetList">キューItemリスト</param>
        /// <returns>取得したキューアイテムCount</returns>
        public int GetCount(ArrayList cmdSetList)
        {

            // Total of the sets pending in the other queues scanned below.
            int baseQ = VTGlobals.ZERO;

            // Walks list indexes queueLevel - 1 down to 1, so index 0 and this queue's own level
            // are not counted. Each element must be an ICommandQueueType or the cast throws. With
            // queueLevel 1 or less the loop does not run, and the own count is always reported.
            for (int currentQ = queueLevel - VTGlobals.ONE; currentQ > VTGlobals.ZERO; currentQ--)
            {
                baseQ += ((ICommandQueueType)cmdSetList[currentQ]).Count;
            }

            // count only moves while another counted queue has work. When they are all empty it is
            // left as it is.
            if (baseQ != VTGlobals.ZERO)
            {
                int i = --count;
                // With takeCount 3, busy calls return Count, Count, 0, and then the cycle repeats.
                // With takeCount 1, every busy call returns 0.
                if (i == VTGlobals.ZERO)
                {
                    count = takeCount;
                    return VTGlobals.ZERO;
                }
            }

            // Reached when the other queues are empty or the turn to report zero has not come, and
            // returns the number of queued sets.
            return this.Count;
        }
        #endregion

        #endregion メソッド
    }
    #endregion //WriteMultiType2
}
