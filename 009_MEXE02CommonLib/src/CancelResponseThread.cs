namespace MEXE02CommonLib
{
    /// <summary>
    /// キャンセル結果を別スレッドから呼出し元のハンドラへ返す
    /// </summary>
    public class CancelResponseThread
    {
        /// <summary>
        /// 結果を返すハンドラ
        /// </summary>
        public CancelResponseHandler ResponseHandler { get; set; }

        /// <summary>
        /// 返すキャンセル結果
        /// </summary>
        public CancelHandlerResult Result { get; set; }

        /// <summary>
        /// スレッド本体: ハンドラがあれば結果を渡します。
        /// </summary>
        public void ReturnThread()
        {
            if (ResponseHandler != null)
            {
                ResponseHandler(Result);
            }
        }
    }
}
