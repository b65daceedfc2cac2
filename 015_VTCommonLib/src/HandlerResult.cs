using MEXE02CommonLib;

namespace VTCommonLib
{
    /// <summary>
    /// 応答解析ハンドラーの結果
    /// </summary>
    /// <remarks>
    /// The protocol managers and workers name the same outcomes differently; the queue manager acts
    /// on OK (next item), Retry (same item again) and ReceiveError (drop the failed set), so the
    /// other names share those values.
    /// </remarks>
    public enum HandlerResult
    {
        OK = 0,
        Normal = OK,
        Success = OK,
        NORETRY = OK,
        Retry = 1,
        RETRY = Retry,
        ReceiveError = 2,
        ResponseError = ReceiveError,
        Error = ReceiveError,
        Abort = ReceiveError,
        ErrorInfoSave = ReceiveError,
        DeleteAll = 3,
    }

    /// <summary>
    /// 応答解析ハンドラー(送受信スレッドが１回のやり取りごとに呼ぶ)
    /// </summary>
    public delegate HandlerResult CommandResponseHandler(ref int result, string commandKey, byte[] response,
        int retryCount, int queueLevel, int queueId);

    /// <summary>
    /// コマンドキュー管理インターフェース
    /// </summary>
    public interface ICommandQueueManager
    {
        /// <summary>Queues a set on a level; returns its queue id, or -1 for a bad level.</summary>
        int SetCommandList(int level, System.Collections.ArrayList cmdItemList, CommandResponseHandler commandResponseHandler);
        bool DeleteCommandList(int level, int id);
        void ClearCommandList();
        void Cancel(CancelResponseHandler cancelHandler);
        int QueueLevelMax { get; }
    }

    /// <summary>
    /// 処理結果コード
    /// </summary>
    public enum ErrorCode
    {
        NormalEnd = 0,
        ERR_NON = NormalEnd,
        /// <summary>XML の構造（必須属性）が不正</summary>
        ERR_XML_INVALID_STRUCTURE = VTCOMMON_ERROR.APPLICATION_BAD_XMLFILE_STRUCTURE,
    }

    /// <summary>
    /// 処理結果（LastError と比べる値）
    /// </summary>
    public static class ProcessResult
    {
        public const int SUCCESS = (int)ErrorCode.NormalEnd;
    }

    /// <summary>
    /// 利用者側の設定不備によるエラー
    /// </summary>
    public enum USERERROR
    {
        /// <summary>検証結果表示機能（VerifyResultFunction）が登録されていない</summary>
        USERERR_NOFUNC_VERRESFUNC = 0x18A,
    }
}
