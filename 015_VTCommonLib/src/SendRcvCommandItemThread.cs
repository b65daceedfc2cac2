/*
 * Runs one command at a time over a port using two background threads that hand off to each other
 * through manual reset events. A caller sets SendCommandItem, the handler, the timeout and the
 * queue fields, then calls SendReceiveStart. The send thread sends, waits for the reply or for a
 * send-only delay, and signals the result thread. The result thread calls the analysis handler,
 * reports to the queue manager and the synchronized handler, requests the next item and then
 * releases the send thread. When receiveToSendWeit is not zero, a timer keeps that many
 * milliseconds between the end of one exchange and the next send.
 */
using System;
using System.Threading;
using MEXE02CommonLib;

namespace VTCommonLib
{
    public class SendRcvCommandItemThread : ISynchronizedResponseSetter, IReleaseObject, ILastError
    {
        protected int lastError;
        protected CommandQueueManager1Impl queMan;
        protected IPortManager portMan;
        protected int receiveToSendWeit;
        protected System.Threading.Timer intervalTimer;
        /// <summary>
        /// Starts signalled, so the first send does not wait for the interval timer.
        /// </summary>
        protected ManualResetEvent sendWait = new ManualResetEvent(true);	// 送受信間隔の調整に使うイベント
        //送受信に必要なデータ（送受信設定のセットで変更される部分
        protected CommandItem sendCommandItem;
        protected byte[] responceBuff;
        protected CommandResponseHandler commandAnalysisHandler;
        protected SynchronizedResponseHandler synchronizedResponseHandler;
        protected int tryCount;
        protected int receiveTimeout;
        protected int communicationResult;
        protected Thread sendReceiveThread;
        protected Thread sendReceiveResultThread;
        protected ManualResetEvent sendReceiveThreadManualEvent;
        protected ManualResetEvent sendReceiveResultThreadManualEvent;
        protected ManualResetEvent sendReceiveResultCompleteThreadManualEvent;
        protected bool threadReleaseFlg;

        /// <summary>
        /// -1 means no queue is assigned; InitializeItem sets both back to it.
        /// </summary>
        protected int queueLevel = -1;
        protected int queueId = -1;

        //送信のみのウエイト用にタイマーとイベントを作る。
        protected System.Threading.Timer sendOnlyWaitTimer;
        protected ManualResetEvent sendOnlyWaitEvent = new ManualResetEvent(false);

        public SendRcvCommandItemThread(CommandQueueManager1Impl queMan, IPortManager portMan, int receiveToSendWeit)
        {
            this.queMan = queMan;
            this.portMan = portMan;
            this.receiveToSendWeit = receiveToSendWeit;

            //イベントタイマー、次の通信までの時間をカウントするイベントタイマー
            this.intervalTimer = new System.Threading.Timer(new TimerCallback(SetIntervalOK), null, Timeout.Infinite, Timeout.Infinite);
            //送信のみのウエイト用にタイマーとイベントを作る。
            this.sendOnlyWaitTimer = new System.Threading.Timer(new TimerCallback(SendOnlyWaitOK), null, Timeout.Infinite, Timeout.Infinite);
            // All three events start unsignalled, so both threads block at their first WaitOne
            // until SendReceiveStart or ReleaseObject wakes them.
            sendReceiveThreadManualEvent = new ManualResetEvent(false);
            sendReceiveResultThreadManualEvent = new ManualResetEvent(false);
            sendReceiveResultCompleteThreadManualEvent = new ManualResetEvent(false);

            sendReceiveThread = new Thread(SendReceiveThread);
            sendReceiveThread.Name = "SendReceiveThread";
            sendReceiveThread.IsBackground = true;
            sendReceiveThread.Start();

            sendReceiveResultThread = new Thread(SendReceiveResultThread);
            sendReceiveResultThread.Name = "SendReceiveResultThread";
            sendReceiveResultThread.IsBackground = true;
            sendReceiveResultThread.Start();
            threadReleaseFlg = false;
        }

        public virtual int LastError
        {
            get { return lastError; }
        }

        /// <summary>
        /// The flag is set before each thread is woken, so its loop exits on waking; each Join
        /// waits at most 100 ms before the reference is dropped and the events are closed.
        /// </summary>
        public virtual void ReleaseObject()
        {
            threadReleaseFlg = true;
            sendReceiveThreadManualEvent.Set();
            sendReceiveThread.Join(100);
            sendReceiveThread = null;
            sendReceiveResultThreadManualEvent.Set();
            sendReceiveResultThread.Join(100);
            sendReceiveResultThread = null;

            sendReceiveThreadManualEvent.Close(); sendReceiveThreadManualEvent = null;
            sendReceiveResultThreadManualEvent.Close(); sendReceiveResultThreadManualEvent = null;
            sendReceiveResultCompleteThreadManualEvent.Close(); sendReceiveResultCompleteThreadManualEvent = null;
        }

        public virtual void SetSynchronizedResponse(SynchronizedResponseHandler srh)
        {
            this.synchronizedResponseHandler = srh;
        }

        /// <summary>
        /// Resets sendWait and fires once after receiveToSendWeit ms, because a period of -1
        /// disables repeats; SetIntervalOK then sets it again.
        /// </summary>
        protected virtual void StartIntervalTimer()
        {
            sendWait.Reset();
            intervalTimer.Change(receiveToSendWeit, -1);
        }

        protected virtual void SetIntervalOK(object obj)
        {
            sendWait.Set();
        }

        /// <summary>
        /// Same one-shot pattern as the interval timer, but for the wait after a send that expects
        /// no reply.
        /// </summary>
        protected virtual void StartSendOnlyWaitTimer(int waitTime)
        {
            sendOnlyWaitEvent.Reset();
            this.sendOnlyWaitTimer.Change(waitTime, -1);
        }

        protected virtual void SendOnlyWaitOK(object obj)
        {
            this.sendOnlyWaitEvent.Set();
        }

        /// <summary>
        /// The exchange fields must be set before this call, because the send thread reads
        /// sendCommandItem as soon as it wakes.
        /// </summary>
        public virtual void SendReceiveStart()
        {
            sendReceiveThreadManualEvent.Set();
        }

        protected virtual void SendReceiveThread()
        {
            while (true)
            {
                sendReceiveThreadManualEvent.WaitOne();
                // Reset straight after waking, so the next pass blocks until a new start signal.
                sendReceiveThreadManualEvent.Reset();
                if (threadReleaseFlg)
                {
                    break;
                }

                if (receiveToSendWeit != 0)
                {
                    sendWait.WaitOne();           // 送受信間隔をあける
                }

                byte[] sendPack = sendCommandItem.Command;
                responceBuff = null;
                // The buffer is sized to ResSize and passed by ref, so the port manager may
                // replace it; for a send with no reply, responceBuff stays null and the handler
                // receives null.
                if (sendCommandItem.ResSize > 0)
                {
                    responceBuff = new byte[sendCommandItem.ResSize];
                    communicationResult = portMan.SendRcv(sendPack, ref responceBuff, receiveTimeout);
                }
                else
                {
                    //送信のみの場合、この送信時間だけは少なくともウエイトしておく
                    //uart通信の場合、送信データ量によって送信に掛かる時間が違うのでそれを加味してもう一度送信が継続して行われないようにすることを期待したウエイト入れる。
                    communicationResult = portMan.SendOnly(sendPack);
                    //送信バイト数分の時間は最低でもウエイトする。
                    StartSendOnlyWaitTimer((sendPack.Length * 10));//10bitはstart1bit 、stop1bit、ナッシングパリティ　とかを考慮しての数値、文字数で送信バイト分の時間を短くはしない数値。
                    // Allows 100 ms beyond the timer's delay: a 20-byte packet sets a 200 ms timer
                    // and waits at most 300 ms.
                    sendOnlyWaitEvent.WaitOne((sendPack.Length * 10) + 100);
                }

                if (receiveToSendWeit != 0)
                {
                    // Started after the exchange, so the gap is counted from its end rather than
                    // from the send.
                    StartIntervalTimer();         // 送受信間隔のタイマースタート
                }
                // Hands over to the result thread, then blocks until that thread signals
                // completion, so one exchange ends before the next begins.
                sendReceiveResultThreadManualEvent.Set();
                sendReceiveResultCompleteThreadManualEvent.WaitOne();
                sendReceiveResultCompleteThreadManualEvent.Reset();
            }
        }

        protected virtual void SendReceiveResultThread()
        {
            try
            {
                while (true)
                {
                    sendReceiveResultThreadManualEvent.WaitOne();
                    sendReceiveResultThreadManualEvent.Reset();
                    if (threadReleaseFlg)
                    {
                        break;
                    }

                    try
                    {
                        HandlerResult hret;
                        if (commandAnalysisHandler != null)
                        {
                            // communicationResult is passed by ref, so the handler may change it,
                            // and the changed value is what the synchronized handler receives.
                            hret = commandAnalysisHandler(ref communicationResult, sendCommandItem.Key, responceBuff, tryCount, queueLevel, queueId);
                        }
                        else
                        {
                            // With no handler, the result counts as NORETRY and is therefore
                            // reported.
                            hret = HandlerResult.NORETRY;
                        }
                        // The queue manager gets every result, RETRY included.
                        queMan.ReceiveResponseHandlerResult(queueLevel,hret);

                        if (hret != HandlerResult.RETRY)
                        {
                            // synchronizedResponseHandler must be set, or the exception is dropped
                            // and this result is not reported.
                            synchronizedResponseHandler(communicationResult,queueLevel,queueId);
                        }
                    }
                    catch (Exception)
                    {
                        // A handler exception must not end this thread, or the send thread waits
                        // for it forever.
                    }
                    // Runs even after a handler exception, and before the send thread is released.
                    queMan.NextRequest();
                    sendReceiveResultCompleteThreadManualEvent.Set();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Clears the per-exchange fields; receiveTimeout and synchronizedResponseHandler keep
        /// their values.
        /// </summary>
        public virtual void InitializeItem()
        {
            sendCommandItem = null;
            commandAnalysisHandler = null;
            tryCount = 0;
            queueLevel = -1;
            queueId = -1;
        }

        public virtual CommandItem SendCommandItem
        {
            set { sendCommandItem = value; }
        }

        public virtual CommandResponseHandler CommandAnalysisHandler
        {
            set { commandAnalysisHandler = value; }
        }

        public virtual int TryCount
        {
            get { return tryCount; }
            set { tryCount = value; }
        }

        public virtual int ReceiveTimeout
        {
            set { receiveTimeout = value; }
        }

        public virtual int QueueLevel
        {
            get { return queueLevel; }
            set { queueLevel = value; }
        }

        public virtual int QueueId
        {
            get { return queueId; }
            set { queueId = value; }
        }

        private int GetLastError(int errorCode)
        {
            return errorCode + 335544320 + 1245184;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
