namespace MEXE02CommonLib
{
    /// <summary>
    /// 1回の送受信の応答を解析し、キューの進め方を返します（result は参照で変更できます）。
    /// </summary>
    public delegate HandlerResult CommandResponseHandler(ref int result, string commandKey, byte[] response,
        int retryCount, int queueLevel, int queueId);
}
