using System.Threading;
using MEXE02CommonLib;

namespace VTCommonLib
{
    /// <summary>
    /// WriteWaitスレッドクラスです。
    /// </summary>
    public class WriteWaitThread : ILastError
    {
        #region メンバ変数
        /// <summary>エラーコード</summary>
        protected int lastError = VTGlobals.ZERO;

        /// <summary>
        /// Result handed back to WriteWait; set by a response or by the timeout.
        /// </summary>
        protected int writeWaitResult = VTGlobals.ZERO;

        /// <summary>タイマオブジェクト</summary>
        protected Timer sendReceiveTimeoutTimer;

        /// <summary>コマンド数</summary>
        protected int commandLength = VTGlobals.ZERO;

        /// <summary>マニュアルイベント</summary>
        protected ManualResetEvent writeManualEvent = new ManualResetEvent(false);
        #endregion //メンバ変数

        #region コンストラクタ
        /// <summary>
        /// WriteWaitスレッドクラス(コンストラクタ)です。
        /// </summary>
        public WriteWaitThread()
        {
            // タイマを作成するものの、有効なタイミングまで待つので、作成時に起動はしない
            sendReceiveTimeoutTimer = new Timer(new TimerCallback(ReceiveTimeout), null, VTGlobals.TIMER_INFINITE, VTGlobals.TIMER_INFINITE);
        }
        #endregion //コンストラクタ

        #region プロパティ

        /// <summary>エラーコードを取得します</summary>
        /// <value>エラーコード。</value>
        public int LastError
        {
            get { return this.lastError; }
        }
        #endregion //プロパティ

        #region メソッド
        /// <summary>
        /// 送信完了確認を行います
        /// </summary>
        /// <returns>送受信結果</returns>
        public virtual int WriteWait(int commandLength)
        {
            // The event and the counts are not reset here; EventReset must be called before the
            // commands are queued.
            lastError = VTGlobals.ZERO;
            lock (this)
            {
                // Responses that came back before this call (the commands are sent as soon as
                // they are queued) were already counted down from zero by EventReset.
                this.commandLength += commandLength;
                if (this.commandLength == VTGlobals.ZERO)
                {
                    this.StopTimer();
                    writeManualEvent.Set();
                }
                else
                {
                    // Timer runs for each expected response, not for the whole batch.
                    this.StartTimer();
                }
            }

            // Blocks with no own timeout; only a response or the timer callback can release it.
            writeManualEvent.WaitOne();

            return writeWaitResult;
        }

        public virtual void OnWriteWaitResponse(int result)
        {
            lock (this)
            {
            this.StopTimer();
            // Counts responses down; zero means all writes are done.
            this.commandLength--;
            // The first non-zero result ends the wait at once, before the remaining responses.
            if ((this.commandLength == VTGlobals.ZERO) || (result != VTGlobals.ZERO))
            {
                this.writeWaitResult = result;
                writeManualEvent.Set();
            }
            else
            {
                // More responses are due, so the timeout is rearmed for the next one.
                this.StartTimer();
            }
            }
        }

        public virtual void EventReset()
        {
            writeManualEvent.Reset();
            writeWaitResult = VTGlobals.ZERO;
            commandLength = VTGlobals.ZERO;
        }

        /// <summary>
        /// 受信タイムアウトを処理します
        /// </summary>
        /// <remarks>
        /// タイムアウト発生時に呼ばれるハンドラです
        /// </remarks>
        protected virtual void ReceiveTimeout(object obj)
        {
            // On timeout the wait ends with the wait error even if some responses have come back.
            this.StopTimer();
            writeWaitResult = this.GetLastError(VTGlobals.VTCOMMON_WAIT);
            writeManualEvent.Set();
        }

        /// <summary>タイマを起動します。</summary>
        /// <param name="timer">[in] timer: タイマ値。</param>
        /// <returns>なし。</returns>
        protected virtual void ChangeTimer(int timer)
        {
            // A single shot: period is infinite, so each start fires at most once.
            sendReceiveTimeoutTimer.Change(timer, VTGlobals.TIMER_INFINITE);
        }

        /// <summary>タイマを起動します。</summary>
        /// <returns>なし。</returns>
        protected virtual void StartTimer()
        {
            this.ChangeTimer(VTGlobals.WRITE_SEND_TIME_OUT);
        }

        /// <summary>タイマを停止します。</summary>
        /// <returns>なし。</returns>
        protected virtual void StopTimer()
        {
            this.ChangeTimer(VTGlobals.TIMER_INFINITE);
        }

        #endregion
        #region プライベート関数

        /// <summary>指定したエラーコードにオフセット値を加算して返す。</summary>
        /// <param name="errorCode">オフセットを加えるエラーコード。</param>
        /// <returns>オフセットを加えたエラーコード。</returns>
        private int GetLastError(int errorCode)
        {
            return (errorCode + VTGlobals.VTCOMMON_ERROR_OFFSET + VTGlobals.VTCOMMON_WRITEWAITHREAD);
        }

        /// <summary>指定したエラーコードにオフセット値を加算してプロパティにセットする。</summary>
        /// <param name="errorCode">オフセットを加えるエラーコード。</param>
        /// <returns>なし。</returns>
        private void SetLastError(int errorCode)
        {
            lastError = GetLastError(errorCode);
        }
        #endregion プライベート関数

    }// class WriteWaitThread
}
