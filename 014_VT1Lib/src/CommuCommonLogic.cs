/*
 * Wraps a protocol manager for the communication functions: a blocking cancel, deletion of queued
 * send data and a port error check. Cancel and OnCancelResponse share a ManualResetEvent, so
 * Cancel returns only after the protocol manager calls back.
 */
using System.Collections;
using System.Threading;
using MEXE02CommonLib;

namespace VT1Lib
{
    public class CommuCommonLogic : ILastError
    {
        #region メンバ変数
        /// <summary>
        /// 最終エラー
        /// </summary>
        protected int lastError = 0;

        /// <summary>
        /// プロトコルマネージャ
        /// </summary>
        private IProtocolManager protMan = null;

        /// <summary>
        /// The event starts unsignaled; Cancel resets it and OnCancelResponse sets it.
        /// </summary>
        private ManualResetEvent manualEvent = new ManualResetEvent(false);
        #endregion メンバ変数

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="protMan"></param>
        public CommuCommonLogic(IProtocolManager protMan)
        {
            this.protMan = protMan;
        }
        #endregion コンストラクタ

        #region ILastError メンバ
        /// <summary>
        /// LastError
        /// </summary>
        public int LastError
        {
            get { return this.lastError; }
        }
        #endregion ILastError メンバ

        #region パブリックメソッド
        /// <summary>
        /// キャンセルして応答を待つ
        /// </summary>
        public void Cancel()
        {
            // The reset must come before protMan.Cancel. If the response arrives before WaitOne,
            // the manual-reset event stays set and WaitOne returns at once instead of missing the
            // signal.
            this.manualEvent.Reset();
            CancelResponseHandler handler = new CancelResponseHandler(OnCancelResponse);
            this.protMan.Cancel(handler);
            // The wait has no timeout, so the calling thread blocks until OnCancelResponse runs.
            this.manualEvent.WaitOne();
        }

        /// <summary>
        /// 送信データを削除する
        /// </summary>
        /// <param name="sendDataList"></param>
        public void DeleteSendDatas(ArrayList sendDataList)
        {
            foreach(SendDataIdItem item in sendDataList)
            {
                // Null entries are skipped. Every non-null entry must be a SendDataIdItem, or the
                // foreach cast throws.
                if(item != null)
                {
                    this.protMan.DeleteSendData(item);
                }
            }
        }

        /// <summary>
        /// ポートエラーの判定
        /// </summary>
        public bool CheckPortError(int errorCode)
        {
            return this.protMan.CheckPortError(errorCode);
        }

        /// <summary>
        /// キャンセル応答を受けて待機を解除する
        /// </summary>
        /// <param name="cancelResult"></param>
        public void OnCancelResponse(CancelHandlerResult cancelResult)
        {
            // The cancel result is not inspected; any response releases the waiting Cancel.
            this.manualEvent.Set();
        }
        #endregion パブリックメソッド

        #region メソッド
        /// <summary>
        /// LastErrorの取得
        /// </summary>
        /// <param name="errorCode">エラー番号</param>
        private int GetLastError(int errorCode)
        {
            // Adds two fixed offsets, e.g. 5 becomes 5 + 402653184 + 1703936 = 404357125.
            return errorCode + 402653184 + 1703936;
        }

        /// <summary>
        /// LastError をセットする
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        private void SetLastError(int errorCode)
        {
            this.lastError = this.GetLastError(errorCode);
        }
        #endregion メソッド
    }
}
