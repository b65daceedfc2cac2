/*
 * Extends the queue manager with a protocol version. When it is "V2", multi-byte commands are
 * wrapped in a frame by FrameFormatterImpl before sending, and replies are checked for frame
 * errors with a bounded number of retries. ExtractPacket then removes the frame again. Other
 * versions, and one-byte commands and replies, pass through unchanged. Scheduling otherwise
 * matches the base manager.
 */
using MEXE02CommonLib;

namespace VTCommonLib
{
    /// <summary>
    /// コマンドキュー管理２クラス
    /// </summary>
    public class CommandQueueManager2Impl 
        : CommandQueueManager1Impl
        , IProtocolVersion
        , ILastError
    {
        protected string protocolVersion = "";
        /// <summary>
        /// Zero until set, in which case the first frame error already returns ReceiveError.
        /// </summary>
        protected int retryCountMax;
        protected FrameFormatterImpl frameFormatter = new FrameFormatterImpl();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="portMan"></param>
        public CommandQueueManager2Impl(IPortManager portMan, int receiveToSendWeit, int cancelTimeout)
            :base(portMan, receiveToSendWeit, cancelTimeout)
        {
            // Replaces the worker created by the base constructor, so every base method that uses
            // sendRcvCommandItemThread works with SendRcvCommandItemThread2.
            sendRcvCommandItemThread = new SendRcvCommandItemThread2(this, portMan, receiveToSendWeit);
        }

        public string ProtocolVersion
        {
            get { return protocolVersion; }
            set { protocolVersion = value; }
        }

        public virtual void ResetFrameCount()
        {
            // One formatter is created per manager, so the reset affects all later framed sends of
            // this manager.
            frameFormatter.ResetFrameCount();
        }

        protected override void NextRequestCore()
        {
            int queueLevel;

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

            if (cmd == null ||
                (queueLevel == 0 && !timeUpFlg ))
            {
                // 全てのコマンド終了後、ポーリング時間をwait
                if (queue.PollingTime != 0)
                {
                    StartPollingTimer(queue.PollingTime, queueLevel);
                }
                transmissionBusy = false;
                return;
            }

            // Framing builds a new CommandItem with the same key and a response size from
            // GetFrameResponseSize, so the queued item keeps its unframed bytes.
            if( protocolVersion == "V2" &&
                cmd.Command.Length != 1 ) {

                string key = cmd.Key;
                byte[] sendCommand = frameFormatter.GetSendFrame(cmd.Command);
                int resSize = frameFormatter.GetFrameResponseSize(cmd.ResSize);
                cmd = new CommandItem( key, sendCommand, resSize );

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

        /// <summary>
        /// The Retry and ReceiveError results match cases in ReceiveResponseHandlerResult: Retry
        /// counts the attempt on the queue, and ReceiveError drops the current set.
        /// </summary>
        public HandlerResult FrameAnalysis(ref int result, byte[] response, int retryCount)
        {

            // Only V2 sends are framed (NextRequestCore), so only V2 replies have a frame to check.
            if( protocolVersion != "V2" ||
                response.Length == 1 )
            {
                return HandlerResult.OK;
            }

            // E.g. with RetryCountMax 2, retry counts 0 and 1 clear the port buffers and return
            // Retry. Count 2 returns ReceiveError, with result set to the formatter's LastError.
            if (!frameFormatter.CheckFrameError(response))
            {
                if (retryCount < retryCountMax)
                {
                    // Clearing all port buffers keeps leftover bytes of the bad reply from being
                    // read as part of the next one.
                    portMan.ClearBufferAll();

                    return HandlerResult.Retry;
                }
                else
                {

                    result = frameFormatter.LastError;

                    return HandlerResult.ReceiveError;
                }
            }

            return HandlerResult.OK;
        }

        /// <summary>
        /// Removes the frame for V2; other replies and one-byte replies are returned as they came.
        /// </summary>
        public byte[] ExtractPacket(byte[] response)
        {
            if( protocolVersion != "V2" ||
                response.Length == 1 ){
                return response;
            }

            return frameFormatter.ExtractPacket(response);
        }

        public virtual int RetryCountMax
        {
            get
            {
                return retryCountMax;
            }
            set
            {
                retryCountMax = value;
            }
        }

        private int GetLastError(int errorCode)
        {
            return errorCode + 0x14000000 + 0x330000;
        }

        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
    }
}
