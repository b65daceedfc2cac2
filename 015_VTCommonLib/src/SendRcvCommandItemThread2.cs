/*
 * Runs the receive-side worker loop, which waits for a signal, judges the response to the current
 * command item and reports the result to the queue manager. Each pass goes from FrameAnalysis to
 * ExtractPacket to the registered analysis handler. It then hands the outcome to
 * ReceiveResponseHandlerResult, calls the synchronized handler unless a retry is wanted, requests
 * the next item and signals completion. The two manual-reset events and threadReleaseFlg, all
 * inherited, are shared with the thread that sends commands.
 */
using System;
using MEXE02CommonLib;

namespace VTCommonLib
{
    public class SendRcvCommandItemThread2 : VTCommonLib.SendRcvCommandItemThread
    {
        public SendRcvCommandItemThread2(CommandQueueManager1Impl queMan, IPortManager portMan, int receiveToSendWeit)
            : base(queMan, portMan, receiveToSendWeit)
        {
        }

        /// <summary>
        /// The loop runs until threadReleaseFlg is seen after a wake-up. queMan must be a
        /// CommandQueueManager2Impl; otherwise the cast on each response throws, and the inner
        /// catch swallows that pass.
        /// </summary>
        protected override void SendReceiveResultThread()
        {
            try
            {
                while (true)
                {
                    // The event is reset right after waking, so the next WaitOne blocks until the
                    // sender signals again. Without the reset, the loop would keep running on the
                    // same signal.
                    sendReceiveResultThreadManualEvent.WaitOne();
                    sendReceiveResultThreadManualEvent.Reset();

                    // Checked after waking, so setting the flag and then signalling the event ends
                    // the thread without handling a response.
                    if (threadReleaseFlg) break;

                    try
                    {
                        HandlerResult handlerRes;
                        // A command that expects no response bytes is reported as a response error
                        // without analysing the buffer.
                        if (sendCommandItem.ResSize == 0)
                        {
                            handlerRes = HandlerResult.ResponseError;
                        }
                        else
                        {
                            //MODUSの返答と自力エコーが返ってきた時の対策
                            handlerRes = ((CommandQueueManager2Impl)queMan).FrameAnalysis(ref communicationResult, responceBuff, tryCount);

                            //通信は成功したらコールバック関数を呼ぶ
                            if (handlerRes == HandlerResult.OK)
                            {
                                // Only an OK frame is unpacked. A null packet turns the result
                                // into a response error, so the handler never sees it.
                                byte[] commandPacket = ((CommandQueueManager2Impl)queMan).ExtractPacket(responceBuff);
                                if (commandPacket == null)
                                {
                                    handlerRes = HandlerResult.ResponseError;
                                }
                                else
                                {
                                    // Without a handler, a good packet counts as OK. With one, the
                                    // handler's result, which may be Retry, decides the outcome,
                                    // and the handler may update communicationResult through the
                                    // ref argument.
                                    if (commandAnalysisHandler != null)
                                    {
                                        handlerRes = commandAnalysisHandler(ref communicationResult, sendCommandItem.Key,
                                                            commandPacket, tryCount, queueLevel, queueId);
                                    }
                                    else
                                    {
                                        handlerRes = HandlerResult.OK;
                                    }
                                }
                            }
                        }

                        // The queue manager gets every result, Retry included, before the
                        // synchronized handler is considered.
                        queMan.ReceiveResponseHandlerResult(queueLevel, handlerRes);

                        // A Retry skips the synchronized handler, so that handler sees only
                        // non-retry outcomes.
                        if (handlerRes != HandlerResult.Retry)
                        {
                            synchronizedResponseHandler(communicationResult, queueLevel, queueId);
                        }
                    }
                    catch (Exception)
                    {
                        // A handler exception must not end this thread, or the send thread waits
                        // for it forever.
                    }

                    // These run after any inner exception as well, so each handled pass advances
                    // the queue and sets the completion event.
                    queMan.NextRequest();
                    sendReceiveResultCompleteThreadManualEvent.Set();

                }//while(true)
            }
            catch (Exception)
            {
                //スレッドを抜けてパニック起動
            }
        }

        #region プライベート関数
        /// <summary>指定したエラーコードにオフセット値を加算して返す。</summary>
        /// <param name="errorCode">オフセットを加えるエラーコード。</param>
        /// <returns>オフセットを加えたエラーコード。</returns>
        private int GetLastError(int errorCode)
        {
            // Offsets a local code with the response-error module constant before it is stored in
            // the inherited lastError.
            return (errorCode + VTGlobals.VTCOMMON_ERROR_OFFSET + VTGlobals.VTCOMMON_RESPONSE_ERROR);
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
