/*
 * Runs command sets from several priority queues through a single send/receive worker, one
 * exchange at a time. Queues are indexed by level and the highest non-empty index is served first.
 * SetCommandList enqueues a set and, when no exchange is running, calls NextRequestCore.
 * ReceiveResponseHandlerResult applies an exchange's outcome to its queue, and NextRequest picks
 * the next item. Level 0 is sent only from the polling timer, which NextRequestCore arms with the
 * chosen queue's polling time when it sends nothing. transmissionBusy marks a running exchange and
 * is tested under reqestMutex by SetCommandList and the timer callback.
 */
using System;
using System.Threading;
using System.Collections;
using MEXE02CommonLib;

namespace VTCommonLib
{
    public class CommandQueueManager1Impl 
        : ICommandQueueManager,
          ISynchronizedResponseSetter,
          IReleaseObject,
          ILastError,
          IMemoryRelease
    {
        protected int lastError;
        protected IPortManager portMan;
        /// <summary>
        /// Holds the queues in the order AddQueue received them. A queue's index is its level, and
        /// the highest index with items is served first.
        /// </summary>
        protected ArrayList cmdSetList = new ArrayList();
        protected SendRcvCommandItemThread sendRcvCommandItemThread;
        protected System.Threading.Mutex reqestMutex = new System.Threading.Mutex(false);
        protected ManualResetEvent nextReqest = new ManualResetEvent(true);
        protected bool isCancel;
        protected CancelResponseHandler cancelHandler;
        protected Timer cancelTimer;
        protected int cancelTimeout;
        protected bool transmissionBusy;
        protected Timer pollingTimer;
        /// <summary>
        /// Percentages that ConvertPollingTimer applies to polling times, filled in by the
        /// constructor. A value of 0 at index 0 makes ConvertPollingTimer use minPollingTimer
        /// instead.
        /// </summary>
        protected int[] pollingCoefficientTable = new int[4];
        protected bool pollingTimerBusy;
        protected int minPollingTimer = 32;
        /// <summary>
        /// True only while PollingTimerTimeup is inside NextRequestCore, which is the only time a
        /// level 0 item may be sent.
        /// </summary>
        protected bool timeUpFlg;

        public CommandQueueManager1Impl(IPortManager portMan, int receiveToSendWeit, int cancelTimeout)
        {
            this.portMan = portMan;
            this.cancelTimeout = cancelTimeout;

            sendRcvCommandItemThread = new SendRcvCommandItemThread(this, portMan, receiveToSendWeit);
            // Both timers start disarmed and are later armed for a single firing through Change.
            cancelTimer = new Timer(this.CancelTimeup, null, Timeout.Infinite, Timeout.Infinite);
            pollingTimer = new Timer(this.PollingTimerTimeup, null, Timeout.Infinite, Timeout.Infinite);

            pollingCoefficientTable[0] = 0;
            pollingCoefficientTable[1] = 50;
            pollingCoefficientTable[2] = 100;
            pollingCoefficientTable[3] = 125;
        }

        public void ReleaseObject()
        {
            // The first call closes the mutex and releases the worker. Later calls find the worker
            // null and only clear the mutex reference.
            if (sendRcvCommandItemThread != null)
            {
                reqestMutex.Close();
                sendRcvCommandItemThread.ReleaseObject();
                sendRcvCommandItemThread = null;
            }
            else
            {
                reqestMutex = null;
            }
        }

        //*****************************************************************
        // Property
        //*****************************************************************
        internal bool AddQueue(ICommandQueueType queue)
        {
            cmdSetList.Add(queue);

            return true;
        }

        public virtual int MinPollingTimer
        {
            get
            {
                return minPollingTimer;
            }
            set
            {
                // Zero or negative values are ignored and the previous value is kept.
                if (value > 0)
                {
                    minPollingTimer = value;
                }
            }
        }

        public int LastError
        {
            get { return lastError; }
        }

        public void SetSynchronizedResponse(SynchronizedResponseHandler srh)
        {
            sendRcvCommandItemThread.SetSynchronizedResponse(srh);
        }

        /// <summary>
        /// Returns -1 for a level outside the queues, and otherwise whatever the queue's EnQueue
        /// returns.
        /// </summary>
        public int SetCommandList(int level, ArrayList cmdItemList, CommandResponseHandler commandResponseHandler)
        {
            if (level < 0 || level >= cmdSetList.Count)
            {
                return -1;
            }

            CommandSet cmdSet = new CommandSet(cmdItemList, commandResponseHandler);
            ICommandQueueType queue = (ICommandQueueType)cmdSetList[level];
            // The set is enqueued before the mutex is taken, so a running exchange can reach it
            // through NextRequest even if this call finds the manager busy.
            int ret = queue.EnQueue(cmdSet);

            reqestMutex.WaitOne();

            if (!transmissionBusy)
            {
                // A pending poll is stopped because the request below looks at all queues anyway.
                // TryCount is reset on the queue just added to.
                StopPollingTimer();

                transmissionBusy = true;
                queue.TryCount = 0;
                NextRequestCore();
            }

            reqestMutex.ReleaseMutex();

            return ret;
        }

        /// <summary>
        /// 指定したQueの中のデータを削除する。
        /// </summary>
        public virtual bool DeleteCommandList(int level)
        {
            if (level < 0 || level >= cmdSetList.Count)
            {
                return false;
            }

            ((ICommandQueueType)cmdSetList[level]).ClearQueue();

            return true;
        }

        /// <summary>
        /// 指定したQueの中のデータを削除する。
        /// </summary>
        public virtual bool DeleteCommandList(int level, int id)
        {
            if (level < 0 || level >= cmdSetList.Count)
            {
                return false;
            }

            return ((ICommandQueueType)cmdSetList[level]).DeQueue(id);
        }

        /// <summary>
        /// 全てのキューの中のデータを削除する。
        /// </summary>
        public virtual void ClearCommandList()
        {
            StopPollingTimer();

            for (int i = 0; i < cmdSetList.Count; i++)
            {
                ((ICommandQueueType)cmdSetList[i]).ClearQueue();
            }
        }

        public virtual void Cancel(CancelResponseHandler cancelHandler)
        {
            // Queues from level 1 up are cleared and level 0 is kept. The cancel ends as Succeed
            // at the next NextRequestCore call, or as Timeout after cancelTimeout milliseconds,
            // whichever comes first.
            isCancel = true;
            this.cancelHandler = cancelHandler;

            for (int i = 1; i < cmdSetList.Count; i++)
            {
                this.DeleteCommandList(i);
            }

            this.StartCancelTimer();
        }

        public virtual int QueueLevelMax
        {
            get { return cmdSetList.Count; }
        }

        protected virtual void StartCancelTimer()
        {
            cancelTimer.Change(cancelTimeout, Timeout.Infinite);
        }

        protected virtual void CancelTimeup(Object obj)
        {
            CancelHandlerResult result = CancelHandlerResult.Timeout;
            CancelResponseHandler(result);
        }

        protected virtual void CancelResponseHandler(CancelHandlerResult result)
        {
            // Either result ends the cancel: isCancel is cleared, the cancel timer is stopped and
            // the handler is called once.
            if (isCancel)
            {
                isCancel = false;
                cancelTimer.Change(Timeout.Infinite, Timeout.Infinite);
                cancelHandler(result);
                return;
            }
        }

        public virtual bool ReceiveResponseHandlerResult(int queueLevel, HandlerResult hResult)
        {
            bool ret = true;

            ICommandQueueType queue = (ICommandQueueType)cmdSetList[queueLevel];

            switch (hResult)
            {
                case HandlerResult.OK:
                    // OK moves to the next item of the current set, and that call's result becomes
                    // the return value.
                    ret = queue.NextCommandItem();
                    break;
                case HandlerResult.ReceiveError:
                    // ReceiveError drops the current set by its id.
                    queue.DeQueue(queue.CurrentQueueId);
                    break;
                case HandlerResult.DeleteAll:
                    foreach (ICommandQueueType tmpQueue in cmdSetList)
                    {
                        tmpQueue.ClearQueue();
                    }
                    break;
                case HandlerResult.Retry:
                    // Retry only counts the attempt; the same item stays current.
                    queue.TryCount++;
                    break;
                default:
                    // Any other result returns false and leaves the queues unchanged.
                    ret = false;
                    break;
            }

            return ret;
        }

      public virtual void NextRequest()
      {
          NextRequestCore();
      }


      protected virtual void NextRequestCore()
      {
          int queueLevel;

            // A pending cancel is completed here instead of sending, which is how Cancel ends as
            // Succeed.
            if (isCancel)
            {
                CancelResponseHandler(CancelHandlerResult.Succeed);
                transmissionBusy = false;
                return;
            }

          ICommandQueueType queue = GetTopPriorityCommandQueue(out queueLevel);
            if (queue == null)
            {
                transmissionBusy = false;
                return;
            }

          CommandItem cmd = queue.GetCommandItem();

            // Example: if only level 0 has items and this call comes from SetCommandList, nothing
            // is sent and the polling timer is armed. When it fires, PollingTimerTimeup sets
            // timeUpFlg and the item goes out. A queue with no current item arms the timer the
            // same way.
            if (cmd == null ||
                (queueLevel == 0 && !timeUpFlg ))
            {
                if (queue.PollingTime != 0)
                {
                    StartPollingTimer(queue.PollingTime, queueLevel);
                }
                transmissionBusy = false;
                return;
            }

          sendRcvCommandItemThread.InitializeItem();
          sendRcvCommandItemThread.TryCount = queue.TryCount;
          sendRcvCommandItemThread.SendCommandItem = cmd;
          sendRcvCommandItemThread.CommandAnalysisHandler = queue.CommandAnalysisHandler;
          sendRcvCommandItemThread.ReceiveTimeout = queue.ReceiveTimeout;
          sendRcvCommandItemThread.QueueLevel = queueLevel;
          sendRcvCommandItemThread.QueueId = queue.CurrentQueueId;

          SendReceiveThreadStart();
      }

      protected virtual ICommandQueueType GetTopPriorityCommandQueue(out int queueLevel)
      {
            ICommandQueueType queue = null;
            // Scans from the highest index down. If every queue is empty it returns null with
            // queueLevel -1. E.g. with three queues where level 2 is empty and level 1 has items,
            // level 1 is returned.
            queueLevel = cmdSetList.Count - 1;
            while (queueLevel >= 0)
            {
                queue = (ICommandQueueType)cmdSetList[queueLevel];
                if (queue.GetCount(cmdSetList) != 0)
                {
                    break;
                }
                queue = null;
                queueLevel--;
            }

            return queue;
        }

        protected virtual void SendReceiveThreadStart()
      {
          sendRcvCommandItemThread.SendReceiveStart();
      }

      protected virtual void StartPollingTimer(int timer, int queueLevel)
        {
            pollingTimerBusy = true;
            int timeout = ConvertPollingTimer(timer, queueLevel);
            pollingTimer.Change(timeout, Timeout.Infinite);
        }

      protected virtual int ConvertPollingTimer(int timer, int queueLevel)
        {
            // The registry value picks an entry of pollingCoefficientTable. If it is absent or
            // fails to parse, index 2 (100%) is used, and level 0 always uses index 2.
            RegistryManager reg = RegistryManager.GetRegistryManager();
            int pollingCoefficientTableIdx = 2;
            try
            {
                string pollingCoefficient = reg.GetRegistryValue("ComOption", "MonitorPollingInterval");
                if (pollingCoefficient != null)
                {
                    pollingCoefficientTableIdx = int.Parse(pollingCoefficient);
                }
            }
            catch
            {
            }
            if (queueLevel == 0)
            {
                pollingCoefficientTableIdx = 2;
            }
            int pollingCoefficientValue = pollingCoefficientTable[pollingCoefficientTableIdx];
            // E.g. a 200 ms polling time gives 100 ms at index 1 and 250 ms at index 3. At index
            // 0, minPollingTimer (default 32) is used whatever the polling time.
            if (pollingCoefficientValue != 0)
            {
                return (timer * pollingCoefficientValue) / 100;
            }
            else
            {
                return minPollingTimer;
            }
        }

        protected virtual void StopPollingTimer()
        {
            // Clearing the flag makes a callback that is already on its way return without
            // sending.
            pollingTimerBusy = false;
            pollingTimer.Change(Timeout.Infinite, Timeout.Infinite);
        }

      protected virtual void PollingTimerTimeup(Object obj)
        {
            try
            {
                // Ignores a firing that StopPollingTimer has already cancelled.
                if (pollingTimerBusy == false)
                {
                    return;
                }
                pollingTimerBusy = false;

                reqestMutex.WaitOne();

                // If an exchange is already running, this firing is dropped. The timer is armed
                // again when NextRequestCore later finds nothing to send.
                if (!transmissionBusy)
                {
                    transmissionBusy = true;
                    timeUpFlg = true;
                    NextRequestCore();
                    timeUpFlg = false;
                }

                reqestMutex.ReleaseMutex();
            }
            catch
            {
                return;
            }
        }

        private int GetLastError(int errorCode)
        {
            return errorCode + 0x14000000 + 0x60000;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }

        //******************************************************************
        // IMemoryRelease
        //******************************************************************
        public virtual void MemoryRelease()
        {
            MemoryRelease memRel = new MemoryRelease();
            memRel.MemRelease(this);
        }
    }
}
