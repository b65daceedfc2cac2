namespace MEXE02CommonLib
{
    /// <summary>
    /// 応答解析の結果（コマンドキューの進め方を決めます）。
    /// プロトコルごとに別名で使われるため、同じ意味の名前は同じ値です。
    /// </summary>
    public enum HandlerResult
    {
        /// <summary>次の要求へ進む</summary>
        OK = 0,
        Normal = OK,
        Success = OK,
        NORETRY = OK,

        /// <summary>同じ要求を再送する</summary>
        Retry = 1,
        RETRY = Retry,

        /// <summary>失敗した要求セットを取り除く</summary>
        ReceiveError = 2,
        Error = ReceiveError,
        ResponseError = ReceiveError,
        ErrorInfoSave = ReceiveError,

        /// <summary>全キューを空にする</summary>
        DeleteAll = 3,
        Abort = DeleteAll,
    }
}
